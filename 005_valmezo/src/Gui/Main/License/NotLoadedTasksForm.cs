using System;
using System.Collections.Generic;
using Dravelin.SharedCore.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Gui.Utils;

namespace Dravelin.Valmezo.Client.Gui.Main.License
{
	/// <summary>
	/// Lists the saved tasks that the licence does not allow and that were therefore not loaded.
	/// </summary>
	internal class NotLoadedTasksForm : InvForm
	{
		private readonly List<string> notLoadedTasks;

		/// <summary>
		/// Initializes the form.
		/// </summary>
		/// <param name="notLoadedTasks">The tasks, each as "source\ttarget".</param>
		public NotLoadedTasksForm(List<string> notLoadedTasks)
		{
			this.notLoadedTasks = notLoadedTasks;

			InitializeComponent();
		}

		protected override void InitChildControls()
		{
			base.InitChildControls();

			gridTasks.Initialize();
			// A null list throws here. An empty list leaves the grid with no rows.
			foreach (string task in notLoadedTasks)
			{
				string[] parts = task.Split('\t');
				// An entry without a tab splits into one part, so the first argument becomes an
				// empty string and the second gets the whole entry. The second field of each entry
				// is passed first.
				gridTasks.AddTask(parts.Length > 1 ? parts[1] : string.Empty, parts[0]);
			}
		}

		public override void Translate()
		{
			base.Translate();

			Text = Translator.GetString(GetType(), "Title");
			labelMessage.Text = Translator.GetString(GetType(), "labelMessage");
			buttonOK.Text = GuiCommonStrings.GetButtonName("OK");
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.labelMessage = new Dravelin.SharedGui.Forms.InvLabel();
			this.gridTasks = new Dravelin.Valmezo.Client.Gui.Main.License.NotLoadedTasksGridControl();
			this.buttonOK = new Dravelin.SharedGui.Forms.InvButton();
			this.SuspendLayout();
			// 
			// labelMessage
			// 
			this.labelMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.labelMessage.Location = new System.Drawing.Point(12, 12);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(456, 30);
			this.labelMessage.TabIndex = 0;
			this.labelMessage.Text = "labelMessage";
			// 
			// gridTasks
			// 
			this.gridTasks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gridTasks.Location = new System.Drawing.Point(12, 48);
			this.gridTasks.Name = "gridTasks";
			this.gridTasks.Size = new System.Drawing.Size(456, 150);
			this.gridTasks.TabIndex = 1;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(368, 208);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(100, 22);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "buttonOK";
			// 
			// NotLoadedTasksForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(480, 240);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.gridTasks);
			this.Controls.Add(this.labelMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NotLoadedTasksForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "NotLoadedTasksForm";
			this.ResumeLayout(false);

		}

		private Dravelin.SharedGui.Forms.InvLabel labelMessage;
		private Dravelin.Valmezo.Client.Gui.Main.License.NotLoadedTasksGridControl gridTasks;
		private Dravelin.SharedGui.Forms.InvButton buttonOK;
		#endregion
	}
}
