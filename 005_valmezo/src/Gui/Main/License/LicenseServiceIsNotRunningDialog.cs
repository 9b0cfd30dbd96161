using System;
using System.Windows.Forms;

using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedCore.Common;

namespace Dravelin.Valmezo.Client.Gui.Main.License
{
    /// <summary>
    /// Tells the user that the license service does not run; the client cannot start without it.
    /// Support opens the support form (to send the logs), Exit closes the dialog.
    /// </summary>
    public class LicenseServiceIsNotRunningDialog : InvForm
    {
        /// <summary>
        /// Called by the Support button. When null, Support does nothing.
        /// </summary>
        private readonly EventHandler supportHandler;

        public LicenseServiceIsNotRunningDialog(EventHandler supportHandler)
        {
            this.supportHandler = supportHandler;

            InitializeComponent();
        }

        public override void Translate()
        {
            base.Translate();

            Text = Translator.GetString(GetType(), "Header");
            supportButton.Text = Translator.GetString(GetType(), "ButtonSupport");
            exitButton.Text = Translator.GetString(GetType(), "ButtonExit");
            textRichTextBox.Text = Translator.GetString(GetType(), "Message");
        }

        protected override void InitEventHandlers()
        {
            base.InitEventHandlers();

            // Exit needs no handler, because its DialogResult is Cancel and it is the form's
            // accept and cancel button.
            this.supportButton.Click += new EventHandler(OnSupportButtonClick);
        }

        protected override void TuneForm()
        {
            base.TuneForm();
            // Matches the form background, so the read-only message reads as plain text.
            this.textRichTextBox.BackColor = InvColor.FormBackground;
        }

        private void OnSupportButtonClick(object sender, EventArgs e)
        {
            if (supportHandler != null)
            {
                supportHandler(this, e);
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.supportButton = new Dravelin.SharedGui.Forms.InvButton();
            this.exitButton = new Dravelin.SharedGui.Forms.InvButton();
            this.textRichTextBox = new Dravelin.SharedGui.Forms.InvRichTextBox();
            this.pictureIcon = new Dravelin.SharedGui.Forms.InvPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // supportButton
            // 
            this.supportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.supportButton.Location = new System.Drawing.Point(129, 73);
            this.supportButton.Name = "supportButton";
            this.supportButton.Size = new System.Drawing.Size(75, 23);
            this.supportButton.TabIndex = 7;
            this.supportButton.Text = "supportButton";
            // 
            // exitButton
            // 
            this.exitButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.exitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.exitButton.Location = new System.Drawing.Point(210, 73);
            this.exitButton.Name = "exitButton";
            this.exitButton.Size = new System.Drawing.Size(75, 23);
            this.exitButton.TabIndex = 8;
            this.exitButton.Text = "exitButton";
            // 
            // textRichTextBox
            // 
            this.textRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textRichTextBox.Location = new System.Drawing.Point(61, 12);
            this.textRichTextBox.Name = "textRichTextBox";
            this.textRichTextBox.ReadOnly = true;
            this.textRichTextBox.Size = new System.Drawing.Size(342, 55);
            this.textRichTextBox.TabIndex = 9;
            this.textRichTextBox.TabStop = false;
            // 
            // pictureIcon
            // 
            this.pictureIcon.Image = global::Dravelin.Valmezo.Client.Properties.Resources.messagebox_error;
            this.pictureIcon.Location = new System.Drawing.Point(12, 12);
            this.pictureIcon.Name = "pictureIcon";
            this.pictureIcon.Size = new System.Drawing.Size(32, 32);
            this.pictureIcon.TabIndex = 10;
            this.pictureIcon.TabStop = false;
            // 
            // LicenseServiceIsNotRunningDialog
            // 
            this.AcceptButton = this.exitButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.exitButton;
            this.ClientSize = new System.Drawing.Size(415, 104);
            this.Controls.Add(this.pictureIcon);
            this.Controls.Add(this.textRichTextBox);
            this.Controls.Add(this.supportButton);
            this.Controls.Add(this.exitButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseServiceIsNotRunningDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).EndInit();
            this.ResumeLayout(false);
        }

        private Dravelin.SharedGui.Forms.InvButton supportButton;
        private Dravelin.SharedGui.Forms.InvButton exitButton;
        private Dravelin.SharedGui.Forms.InvRichTextBox textRichTextBox;
        private Dravelin.SharedGui.Forms.InvPictureBox pictureIcon;
        #endregion
    }
}
