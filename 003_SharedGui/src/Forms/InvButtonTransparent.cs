/*
 * An Infragistics button drawn with a transparent background and transparent borders in every
 * appearance state, with its image centred and scaled to the whole control. ApplyStyle runs once
 * from the constructors when GuiUtility.RuntimeMode is true, and again on every size or enabled
 * change outside design mode, so the image size keeps matching the control. After each mouse-up
 * the button hides and shows itself so its surroundings repaint. Active passes both backing flags
 * to GuiUtility.
 */
using System;
using System.Drawing;
using Infragistics.Win.Misc;
using Dravelin.SharedGui.Common;
using System.Windows.Forms;
using System.ComponentModel;
using Dravelin.SharedGui.Utils;
using System.Drawing.Imaging;

namespace Dravelin.SharedGui.Forms
{
	public class InvButtonTransparent : UltraButton, IStyleSupport, IActiveControl
	{
		#region Components

		private System.ComponentModel.IContainer components;

		#endregion

		#region Attributes

        /// <summary>
        /// Backing fields for Active; both go by reference to GuiUtility.SetControlActiveState,
        /// which may update either.
        /// </summary>
        private bool active = true;
        private bool enabled = true;

		#endregion

		#region Constructor & Destructor

		public InvButtonTransparent() : base()
		{
			this.InitializeComponent();
			this.CustomInitialization();
		}

		public InvButtonTransparent(IContainer container) : base()
		{
			container.Add(this);
			this.InitializeComponent();
			this.CustomInitialization();
		}

		#endregion

		#region Custom Initialization

		private void CustomInitialization()
		{
			if (GuiUtility.RuntimeMode)
			{
				this.ApplyStyle();
			} // if
		}

		#endregion

		#region InitializeComponent

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#endregion

		#region Public Methods

		public void ApplyStyle()
		{
            this.BackColor = Color.Transparent;
            ButtonStyle = (Infragistics.Win.UIElementButtonStyle)10;
            Appearance.ImageHAlign = Infragistics.Win.HAlign.Center;
            Appearance.ImageVAlign = Infragistics.Win.VAlign.Middle;
            // The image is scaled to the control's current size; OnSizeChanged reapplies the
            // style, so this follows resizes.
            ImageSize = Size;
            ShowFocusRect = false;
            ShowOutline = false;
            Appearance.BorderColor = Color.Transparent;
            Appearance.BorderColor3DBase = Color.Transparent;
            HotTrackAppearance.BorderColor = Color.Transparent;
            HotTrackAppearance.BorderColor3DBase = Color.Transparent;
            PressedAppearance.BorderColor = Color.Transparent;
            PressedAppearance.BorderColor3DBase = Color.Transparent;
		}

		#endregion

		#region Protected Methods

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
            // Force owner redraw
            Hide();
            Show();
		}

		/// <summary>
		/// Hidden from the property grid and not serialized by the designer, so it is set only from
		/// code.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public virtual bool Active
		{
			get
			{
				return active;
			} // get

			set
			{
				GuiUtility.SetControlActiveState(this, value, ref active, ref enabled);
			} // set
		}
		
		/// <summary>
		/// Overridable hook that runs on resize; by default it just reapplies the style.
		/// </summary>
		protected virtual void UpdateApearances()
		{
            ApplyStyle();
		}

		#endregion

		#region Events Handling

		protected override void OnSizeChanged(EventArgs e)
		{
			if (!DesignMode)
			{
				UpdateApearances();
			} // if

			base.OnSizeChanged(e);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			if (!DesignMode)
			{
				this.ApplyStyle();
			} // if

			base.OnEnabledChanged(e);
		}

		#endregion

		#region Dipose

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
    }
}
