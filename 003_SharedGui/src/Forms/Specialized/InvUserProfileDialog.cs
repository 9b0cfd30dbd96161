/*
 * Edits one profile's name, login and password in three text boxes that InitChildControls fills
 * from the profile. Nothing is written back until OK passes validation. The trimmed name must be
 * non-empty and differ from the name of every other profile in the list. Then the profile object
 * itself is updated and the dialog closes with OK; Cancel leaves the profile untouched.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Security;
using Dravelin.SharedGui.Common.Translation;

namespace Dravelin.SharedGui.Forms.Specialized
{
    /// <summary>
    /// Dialog that edits a user profile (name, login and password) in place; the name is required and
    /// unique among the profiles.
    /// </summary>
    public class InvUserProfileDialog : InvForm
    {
        #region Fields

        private readonly List<InvUserProfile> profiles;
        private readonly InvUserProfile profile;
        private InvLabel labelName;
        private InvLabel labelLogin;
        private InvLabel labelPassword;
        private InvTextBox textName;
        private InvTextBox textLogin;
        private InvTextBox textPassword;
        private InvButton buttonOK;
        private InvButton buttonCancel;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="InvUserProfileDialog"/> class.
        /// </summary>
        /// <param name="profiles">The profiles whose names the edited profile must not take.</param>
        /// <param name="profile">The profile to edit.</param>
        public InvUserProfileDialog(List<InvUserProfile> profiles, InvUserProfile profile)
        {
            this.profiles = profiles;
            this.profile = profile;
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelName = new InvLabel();
            this.labelLogin = new InvLabel();
            this.labelPassword = new InvLabel();
            this.textName = new InvTextBox();
            this.textLogin = new InvTextBox();
            this.textPassword = new InvTextBox();
            this.buttonOK = new InvButton();
            this.buttonCancel = new InvButton();
            this.SuspendLayout();
            InvLabel[] labels = { this.labelName, this.labelLogin, this.labelPassword };
            InvTextBox[] texts = { this.textName, this.textLogin, this.textPassword };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].Location = new Point(12, 15 + i * 28);
                labels[i].Size = new Size(100, 15);
                texts[i].Location = new Point(118, 12 + i * 28);
                texts[i].Size = new Size(200, 21);
                texts[i].TabIndex = i;
                this.Controls.Add(labels[i]);
                this.Controls.Add(texts[i]);
            }
            this.textName.Name = "textName";
            this.textLogin.Name = "textLogin";
            this.textPassword.Name = "textPassword";
            this.textPassword.PasswordChar = '*';
            this.buttonOK.Location = new Point(162, 100);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 3;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(243, 100);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 4;
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(330, 134);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InvUserProfileDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        #endregion

        #region Methods

        /// <seealso cref="InvForm.InitChildControls"/>
        protected override void InitChildControls()
        {
            // Starts the boxes from the profile's current values, so the user edits them rather
            // than retyping everything.
            this.textName.Text = this.profile.Name;
            this.textLogin.Text = this.profile.Login;
            this.textPassword.Text = this.profile.Password;
        }

        /// <seealso cref="InvForm.InitEventHandlers"/>
        protected override void InitEventHandlers()
        {
            this.buttonOK.Click += new EventHandler(this.OnOKClick);
        }

        /// <seealso cref="InvForm.Translate"/>
        public override void Translate()
        {
            this.Text = Translator.GetString(typeof(InvUserProfileDialog), "Title");
            this.labelName.Text = Translator.GetString(typeof(InvUserProfileDialog), "labelName");
            this.labelLogin.Text = Translator.GetString(typeof(InvUserProfileDialog), "labelLogin");
            this.labelPassword.Text = Translator.GetString(typeof(InvUserProfileDialog), "labelPassword");
            this.buttonOK.Text = CommonStrings.GetButtonName("OK");
            this.buttonCancel.Text = CommonStrings.GetButtonName("Cancel");
        }

        private void OnOKClick(object sender, EventArgs e)
        {
            string name = this.textName.Text.Trim();
            if (name.Length == 0)
            {
                InvMessageBox.ShowWarning(this, Translator.GetString(typeof(InvUserProfileDialog), "EmptyName"));
                // buttonOK has no DialogResult, so returning keeps the dialog open for correction.
                return;
            }
            // The edited profile is excluded by reference, so it may keep its own name; a profile
            // not in the list is compared against all of them. == compares case-sensitively, so
            // "Admin" and "admin" count as different names.
            foreach (InvUserProfile other in this.profiles)
            {
                if (other != this.profile && other.Name == name)
                {
                    InvMessageBox.ShowWarning(this, Translator.GetString(typeof(InvUserProfileDialog), "NameExists"));
                    return;
                }
            }

            // Only the name is stored trimmed, while login and password are kept exactly as typed.
            // This is the only place the profile is written, so a refused name or Cancel leaves it
            // unchanged.
            this.profile.Name = name;
            this.profile.Login = this.textLogin.Text;
            this.profile.Password = this.textPassword.Text;
            this.DialogResult = DialogResult.OK;
        }

        #endregion
    }
}
