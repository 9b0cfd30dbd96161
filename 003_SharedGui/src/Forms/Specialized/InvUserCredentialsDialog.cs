/*
 * Asks for a user name and password, either typed or copied from a profile picked in a drop-down
 * of the given profiles. InitChildControls fills the drop-down and preselects the default profile.
 * Picking a profile copies its login and password into the text boxes, which stay editable
 * afterwards. OK closes the dialog only when the user name is not blank, and Cancel closes it
 * through the button's DialogResult. The caller reads UserName and Password after ShowDialog.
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
    /// Dialog that asks for a user name and password, typed or taken from one of the user profiles.
    /// </summary>
    public class InvUserCredentialsDialog : InvForm
    {
        #region Fields

        private readonly List<InvUserProfile> profiles;
        private InvLabel labelDescription;
        private InvLabel labelProfile;
        private InvLabel labelUserName;
        private InvLabel labelPassword;
        private InvComboBox comboProfiles;
        private InvTextBox textUserName;
        private InvTextBox textPassword;
        private InvButton buttonOK;
        private InvButton buttonCancel;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="InvUserCredentialsDialog"/> class.
        /// </summary>
        /// <param name="profiles">The user profiles to choose the credentials from.</param>
        public InvUserCredentialsDialog(List<InvUserProfile> profiles)
        {
            // A null list is treated as no profiles, so the loops in InitChildControls need no
            // null check.
            this.profiles = profiles ?? new List<InvUserProfile>();
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelDescription = new InvLabel();
            this.labelProfile = new InvLabel();
            this.labelUserName = new InvLabel();
            this.labelPassword = new InvLabel();
            this.comboProfiles = new InvComboBox();
            this.textUserName = new InvTextBox();
            this.textPassword = new InvTextBox();
            this.buttonOK = new InvButton();
            this.buttonCancel = new InvButton();
            this.SuspendLayout();
            this.labelDescription.Location = new Point(12, 12);
            this.labelDescription.Size = new Size(306, 30);
            this.Controls.Add(this.labelDescription);
            InvLabel[] labels = { this.labelProfile, this.labelUserName, this.labelPassword };
            Control[] boxes = { this.comboProfiles, this.textUserName, this.textPassword };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].Location = new Point(12, 53 + i * 28);
                labels[i].Size = new Size(100, 15);
                boxes[i].Location = new Point(118, 50 + i * 28);
                boxes[i].Size = new Size(200, 21);
                boxes[i].TabIndex = i;
                this.Controls.Add(labels[i]);
                this.Controls.Add(boxes[i]);
            }
            this.comboProfiles.Name = "comboProfiles";
            this.comboProfiles.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.textUserName.Name = "textUserName";
            this.textPassword.Name = "textPassword";
            this.textPassword.PasswordChar = '*';
            this.buttonOK.Location = new Point(162, 138);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 3;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(243, 138);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 4;
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(330, 172);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InvUserCredentialsDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        #endregion

        #region Methods

        /// <seealso cref="InvForm.InitChildControls"/>
        protected override void InitChildControls()
        {
            foreach (InvUserProfile profile in this.profiles)
            {
                this.comboProfiles.Items.Add(profile, profile.Name);
            }
            // With no profiles the drop-down is disabled and the credentials have to be typed.
            this.comboProfiles.Enabled = this.profiles.Count > 0;
            // Every default profile is selected in turn, so if several are marked default the last
            // one in the list wins; with none, the boxes start empty.
            foreach (InvUserProfile profile in this.profiles)
            {
                if (profile.IsDefault)
                {
                    this.comboProfiles.Value = profile;
                    // Calls the handler directly so the boxes show the default profile's
                    // credentials whether or not setting Value raises SelectedIndexChanged here.
                    this.OnProfileChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <seealso cref="InvForm.InitEventHandlers"/>
        protected override void InitEventHandlers()
        {
            this.comboProfiles.SelectedIndexChanged += new EventHandler(this.OnProfileChanged);
            this.buttonOK.Click += new EventHandler(this.OnOKClick);
        }

        /// <seealso cref="InvForm.Translate"/>
        public override void Translate()
        {
            // Translate writes Text too, so whichever of it and the Title setter runs last decides
            // the caption.
            this.Text = Translator.GetString(typeof(InvUserCredentialsDialog), "Title");
            this.labelProfile.Text = Translator.GetString(typeof(InvUserCredentialsDialog), "labelProfile");
            this.labelUserName.Text = Translator.GetString(typeof(InvUserCredentialsDialog), "labelUserName");
            this.labelPassword.Text = Translator.GetString(typeof(InvUserCredentialsDialog), "labelPassword");
            this.buttonOK.Text = CommonStrings.GetButtonName("OK");
            this.buttonCancel.Text = CommonStrings.GetButtonName("Cancel");
        }

        private void OnProfileChanged(object sender, EventArgs e)
        {
            InvUserProfile profile = this.comboProfiles.Value as InvUserProfile;
            // With nothing selected, or a value that is not a profile, the boxes are left as they
            // are, keeping anything already typed.
            if (profile != null)
            {
                this.textUserName.Text = profile.Login;
                this.textPassword.Text = profile.Password;
            }
        }

        private void OnOKClick(object sender, EventArgs e)
        {
            // The trim serves only this check. A whitespace-only name is refused, but UserName
            // returns the text untrimmed, so " bob " stays " bob ".
            if (this.textUserName.Text.Trim().Length == 0)
            {
                InvMessageBox.ShowWarning(this, Translator.GetString(typeof(InvUserCredentialsDialog), "EmptyUserName"));
                // buttonOK has no DialogResult of its own, so returning here keeps the dialog open
                // for correction.
                return;
            }
            this.DialogResult = DialogResult.OK;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Sets the title of the dialog.
        /// </summary>
        public string Title
        {
            get { return this.Text; }
            set { this.Text = value; }
        }

        /// <summary>
        /// Sets the text that tells what the credentials are for.
        /// </summary>
        public string Description
        {
            get { return this.labelDescription.Text; }
            set { this.labelDescription.Text = value; }
        }

        /// <summary>
        /// Gets the user name typed or taken from a profile.
        /// </summary>
        public string UserName
        {
            get { return this.textUserName.Text; }
        }

        /// <summary>
        /// Gets the password typed or taken from a profile.
        /// </summary>
        public string Password
        {
            get { return this.textPassword.Text; }
        }

        #endregion
    }
}
