using System;
using System.ComponentModel;
using System.Windows.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Gui.Utils;

namespace Dravelin.Valmezo.Client.Gui.Misc.Forms
{
	/// <summary>
	/// Asks for the account that logs on automatically in the virtual machine: the login of the source
	/// computer, or another one.
	/// </summary>
	internal class AutoLogonLoginForm : InvForm
	{
		#region Member Variables

		private IContainer		components = null;
		private InvCheckBox		checkUseLogin;
		private InvLabel		labelUserName;
		private InvLabel		labelPassword;
		private InvTextBox		textUserName;
		private InvTextBox		textPassword;
		private InvButton		buttonOK;
		private InvButton		buttonCancel;

		#endregion

		#region Construction, Destruction

		/// <param name="task">The task whose auto-logon account is shown.</param>
		public AutoLogonLoginForm(MigrationTask task)
		{
			InitializeComponent();
			Initialize();
			InvLogin login = task.AutoLogonLogin;
			checkUseLogin.Checked = login != null;
			textUserName.Text = login != null ? login.Username : string.Empty;
			textPassword.Text = login != null ? login.Password : string.Empty;
			UpdateUI();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets whether the account given is used (otherwise the login of the source computer is).
		/// </summary>
		public bool UseLogin
		{
			get { return checkUseLogin.Checked; }
		}

		public string UserName
		{
			get { return textUserName.Text.Trim(); }
		}

		public string Password
		{
			get { return textPassword.Text; }
		}

		#endregion

		#region Methods

		protected override void InitEventHandlers()
		{
			checkUseLogin.CheckedChanged += OnCheckUseLoginChanged;
		}

		public override void Translate()
		{
			Text = Translator.GetString(GetType(), "Title");
			checkUseLogin.Text = Translator.GetString(GetType(), "checkUseLogin");
			labelUserName.Text = Translator.GetString(GetType(), "labelUserName");
			labelPassword.Text = Translator.GetString(GetType(), "labelPassword");
			buttonOK.Text = GuiCommonStrings.GetButtonName("OK");
			buttonCancel.Text = GuiCommonStrings.GetButtonName("Cancel");
		}

		private void UpdateUI()
		{
			labelUserName.Enabled = labelPassword.Enabled = checkUseLogin.Checked;
			textUserName.Enabled = textPassword.Enabled = checkUseLogin.Checked;
		}

		#endregion

		#region Event Handlers

		private void OnCheckUseLoginChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			if (DialogResult == DialogResult.OK && UseLogin && UserName.Length == 0)
			{
				InvMessageBox.ShowWarning(this, Translator.GetString(GetType(), "messageUsernameRequired"));
				textUserName.Focus();
				e.Cancel = true;
			}
			base.OnClosing(e);
		}

		#endregion

		#region Designer generated code

		private void InitializeComponent()
		{
			this.checkUseLogin = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.labelUserName = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelPassword = new Dravelin.SharedGui.Forms.InvLabel();
			this.textUserName = new Dravelin.SharedGui.Forms.InvTextBox();
			this.textPassword = new Dravelin.SharedGui.Forms.InvTextBox();
			this.buttonOK = new Dravelin.SharedGui.Forms.InvButton();
			this.buttonCancel = new Dravelin.SharedGui.Forms.InvButton();
			this.SuspendLayout();
			// 
			// checkUseLogin
			// 
			this.checkUseLogin.Location = new System.Drawing.Point(12, 12);
			this.checkUseLogin.Name = "checkUseLogin";
			this.checkUseLogin.Size = new System.Drawing.Size(270, 20);
			this.checkUseLogin.TabIndex = 0;
			this.checkUseLogin.Text = "checkUseLogin";
			// 
			// labelUserName
			// 
			this.labelUserName.Location = new System.Drawing.Point(12, 43);
			this.labelUserName.Name = "labelUserName";
			this.labelUserName.Size = new System.Drawing.Size(90, 14);
			this.labelUserName.TabIndex = 1;
			this.labelUserName.Text = "labelUserName";
			// 
			// textUserName
			// 
			this.textUserName.Location = new System.Drawing.Point(108, 40);
			this.textUserName.Name = "textUserName";
			this.textUserName.Size = new System.Drawing.Size(174, 21);
			this.textUserName.TabIndex = 2;
			// 
			// labelPassword
			// 
			this.labelPassword.Location = new System.Drawing.Point(12, 70);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(90, 14);
			this.labelPassword.TabIndex = 3;
			this.labelPassword.Text = "labelPassword";
			// 
			// textPassword
			// 
			this.textPassword.Location = new System.Drawing.Point(108, 67);
			this.textPassword.Name = "textPassword";
			this.textPassword.PasswordChar = '*';
			this.textPassword.Size = new System.Drawing.Size(174, 21);
			this.textPassword.TabIndex = 4;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(126, 100);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 22);
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "buttonOK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(207, 100);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 22);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "buttonCancel";
			// 
			// AutoLogonLoginForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(294, 134);
			this.Controls.Add(this.checkUseLogin);
			this.Controls.Add(this.labelUserName);
			this.Controls.Add(this.textUserName);
			this.Controls.Add(this.labelPassword);
			this.Controls.Add(this.textPassword);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AutoLogonLoginForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "AutoLogonLoginForm";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
