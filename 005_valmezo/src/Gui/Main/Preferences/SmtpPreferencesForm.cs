/*
 * Edits the SMTP settings held in UserSettings.Current. OnLoad copies them into the boxes, and a
 * close with OK writes the boxes back, with the password encrypted by PasswordCryptographer. Any
 * other close leaves the settings unchanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.License;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Gui.Utils;

namespace Dravelin.Valmezo.Client.Gui.Main.Preferences
{
	/// <summary>
	/// Edits the SMTP server that e-mail notifications are sent through.
	/// </summary>
	internal class SmtpPreferencesForm : InvForm
	{
		private InvLabel labelHost;
		private InvTextBox textBoxHost;
		private InvLabel labelPort;
		private InvNumericBox textBoxPort;
		private InvLabel labelAddress;
		private InvTextBox textBoxAddress;
		private InvLabel labelUsername;
		private InvTextBox textBoxUsername;
		private InvLabel labelPassword;
		private InvTextBox textBoxPassword;
		private InvButton buttonOk;
		private InvButton buttonCancel;

		public SmtpPreferencesForm()
		{
			InitializeComponent();
		}

		public override void Translate()
		{
			Text = Translator.GetString(GetType(), "title");
			labelHost.Text = Translator.GetString(GetType(), "labelHost");
			labelPort.Text = Translator.GetString(GetType(), "labelPort");
			labelAddress.Text = Translator.GetString(GetType(), "labelAddress");
			labelUsername.Text = Translator.GetString(GetType(), "labelUsername");
			labelPassword.Text = Translator.GetString(GetType(), "labelPassword");

			buttonOk.Text = GuiCommonStrings.GetButtonName("OK");
			buttonCancel.Text = GuiCommonStrings.GetButtonName("Cancel");
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			UserSettings settings = UserSettings.Current;
			textBoxHost.Text = settings.SmtpHost;
			textBoxPort.Value = (int)settings.SmtpPort;
			textBoxAddress.Text = settings.SmtpAddress;
			textBoxUsername.Text = settings.SmtpUsername;
			// An empty stored password is shown empty without a decryption call. When decryption
			// returns an empty string, the stored text is shown unchanged.
			string password = string.IsNullOrEmpty(settings.SmtpPassword) ? string.Empty : PasswordCryptographer.DecryptPassword(settings.SmtpPassword);
			textBoxPassword.Text = string.IsNullOrEmpty(password) ? settings.SmtpPassword : password;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Only an OK close copies the boxes back; this form does not call Save on the
			// settings.
			if (DialogResult == DialogResult.OK)
			{
				UserSettings settings = UserSettings.Current;
				settings.SmtpHost = textBoxHost.Text;
				// InitializeComponent sets the box to 1 through 65535, the range of a 16-bit
				// unsigned port.
				settings.SmtpPort = Convert.ToUInt16(textBoxPort.Value);
				settings.SmtpAddress = textBoxAddress.Text;
				settings.SmtpUsername = textBoxUsername.Text;
				// Stored in encrypted form, the form that OnLoad decrypts again.
				settings.SmtpPassword = PasswordCryptographer.EncryptPassword(textBoxPassword.Text);
			}
			base.OnClosing(e);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			labelHost = new InvLabel();
			textBoxHost = new InvTextBox();
			labelPort = new InvLabel();
			textBoxPort = new InvNumericBox();
			labelAddress = new InvLabel();
			textBoxAddress = new InvTextBox();
			labelUsername = new InvLabel();
			textBoxUsername = new InvTextBox();
			labelPassword = new InvLabel();
			textBoxPassword = new InvTextBox();
			buttonOk = new InvButton();
			buttonCancel = new InvButton();
			SuspendLayout();

			Control[] labels = { labelHost, labelPort, labelAddress, labelUsername, labelPassword };
			Control[] boxes = { textBoxHost, textBoxPort, textBoxAddress, textBoxUsername, textBoxPassword };
			for (int i = 0; i < labels.Length; i++)
			{
				labels[i].Location = new System.Drawing.Point(12, 15 + i * 26);
				labels[i].Size = new System.Drawing.Size(150, 21);
				boxes[i].Location = new System.Drawing.Point(168, 12 + i * 26);
				boxes[i].Size = new System.Drawing.Size(200, 21);
				boxes[i].TabIndex = i;
				Controls.Add(labels[i]);
				Controls.Add(boxes[i]);
			}
			textBoxPort.MinValue = 1;
			textBoxPort.MaxValue = 65535;
			textBoxPassword.PasswordChar = '*';

			buttonOk.DialogResult = DialogResult.OK;
			buttonOk.Location = new System.Drawing.Point(212, 148);
			buttonOk.Size = new System.Drawing.Size(75, 23);
			buttonOk.TabIndex = 5;
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Location = new System.Drawing.Point(293, 148);
			buttonCancel.Size = new System.Drawing.Size(75, 23);
			buttonCancel.TabIndex = 6;
			Controls.Add(buttonOk);
			Controls.Add(buttonCancel);

			AcceptButton = buttonOk;
			CancelButton = buttonCancel;
			ClientSize = new System.Drawing.Size(380, 183);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "SmtpPreferencesForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout(false);
		}
		#endregion
	}
}
