using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Forms;

namespace Dravelin.Valmezo.Client.Gui.Main.Migration.BatchMode
{
    partial class BatchMigrationTaskControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.labelSourceServer = new InvLabel();
            this.labelTargetServer = new InvLabel();
            this.pictureMigrationStatus = new InvPictureBox();
            this.taskButtonStart = new InvTaskButton();
            this.taskButtonProperties = new InvTaskButton();
            this.taskButtonMonitor = new InvTaskButton();
            this.pictureTo = new InvPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureMigrationStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureTo)).BeginInit();
            this.SuspendLayout();
            // 
            // labelSourceServer
            // 
            this.labelSourceServer.Location = new System.Drawing.Point(64, 16);
            this.labelSourceServer.Name = "labelSourceServer";
            this.labelSourceServer.Size = new System.Drawing.Size(102, 14);
            this.labelSourceServer.TabIndex = 0;
            this.labelSourceServer.Text = "labelSourceServer";
            // 
            // labelTargetServer
            // 
            this.labelTargetServer.Location = new System.Drawing.Point(192, 16);
            this.labelTargetServer.Name = "labelTargetServer";
            this.labelTargetServer.Size = new System.Drawing.Size(99, 14);
            this.labelTargetServer.TabIndex = 1;
            this.labelTargetServer.Text = "labelTargetServer";
            // 
            // pictureMigrationStatus
            // 
            this.pictureMigrationStatus.Location = new System.Drawing.Point(16, 6);
            this.pictureMigrationStatus.Name = "pictureMigrationStatus";
            this.pictureMigrationStatus.Size = new System.Drawing.Size(24, 24);
            this.pictureMigrationStatus.TabIndex = 0;
            this.pictureMigrationStatus.TabStop = false;
            // 
            // taskButtonStart
            // 
            this.taskButtonStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.taskButtonStart.Location = new System.Drawing.Point(460, 6);
            this.taskButtonStart.Name = "taskButtonStart";
            this.taskButtonStart.Size = new System.Drawing.Size(24, 24);
            this.taskButtonStart.TabIndex = 4;
            // 
            // taskButtonProperties
            // 
            this.taskButtonProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.taskButtonProperties.ButtonType = InvTaskButtonType.Properties;
            this.taskButtonProperties.Location = new System.Drawing.Point(394, 6);
            this.taskButtonProperties.Name = "taskButtonProperties";
            this.taskButtonProperties.Size = new System.Drawing.Size(24, 24);
            this.taskButtonProperties.TabIndex = 2;
            // 
            // taskButtonMonitor
            // 
            this.taskButtonMonitor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.taskButtonMonitor.ButtonType = InvTaskButtonType.Monitor;
            this.taskButtonMonitor.Location = new System.Drawing.Point(424, 6);
            this.taskButtonMonitor.Name = "taskButtonMonitor";
            this.taskButtonMonitor.Size = new System.Drawing.Size(24, 24);
            this.taskButtonMonitor.TabIndex = 3;
            // 
            // pictureTo
            // 
            this.pictureTo.Location = new System.Drawing.Point(172, 16);
            this.pictureTo.Name = "pictureTo";
            this.pictureTo.Size = new System.Drawing.Size(14, 14);
            this.pictureTo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureTo.TabIndex = 7;
            this.pictureTo.TabStop = false;
            // 
            // BatchMigrationTaskControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.pictureTo);
            this.Controls.Add(this.taskButtonMonitor);
            this.Controls.Add(this.taskButtonProperties);
            this.Controls.Add(this.taskButtonStart);
            this.Controls.Add(this.labelTargetServer);
            this.Controls.Add(this.labelSourceServer);
            this.Controls.Add(this.pictureMigrationStatus);
            this.Name = "BatchMigrationTaskControl";
            this.Size = new System.Drawing.Size(500, 36);
            ((System.ComponentModel.ISupportInitialize)(this.pictureMigrationStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureTo)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private InvPictureBox pictureMigrationStatus;
        private InvLabel labelSourceServer;
        private InvLabel labelTargetServer;
        private InvTaskButton taskButtonStart;
        private InvTaskButton taskButtonProperties;
        private InvTaskButton taskButtonMonitor;
        private InvPictureBox pictureTo;
    }
}
