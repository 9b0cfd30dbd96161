/*
 * Wraps the Infragistics progress bar so that it takes the shared look. The constructor runs the
 * designer setup and then, only when GuiUtility.RuntimeMode is true, calls three virtual hooks in
 * a fixed order: TuneControl, InitCustomFilters, then ApplyStyle. Subclasses can override any hook
 * to change one step and keep the others.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Infragistics.Win;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Utils;
using Dravelin.SharedGui.Common.Drawing;
using Infragistics.Win.UltraWinProgressBar;

namespace Dravelin.SharedGui.Forms
{
	public class InvProgressBar : UltraProgressBar, IStyleSupport       
	{
		private System.ComponentModel.IContainer components;
		
		#region Component Designer generated code //--------------------------------------------------------------------------
		public InvProgressBar()
      {
			InitializeComponent();
            CustomInitialization();
      }

		private void CustomInitialization() 
      {
			// Styling is skipped unless RuntimeMode is true, so in that case the control keeps the
			// base bar's defaults.
			if(GuiUtility.RuntimeMode) 
         {
				TuneControl();
				InitCustomFilters();
				ApplyStyle();
			}
		}

		protected virtual void TuneControl() 
      {
			// Themes are turned off here, before ApplyStyle runs, so that the Appearance colors
			// set there are the ones drawn.
			base.SupportThemes = false;
			base.FlatMode = true;
		}

		protected virtual void InitCustomFilters() 
      {
		}

		public virtual void ApplyStyle() 
      {
			this.Font = InvFont.Regular;
			this.Appearance.BackColor = InvColor.ControlBackground;
			this.Appearance.BorderColor = InvColor.ControlBorder;
			this.Appearance.ForeColor = InvColor.ControlText;
         // The fill swaps the control's text and background colors, so the filled part stands out
         // against the empty track.
         this.FillAppearance.BackColor = InvColor.ControlText;
         this.FillAppearance.ForeColor = InvColor.ControlBackground;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) 
      {
			if(disposing) 
         {
            if (components != null) 
            {
               components.Dispose();
            }
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
      {
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
