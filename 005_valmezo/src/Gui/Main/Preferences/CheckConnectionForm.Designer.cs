namespace Dravelin.Valmezo.Client.Gui.Main.Preferences
{
    partial class CheckConnectionForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckConnectionForm));
            this.buttonClose = new SharedGui.Forms.InvButton();
            this.pictureBoxAgentStatus = new SharedGui.Forms.InvAnimation();
            this.pictureBoxSDK = new SharedGui.Forms.InvAnimation();
            this.labelAgent = new SharedGui.Forms.InvLabel();
            this.labelSDK = new SharedGui.Forms.InvLabel();
            this.backgroundTester = new System.ComponentModel.BackgroundWorker();
            this.backgroundTesterSDK = new System.ComponentModel.BackgroundWorker();
            this.textBoxOutput = new SharedGui.Forms.InvLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAgentStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSDK)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(344, 212);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(90, 22);
            this.buttonClose.TabIndex = 0;
            this.buttonClose.Text = "buttonClose";
            // 
            // pictureBoxAgentStatus
            // 
            this.pictureBoxAgentStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBoxAgentStatus.Delay = 100;
            this.pictureBoxAgentStatus.Location = new System.Drawing.Point(13, 209);
            this.pictureBoxAgentStatus.Name = "pictureBoxAgentStatus";
            this.pictureBoxAgentStatus.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxAgentStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxAgentStatus.TabIndex = 2;
            this.pictureBoxAgentStatus.TabStop = false;
            // 
            // pictureBoxSDK
            // 
            this.pictureBoxSDK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBoxSDK.Delay = 100;
            this.pictureBoxSDK.Location = new System.Drawing.Point(13, 231);
            this.pictureBoxSDK.Name = "pictureBoxSDK";
            this.pictureBoxSDK.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxSDK.TabIndex = 3;
            this.pictureBoxSDK.TabStop = false;
            // 
            // labelAgent
            // 
            this.labelAgent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelAgent.Location = new System.Drawing.Point(35, 209);
            this.labelAgent.Name = "labelAgent";
            this.labelAgent.Size = new System.Drawing.Size(304, 16);
            this.labelAgent.TabIndex = 4;
            this.labelAgent.Text = "labelAgent";
            // 
            // labelSDK
            // 
            this.labelSDK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelSDK.Location = new System.Drawing.Point(35, 231);
            this.labelSDK.Name = "labelSDK";
            this.labelSDK.Size = new System.Drawing.Size(304, 16);
            this.labelSDK.TabIndex = 5;
            this.labelSDK.Text = "labelSDK";
            // 
            // textBoxOutput
            // 
            this.textBoxOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxOutput.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.textBoxOutput.Location = new System.Drawing.Point(19, 16);
            this.textBoxOutput.Name = "textBoxOutput";
            this.textBoxOutput.Size = new System.Drawing.Size(408, 170);
            this.textBoxOutput.TabIndex = 21;
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(13, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(420, 198);
            this.groupBox1.TabIndex = 22;
            this.groupBox1.TabStop = false;
            // 
            // CheckConnectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(446, 257);
            this.Controls.Add(this.textBoxOutput);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.labelSDK);
            this.Controls.Add(this.labelAgent);
            this.Controls.Add(this.pictureBoxSDK);
            this.Controls.Add(this.pictureBoxAgentStatus);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CheckConnectionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "CheckConnectionForm";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAgentStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSDK)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private SharedGui.Forms.InvButton buttonClose;
        private SharedGui.Forms.InvAnimation pictureBoxAgentStatus;
        private SharedGui.Forms.InvAnimation pictureBoxSDK;
        private SharedGui.Forms.InvLabel labelAgent;
        private SharedGui.Forms.InvLabel labelSDK;
        private System.ComponentModel.BackgroundWorker backgroundTester;
        private System.ComponentModel.BackgroundWorker backgroundTesterSDK;
        private SharedGui.Forms.InvLabel textBoxOutput;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}
