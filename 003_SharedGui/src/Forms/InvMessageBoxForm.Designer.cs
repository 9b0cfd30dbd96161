using Dravelin.SharedGui.Common.Drawing;

namespace Dravelin.SharedGui.Forms
{
    #region References

    using System.Drawing;
    using System.Windows.Forms;

    #endregion

    internal partial class InvMessageBoxForm
    {
        #region Initialization

        #region Auto-Generated Code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            pictureIcon = new InvPictureBox();
            labelMessage = new InvLabel();
            ((System.ComponentModel.ISupportInitialize)(pictureIcon)).BeginInit();
            SuspendLayout();
            // 
            // pictureIcon
            // 
            pictureIcon.Location = new System.Drawing.Point(12, 12);
            pictureIcon.Name = "pictureIcon";
            pictureIcon.Size = new System.Drawing.Size(32, 32);
            pictureIcon.TabIndex = 0;
            pictureIcon.TabStop = false;
            // 
            // labelMessage
            // 
            labelMessage.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                                   | AnchorStyles.Left)
                                  | AnchorStyles.Right;
            labelMessage.Location = new System.Drawing.Point(64, 12);
            labelMessage.Name = "labelMessage";
            labelMessage.Size = new System.Drawing.Size(218, 42);
            labelMessage.TabIndex = 0;
            labelMessage.Text = "labelMessage";
            // 
            // InvMessageBoxForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            ClientSize = new System.Drawing.Size(294, 98);
            Controls.Add(labelMessage);
            Controls.Add(pictureIcon);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MaximumSize = new Size(600, 300);
            MinimizeBox = false;
            MinimumSize = new Size(250, 130);
            Name = "InvMessageBoxForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "InvMessageBoxForm";
            ((System.ComponentModel.ISupportInitialize)(pictureIcon)).EndInit();
            ResumeLayout(false);
        }

        #endregion

        #region Components

        private System.ComponentModel.IContainer components;
        private InvPictureBox pictureIcon;
        private InvLabel labelMessage;

        #endregion

        #endregion
    }
}
