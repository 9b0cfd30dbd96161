/*
 * Shows a small dialog that asks whether a separate login is used and takes its user name and
 * password. The starting values come from a MigrationTask's remote login or from values a subclass
 * passes in. The check box enables or disables both text boxes through UpdateUI, which subclasses
 * may override along with UserName. The OK and Cancel buttons only set DialogResult. Callers read
 * UseLogin, UserName and Password, which come straight from the controls.
 */
using System;
using System.Windows.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Gui.Utils;

namespace Dravelin.Valmezo.Client.Gui.Misc.Forms
{
	/// <summary>
	/// Asks whether the target folder is reached with a login of its own, and which one.
	/// </summary>
	internal class TargetServerLoginForm : InvForm
	{
		private System.ComponentModel.IContainer components = null;
		protected InvCheckBox checkUseLogin;
		protected InvLabel labelUserName;
		protected InvTextBox textUserName;
		protected InvLabel labelPassword;
		protected InvTextBox textPassword;
		private InvButton buttonOK;
		private InvButton buttonCancel;

		/// <summary>
		/// Starting values only: InitChildControls copies them into the controls, and the public
		/// properties never read them back.
		/// </summary>
		private readonly bool useLogin;
		private readonly string userName;
		private readonly string password;

		public TargetServerLoginForm(MigrationTask task)
			: this(task.UseRemoteLogin, task.RemoteUserName, task.RemotePassword)
		{
		}

		/// <summary>Shows the login given: whether it is used, its user name and password.</summary>
		protected TargetServerLoginForm(bool useLogin, string userName, string password)
		{
			this.useLogin = useLogin;
			this.userName = userName;
			this.password = password;
			InitializeComponent();
			Initialize();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer generated code

		private void InitializeComponent()
		{
			this.checkUseLogin = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.labelUserName = new Dravelin.SharedGui.Forms.InvLabel();
			this.textUserName = new Dravelin.SharedGui.Forms.InvTextBox();
			this.labelPassword = new Dravelin.SharedGui.Forms.InvLabel();
			this.textPassword = new Dravelin.SharedGui.Forms.InvTextBox();
			this.buttonOK = new Dravelin.SharedGui.Forms.InvButton();
			this.buttonCancel = new Dravelin.SharedGui.Forms.InvButton();
			((System.ComponentModel.ISupportInitialize)(this.textUserName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textPassword)).BeginInit();
			this.SuspendLayout();
			// 
			// checkUseLogin
			// 
			this.checkUseLogin.Location = new System.Drawing.Point(12, 12);
			this.checkUseLogin.Name = "checkUseLogin";
			this.checkUseLogin.Size = new System.Drawing.Size(300, 20);
			this.checkUseLogin.TabIndex = 0;
			this.checkUseLogin.Text = "checkUseLogin";
			// 
			// labelUserName
			// 
			this.labelUserName.Location = new System.Drawing.Point(12, 45);
			this.labelUserName.Name = "labelUserName";
			this.labelUserName.Size = new System.Drawing.Size(90, 15);
			this.labelUserName.TabIndex = 1;
			this.labelUserName.Text = "labelUserName";
			// 
			// textUserName
			// 
			this.textUserName.Location = new System.Drawing.Point(108, 42);
			this.textUserName.Name = "textUserName";
			this.textUserName.Size = new System.Drawing.Size(204, 21);
			this.textUserName.TabIndex = 2;
			// 
			// labelPassword
			// 
			this.labelPassword.Location = new System.Drawing.Point(12, 72);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(90, 15);
			this.labelPassword.TabIndex = 3;
			this.labelPassword.Text = "labelPassword";
			// 
			// textPassword
			// 
			this.textPassword.Location = new System.Drawing.Point(108, 69);
			this.textPassword.Name = "textPassword";
			this.textPassword.PasswordChar = '*';
			this.textPassword.Size = new System.Drawing.Size(204, 21);
			this.textPassword.TabIndex = 4;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(131, 106);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(85, 22);
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "buttonOK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(227, 106);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(85, 22);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "buttonCancel";
			// 
			// TargetServerLoginForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(324, 140);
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
			this.Name = "TargetServerLoginForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "TargetServerLoginForm";
			((System.ComponentModel.ISupportInitialize)(this.textUserName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textPassword)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region InvForm members

		protected override void InitChildControls()
		{
			checkUseLogin.Checked = useLogin;
			textUserName.Text = userName;
			textPassword.Text = password;
			// Runs here as well as on each change, so that the text boxes start enabled or
			// disabled to match the starting state of the check box.
			UpdateUI();
		}

		protected override void InitEventHandlers()
		{
			checkUseLogin.CheckedValueChanged += OnUseLoginChanged;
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

		#endregion

		private void OnUseLoginChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		protected virtual void UpdateUI()
		{
			// Disabling keeps the text, so UserName and Password still return what was typed even
			// when UseLogin is false.
			textUserName.Enabled = checkUseLogin.Checked;
			textPassword.Enabled = checkUseLogin.Checked;
		}

		#region Public properties

		public bool UseLogin
		{
			get { return checkUseLogin.Checked; }
		}

		public virtual string UserName
		{
			get { return textUserName.Text; }
		}

		public string Password
		{
			get { return textPassword.Text; }
		}

		#endregion
	}
}
