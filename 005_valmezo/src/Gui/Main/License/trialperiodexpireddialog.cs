/*
 * Shows a fixed-size modal message, by default the translated "Trial_Expired" text, with Activate
 * and Exit buttons. Activate runs the activation wizard; when the wizard returns OK and license
 * info can be fetched, the dialog closes with DialogResult.OK, and otherwise an error is shown and
 * the dialog stays open. Exit is the cancel button and closes with Cancel. Captions and the
 * message are applied in Translate, not in the designer code.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Dravelin.SharedGui.Forms;
using Infragistics.Win.Misc;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Dravelin.SharedGui.Forms.Specialized.Activation;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Application;

namespace Dravelin.Valmezo.Client.Gui.Main.License
{
    public class TrialPeriodExpiredDialog : InvForm
    {
        private string MessageText;

        /// <summary>
        /// The message is stored before InitializeComponent so Translate can later put it into the
        /// text box.
        /// </summary>
        public TrialPeriodExpiredDialog(string MessageText)
        {
            this.MessageText = MessageText;

            InitializeComponent();
        }

        public TrialPeriodExpiredDialog()
            : this(Translator.GetString("Trial_Expired"))
        {
        }
        public override void Translate()
        {
            base.Translate();

            Text = Translator.GetString(GetType(), "Header");
            activateButton.Text = Translator.GetString(GetType(), "ButtonActivate");
            exitButton.Text = Translator.GetString(GetType(), "ButtonExit");
            textRichTextBox.Text = MessageText;
        }
        protected override void InitEventHandlers()
        {
            base.InitEventHandlers();

            this.activateButton.Click += new EventHandler(OnActivateButtonClick);
        }
        protected override void TuneForm()
        {
            base.TuneForm();
            this.textRichTextBox.BackColor = InvColor.FormBackground;                                                
        }
        /// <summary>
        /// After the wizard reports OK, GetLicenseInfo decides the outcome: on success the dialog
        /// closes, and any exception is shown as an error instead.
        /// </summary>
        private void OnActivateButtonClick(object sender, EventArgs e)
        {
            ValmezoActivator activator = InvApplication.ProductActivator as ValmezoActivator;
            ActivationWizard activationWizard = new ActivationWizard(activator);
            activationWizard.FormIcon = this.Icon;

            if (activationWizard.Run() == DialogResult.OK)
            {
                try
                {
                    activator.GetLicenseInfo();

                    // Setting DialogResult on a modal form already ends ShowDialog; Close is
                    // called as well.
                    DialogResult = DialogResult.OK;

                    Close();
                }
                catch (SharedCore.License.ProductActivationException ex)
                {
                    // The exception's error code picks the message key, so code 5 looks up
                    // "ActivationErrorCode_5".
                    InvMessageBox.ShowError(this, Translator.GetString(string.Format("ActivationErrorCode_{0}", ex.ErrorCode)));
                }
                catch (Exception)
                {
                    InvMessageBox.ShowError(this, Translator.GetString(GetType(), "ActivationFailed"));
                }

                // The wizard's service settings are copied to the activator whenever the wizard
                // returned OK, even if fetching license info failed.
                ActivationSettings settings = activationWizard.ActivationSettings;
                if (settings != null)
                {
                    // LocalService selects the Local location and anything else selects Remote,
                    // stored as the enum's integer value.
                    activator.ActivationServiceType = (int)(settings.LocalService ? SharedCore.License.ProductActivator.ServiceLocation.Local : SharedCore.License.ProductActivator.ServiceLocation.Remote);
                    activator.ActivationServiceLocation = settings.ServiceLocation;
                }
            }
        }
        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Releases the designer component container when disposing, then lets the base form clean
        /// up.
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

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrialPeriodExpiredDialog));
            this.activateButton = new Dravelin.SharedGui.Forms.InvButton();
            this.exitButton = new Dravelin.SharedGui.Forms.InvButton();
            this.textRichTextBox = new Dravelin.SharedGui.Forms.InvRichTextBox();
            this.pictureIcon = new Dravelin.SharedGui.Forms.InvPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // activateButton
            // 
            this.activateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.activateButton.Location = new System.Drawing.Point(129, 73);
            this.activateButton.Name = "activateButton";
            this.activateButton.Size = new System.Drawing.Size(75, 23);
            this.activateButton.TabIndex = 7;
            this.activateButton.Text = "activateButton";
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
            this.textRichTextBox.Text = "\n";
            // 
            // pictureIcon
            // 
            this.pictureIcon.Image = global::Dravelin.Valmezo.Client.Properties.Resources.messagebox_error;
            this.pictureIcon.InitialImage = global::Dravelin.Valmezo.Client.Properties.Resources.messagebox_error;
            this.pictureIcon.Location = new System.Drawing.Point(12, 12);
            this.pictureIcon.Name = "pictureIcon";
            this.pictureIcon.Size = new System.Drawing.Size(32, 32);
            this.pictureIcon.TabIndex = 10;
            this.pictureIcon.TabStop = false;
            // 
            // TrialPeriodExpiredDialog
            // 
            this.AcceptButton = this.activateButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.exitButton;
            this.ClientSize = new System.Drawing.Size(415, 104);
            this.Controls.Add(this.pictureIcon);
            this.Controls.Add(this.textRichTextBox);
            this.Controls.Add(this.activateButton);
            this.Controls.Add(this.exitButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TrialPeriodExpiredDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TrialPeriodExpiredDilog";
            ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).EndInit();
            this.ResumeLayout(false);

        }

        private Dravelin.SharedGui.Forms.InvButton activateButton;
        private Dravelin.SharedGui.Forms.InvButton exitButton;
        private Dravelin.SharedGui.Forms.InvRichTextBox textRichTextBox;
        private Dravelin.SharedGui.Forms.InvPictureBox pictureIcon;
        #endregion
    }
}
