/*
 * A multi-month calendar view styled from the shared InvFont and InvColor values. When
 * GuiUtility.RuntimeMode is true, the constructor first turns off theme support and switches to
 * flat mode in TuneControl. It then applies the font and colors to both the main appearance and
 * the month popup. When RuntimeMode is false, neither step runs.
 */
using Infragistics.Win.UltraWinSchedule;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Utils;

namespace Dravelin.SharedGui.Forms
{
	public class InvMonthViewMulti : UltraMonthViewMulti, IStyleSupport
	{
		#region Components

		private System.ComponentModel.IContainer components;

		#endregion

		#region Constructor & Destructor

		public InvMonthViewMulti() : base()
		{
			this.InitializeComponent();
			this.CustomInitialization();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Custom Initialization

		private void CustomInitialization()
		{
			if (GuiUtility.RuntimeMode)
			{

				this.TuneControl();
				this.ApplyStyle();

			} // if
		}

		#endregion

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Overridable; it runs before ApplyStyle, so a subclass can change the control's mode
		/// before the colors are set.
		/// </summary>
		protected virtual void TuneControl()
		{
			SupportThemes = false;
			FlatMode = true;
		}

		public virtual void ApplyStyle()
		{
			this.Font = Common.Drawing.InvFont.Regular;
			this.Appearance.BackColor = Common.Drawing.InvColor.ControlBackground;
			this.Appearance.BorderColor = Common.Drawing.InvColor.ControlBorder;
			this.Appearance.ForeColor = Common.Drawing.InvColor.ControlText;
            // The popup appearance holds its font as FontData rather than a Font, so the regular
            // font's name, style flags and size are copied into it field by field.
            GuiTypeConverter.GetFontData(this.MonthPopupAppearance.FontData, Common.Drawing.InvFont.Regular);
			this.MonthPopupAppearance.BackColor = Common.Drawing.InvColor.ControlBackground;
			this.MonthPopupAppearance.BorderColor = Common.Drawing.InvColor.ControlBorder;
			this.MonthPopupAppearance.ForeColor = Common.Drawing.InvColor.ControlText;
		}

		#endregion
    }
}
