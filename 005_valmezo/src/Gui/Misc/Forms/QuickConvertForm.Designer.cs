#region Using

using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Dravelin.Valmezo.Client.Tools.MigrationProcess;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;

#endregion

using System.ComponentModel;

namespace Dravelin.Valmezo.Client.Gui.Misc.Forms
{
	/// <summary>
	/// Lets the user pick one of the batch migration tasks.
	/// </summary>
	public class QuickConvertForm : Dravelin.SharedGui.Forms.InvForm
	{
		private System.ComponentModel.IContainer components;
		private Dravelin.SharedGui.Forms.InvListView listTasks;
		private Dravelin.SharedGui.Forms.InvButton buttonViewTaskDetails;
		private Dravelin.SharedGui.Forms.InvButton buttonCancel;
		private Dravelin.SharedGui.Forms.InvButton buttonOK;
		private Dravelin.SharedGui.Forms.InvLabel labelSelectTask;
		private Dravelin.SharedGui.Forms.InvPictureBox pictureInfo;

		#region ctor

		public QuickConvertForm()
		{
			InitializeComponent();
		}

		#endregion
		#region Init/Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuickConvertForm));
            this.listTasks = new Dravelin.SharedGui.Forms.InvListView();
            this.buttonViewTaskDetails = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonCancel = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonOK = new Dravelin.SharedGui.Forms.InvButton();
            this.labelSelectTask = new Dravelin.SharedGui.Forms.InvLabel();
            this.pictureInfo = new Dravelin.SharedGui.Forms.InvPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.listTasks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // listTasks
            // 
            this.listTasks.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.listTasks.ItemSettings.HideSelection = false;
            this.listTasks.ItemSettings.SelectionType = Infragistics.Win.UltraWinListView.SelectionType.Single;
            this.listTasks.Location = new System.Drawing.Point(12, 58);
            this.listTasks.MainColumn.Width = 463;
            this.listTasks.Name = "listTasks";
            this.listTasks.Size = new System.Drawing.Size(407, 109);
            this.listTasks.TabIndex = 0;
            this.listTasks.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
            this.listTasks.ViewSettingsDetails.AllowColumnSorting = false;
            this.listTasks.ViewSettingsDetails.ColumnsShowSortIndicators = false;
            this.listTasks.ViewSettingsDetails.FullRowSelect = true;
            this.listTasks.ViewSettingsDetails.ImageSize = new System.Drawing.Size(0, 0);
            // 
            // buttonViewTaskDetails
            // 
            this.buttonViewTaskDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonViewTaskDetails.Location = new System.Drawing.Point(12, 178);
            this.buttonViewTaskDetails.Name = "buttonViewTaskDetails";
            this.buttonViewTaskDetails.Size = new System.Drawing.Size(150, 22);
            this.buttonViewTaskDetails.TabIndex = 1;
            this.buttonViewTaskDetails.Text = "buttonViewTaskDetails";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(344, 178);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 22);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "buttonCancel";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(263, 178);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 22);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "buttonOK";
            // 
            // labelSelectTask
            // 
            this.labelSelectTask.Location = new System.Drawing.Point(73, 12);
            this.labelSelectTask.Name = "labelSelectTask";
            this.labelSelectTask.Size = new System.Drawing.Size(323, 40);
            this.labelSelectTask.TabIndex = 4;
            this.labelSelectTask.Text = "labelSelectTask";
            // 
            // pictureInfo
            // 
            this.pictureInfo.BackgroundImage = global::Dravelin.Valmezo.Client.Properties.Resources.messagebox_information;
            this.pictureInfo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureInfo.Location = new System.Drawing.Point(12, 2);
            this.pictureInfo.Name = "pictureInfo";
            this.pictureInfo.Size = new System.Drawing.Size(55, 50);
            this.pictureInfo.TabIndex = 5;
            this.pictureInfo.TabStop = false;
            // 
            // QuickConvertForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(432, 206);
            this.Controls.Add(this.pictureInfo);
            this.Controls.Add(this.labelSelectTask);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonViewTaskDetails);
            this.Controls.Add(this.listTasks);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(440, 240);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 240);
            this.Name = "QuickConvertForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "QuickConvertForm";
            ((System.ComponentModel.ISupportInitialize)(this.listTasks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureInfo)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		#region initialization
		protected override void InitEventHandlers()
		{
			this.buttonViewTaskDetails.Click += new System.EventHandler(this.OnButtonViewTaskDetailsClick);
			this.listTasks.Resize += new System.EventHandler(this.OnListTasksResize);
			this.listTasks.ItemSelectionChanged += new Infragistics.Win.UltraWinListView.ItemSelectionChangedEventHandler(this.OnListTasksItemSelectionChanged);
            this.listTasks.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnListTasksMouseDoubleClick);
		}

		public override void Translate()
		{
			this.Text = Dravelin.SharedCore.Common.Translator.GetString(this.GetType(), "Title");

			this.labelSelectTask.Text = Dravelin.SharedCore.Common.Translator.GetString(this.GetType(), "labelSelectTask");
			this.listTasks.MainColumn.Text = Dravelin.SharedCore.Common.Translator.GetString(this.GetType(), "listTasksMainColumnText");
			this.buttonViewTaskDetails.Text = Dravelin.SharedCore.Common.Translator.GetString(this.GetType(), "buttonViewTaskDetails");

            this.buttonOK.Text = Dravelin.Valmezo.Client.Gui.Utils.GuiCommonStrings.GetButtonName("OK");
			this.buttonCancel.Text = Dravelin.Valmezo.Client.Gui.Utils.GuiCommonStrings.GetButtonName("Cancel");
		}

        private void OnListTasksMouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.ShowTaskDetails();
        }
		
		protected override void OnShown(EventArgs e)
		{
			base.OnShown (e);

			this.buttonOK.Enabled = false;
			this.buttonViewTaskDetails.Enabled = false;

			Dravelin.Valmezo.Client.Gui.Main.MigrationManager migrationManager = Dravelin.Valmezo.Client.Gui.Main.MigrationManager.Current;

			string taskName;
			foreach(Dravelin.Valmezo.Client.Tools.MigrationProcess.MigrationTaskManager tm in 
				migrationManager.BatchTaskManagers)
			{
				taskName = null;

				if(!tm.EditMode && tm.Task.SourceServer != null)
				{
					taskName = tm.Task.SourceServer.Name;
					taskName += " [" + tm.Task.SourceServer.IpAddress.ToString() + "]";
					taskName += " (";
					foreach(Dravelin.SharedCore.Computer.LogicalDisk logicalDisk in tm.Task.SourceServer.DisksForMigration)
					{
						taskName += logicalDisk.Name + " ";
					}
					taskName += ") to ";

					taskName += (tm.Task.TargetLabel != null ? tm.Task.TargetLabel : " ");
					taskName += " - " + Dravelin.SharedCore.Common.Translator.GetString(tm.Task.Status, tm.Task.Status.ToString());
					
					Infragistics.Win.UltraWinListView.UltraListViewItem it = new Infragistics.Win.UltraWinListView.UltraListViewItem();
					it.Value = taskName;
					it.Tag = tm.Task;

					this.listTasks.Items.Add(it);
				}
			}
		}
		#endregion

		#region aux (Select methods)

		private void OnListTasksItemSelectionChanged(object sender, Infragistics.Win.UltraWinListView.ItemSelectionChangedEventArgs e)
		{
			SharedGui.Forms.InvButton button = this.buttonOK;
			SharedGui.Forms.InvButton button2 = this.buttonViewTaskDetails;
			bool bSelected = this.listTasks.SelectedItems.Count > 0 ? true : false;
			button.Enabled = true == bSelected;
			button2.Enabled = bSelected;
		}

		private void OnListTasksResize(object sender, System.EventArgs e)
		{
			this.listTasks.MainColumn.Width = this.listTasks.DisplayRectangle.Width;
		}
		#endregion

		#region TaskDetails handlers

		private void OnButtonViewTaskDetailsClick(object sender, System.EventArgs e)
		{
			this.ShowTaskDetails();
		}

		private void ShowTaskDetails()
		{
			if(this.listTasks.SelectedItems.Count == 0)
			{
				return;
			}

			TaskDetailsForm f = new TaskDetailsForm(this.listTasks.SelectedItems[0].Tag as MigrationTask);
			f.Initialize();
			f.ShowDialog();
		}

		#endregion

        #region Properties

		public MigrationTask SelectedTask
        {
            get
            {
                if (this.listTasks.SelectedItems.Count == 0)
                {
                    return null;
                }

                return this.listTasks.SelectedItems[0].Tag as MigrationTask;
            }
        }

		#endregion
	}
}
