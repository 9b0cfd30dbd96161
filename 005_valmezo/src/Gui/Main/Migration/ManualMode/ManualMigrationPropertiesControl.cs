#region using directives

using System.ComponentModel;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;

using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.Valmezo.Client.Gui.Wizard;
using Dravelin.Valmezo.Client.Gui.Main.Migration;
using Dravelin.Valmezo.Client.Gui.Main.Preferences;
using Dravelin.Valmezo.Client.Gui.Misc.Controls;

using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Tools;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;

using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Forms.Design;
using Dravelin.SharedGui.Forms.Specialized;
using Dravelin.SharedGui.Forms.Specialized.Tips;
using Dravelin.SharedGui.Common;

#endregion

namespace Dravelin.Valmezo.Client.Gui.Main.Migration.ManualMode
{
	/// <summary>
	/// Summary description for ManualMigrationPropertiesControl.
	/// </summary>
	internal class ManualMigrationPropertiesControl : MigrationPropertiesControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Constructors

		/// <summary>
		/// This is the manual-mode properties panel. It differs from the base only in its
		/// drop-completed tip and its sizes.
		/// </summary>
		public ManualMigrationPropertiesControl()
		{
			InitializeComponent();
		}

		#endregion

		/// <summary>
		/// Shows "Drop completed" tip in Manual P2V/V2V.
		/// </summary>
		protected override DialogResult ShowTipOnDropCompleted()
		{
			// The tip's result goes back to the base class, which decides what follows the drop.
			return TipForm.ShowTip("ManualModeDropCompleted");
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			// The base part is disposed whether or not disposing is true.
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();

			// 
			// panelButtons
			// 
			this.panelButtons.Size = new System.Drawing.Size(538, 40);

			// 
			// ManualMigrationPropertiesControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Name = "ManualMigrationPropertiesControl";
			this.Size = new System.Drawing.Size(538, 544);
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
