/*
 * Dialog that holds one AdvancedPropertiesControl and leaves the work to it: SetData fills it from
 * a task and the disks grid, GetData writes it back, and Active is passed through. The control's
 * own buttons act as the dialog's Enter and Esc buttons, and a close goes ahead only when the
 * control agrees.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Gui.Misc.Controls;

namespace Dravelin.Valmezo.Client.Gui.Main.Migration
{
	/// <summary>
	/// The advanced properties of a task (disks, virtual machine, conversion, login) in a dialog of their own.
	/// </summary>
	internal class AdvancedPropertiesForm : InvForm
	{
		private IContainer components = null;
		private AdvancedPropertiesControl advancedPropertiesControl;

		public AdvancedPropertiesForm()
		{
			InitializeComponent();
			// Must follow InitializeComponent, which is where the control is created.
			advancedPropertiesControl.Initialize();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		public override void Translate()
		{
			Text = Translator.GetString(GetType(), "Title");
		}

		protected override void TuneForm()
		{
			base.TuneForm();
			// Taken from the control so that Enter and Esc press the control's own buttons.
			AcceptButton = advancedPropertiesControl.AcceptButton;
			CancelButton = advancedPropertiesControl.CancelButton;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// The control gets the result the dialog is closing with; a false answer cancels the
			// close and keeps the dialog open.
			if (!advancedPropertiesControl.OnClosing(DialogResult))
			{
				e.Cancel = true;
			}
			base.OnClosing(e);
		}

		#region Public Members

		/// <summary>
		/// Shows the advanced properties of <paramref name="task"/>; <paramref name="disksGridControl"/> is the
		/// task editor's grid of the disks to convert.
		/// </summary>
		public void SetData(MigrationTask task, DisksGridControl disksGridControl)
		{
			advancedPropertiesControl.SetData(task, disksGridControl);
		}

		/// <summary>
		/// Writes the properties shown into the task and returns it.
		/// </summary>
		public MigrationTask GetData()
		{
			return advancedPropertiesControl.GetData();
		}

		public override bool Active
		{
			get { return advancedPropertiesControl.Active; }
			set { advancedPropertiesControl.Active = value; }
		}

		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.advancedPropertiesControl = new Dravelin.Valmezo.Client.Gui.Main.Migration.AdvancedPropertiesControl();
			this.SuspendLayout();
			// 
			// advancedPropertiesControl
			// 
			this.advancedPropertiesControl.Location = new System.Drawing.Point(11, 12);
			this.advancedPropertiesControl.MaximumSize = new System.Drawing.Size(423, 230);
			this.advancedPropertiesControl.MinimumSize = new System.Drawing.Size(423, 230);
			this.advancedPropertiesControl.Name = "advancedPropertiesControl";
			this.advancedPropertiesControl.Size = new System.Drawing.Size(423, 230);
			this.advancedPropertiesControl.TabIndex = 0;
			// 
			// AdvancedPropertiesForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(446, 254);
			this.Controls.Add(this.advancedPropertiesControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AdvancedPropertiesForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "AdvancedPropertiesForm";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
