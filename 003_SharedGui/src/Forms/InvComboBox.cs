/*
 * Flat drop-down-list combo editor in the shared style. At runtime the constructor tunes the
 * editor, installs the edit-box draw filter and applies the shared fonts and colors. After that,
 * the border color follows the Enabled state and the control repaints on every mouse move.
 * Translate relabels the items from their enum values.
 */
using System;
using System.ComponentModel;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Dravelin.SharedCore.Common;
using Infragistics.Shared;
using Dravelin.SharedGui.Common.Filters;
using Dravelin.SharedGui.Utils;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using System.Windows.Forms;

namespace Dravelin.SharedGui.Forms
{
	public class InvComboBox : UltraComboEditor, IStyleSupport, IActiveControl
	{
        private System.ComponentModel.IContainer components;

        private bool active = true;
		private bool enabled = true;

		public InvComboBox()
		{
			InitializeComponent();
			CustomInitialization();
		}

		private void CustomInitialization()
		{
			// In the designer none of these steps run, so the editor keeps its plain appearance
			// and properties.
			if (GuiUtility.RuntimeMode)
			{
				TuneControl();
				InitCustomFilters();
				ApplyStyle();
			}
		}

		protected virtual void TuneControl() 
		{
			SupportThemes = false;
			FlatMode = true;
		    ButtonStyle = UIElementButtonStyle.FlatBorderless;
			DropDownStyle = DropDownStyle.DropDownList;
		}

		protected virtual void InitCustomFilters()
		{
			DrawFilter = new InvEditBoxDrawFilter();
		}

		public virtual void ApplyStyle()
		{
			Font = InvFont.Regular;

			// Sets the border for the current Enabled state. Later changes to Enabled are handled
			// in OnEnabledChanged.
			UpdateEnabledAppearance();
			Appearance.BackColor = InvColor.ControlBackground;
			Appearance.BackColorDisabled = InvColor.ControlBackgroundDisabled;
			Appearance.ForeColor = InvColor.ControlText;
			Appearance.ForeColorDisabled = InvColor.ControlTextDisabled;

			ItemAppearance.BackColor = InvColor.ControlBackground;
			ItemAppearance.BorderColor = InvColor.ControlBorder;
			ItemAppearance.ForeColor = InvColor.ControlText;
		}

		protected virtual void UpdateEnabledAppearance()
		{
			Appearance.BorderColor = Enabled ? InvColor.ControlBorder : InvColor.ControlBorderDisabled;
		}

        #region IActiveControl

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual bool Active
        {
            get { return active; }
            // GuiUtility receives both backing fields by reference and may update them. The
            // enabled field is not read anywhere else in this class.
            set { GuiUtility.SetControlActiveState(this, value, ref active, ref enabled); }
        }

        #endregion //IActiveControl

		protected override void OnEnabledChanged(EventArgs e)
		{
			// Refreshes the border color before the base raises EnabledChanged, so handlers see
			// the new border. This is skipped in the designer.
			if (!DesignMode)
				UpdateEnabledAppearance();

			base.OnEnabledChanged(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			Invalidate();

			base.OnMouseMove(e);
		}

		public void Translate()
		{
			// Each item's DataValue must be an Enum. Any other type makes the cast throw
			// InvalidCastException.
			foreach (ValueListItem item in Items)
				item.DisplayText = Translator.GetString((Enum)item.DataValue);
		}

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion //Dispose

		#region Component Designer generated code

		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion //Component Designer generated code
	}
}
