/*
 * Dialog that collects a Linux host's IP address, a root login and password, and an alternate
 * login and password, with a repeat box for each password. The constructor builds the layout,
 * Translate replaces the placeholder label and button texts, and OnLoad sets the title. When the
 * dialog closes with OK, OnClosing keeps it open unless the IP box contains a dotted four-number
 * pattern.
 */
using System;
using System.Text;
using Dravelin.SharedGui.Forms;

namespace Dravelin.Valmezo.Client.Gui.Common.Forms
{
	public class HmbAddLinuxHost : InvForm
	{
		private System.ComponentModel.IContainer components = null;
		private InvGroupBox groupBoxLogin;
		private InvButton buttonCancel;
		private InvButton buttonOk;
		private InvLabel labelIpAddress;
		private InvTextBox textboxIpAddress;
		private InvLabel labelAltPass;
		private InvTextBox textboxAltPass;
		private InvLabel labelAltLogin;
		private InvTextBox textboxAltLogin;
		private InvLabel labelRootLogin;
		private InvTextBox textboxRootLogin;
		private InvLabel labelRootPass;
		private InvTextBox textBoxRootPass;
		private InvTextBox textBoxRootPassRep;
		private InvLabel labelAltPassRep;
		private InvLabel labelRootPassRep;
		private InvTextBox textboxAltPassRep;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HmbAddLinuxHost));
			this.groupBoxLogin = new InvGroupBox();
			this.textboxAltPassRep = new InvTextBox();
			this.textBoxRootPassRep = new InvTextBox();
			this.labelAltPassRep = new InvLabel();
			this.labelRootPassRep = new InvLabel();
			this.labelRootPass = new InvLabel();
			this.textBoxRootPass = new InvTextBox();
			this.labelIpAddress = new InvLabel();
			this.textboxIpAddress = new InvTextBox();
			this.labelAltPass = new InvLabel();
			this.textboxAltPass = new InvTextBox();
			this.labelAltLogin = new InvLabel();
			this.textboxAltLogin = new InvTextBox();
			this.labelRootLogin = new InvLabel();
			this.textboxRootLogin = new InvTextBox();
			this.buttonCancel = new InvButton();
			this.buttonOk = new InvButton();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxLogin)).BeginInit();
			this.groupBoxLogin.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.textboxAltPassRep)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxRootPassRep)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxRootPass)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textboxIpAddress)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textboxAltPass)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textboxAltLogin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textboxRootLogin)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxLogin
			// 
			this.groupBoxLogin.Controls.Add(this.textboxAltPassRep);
			this.groupBoxLogin.Controls.Add(this.textBoxRootPassRep);
			this.groupBoxLogin.Controls.Add(this.labelAltPassRep);
			this.groupBoxLogin.Controls.Add(this.labelRootPassRep);
			this.groupBoxLogin.Controls.Add(this.labelRootPass);
			this.groupBoxLogin.Controls.Add(this.textBoxRootPass);
			this.groupBoxLogin.Controls.Add(this.labelIpAddress);
			this.groupBoxLogin.Controls.Add(this.textboxIpAddress);
			this.groupBoxLogin.Controls.Add(this.labelAltPass);
			this.groupBoxLogin.Controls.Add(this.textboxAltPass);
			this.groupBoxLogin.Controls.Add(this.labelAltLogin);
			this.groupBoxLogin.Controls.Add(this.textboxAltLogin);
			this.groupBoxLogin.Controls.Add(this.labelRootLogin);
			this.groupBoxLogin.Controls.Add(this.textboxRootLogin);
			this.groupBoxLogin.Location = new System.Drawing.Point(12, 12);
			this.groupBoxLogin.Name = "groupBoxLogin";
			this.groupBoxLogin.Size = new System.Drawing.Size(336, 203);
			this.groupBoxLogin.SupportThemes = false;
			this.groupBoxLogin.TabIndex = 0;
			this.groupBoxLogin.Text = "groupBoxLogin";
			// 
			// textboxAltPassRep
			// 
			this.textboxAltPassRep.Location = new System.Drawing.Point(187, 167);
			this.textboxAltPassRep.Name = "textboxAltPassRep";
			this.textboxAltPassRep.PasswordChar = '*';
			this.textboxAltPassRep.Size = new System.Drawing.Size(143, 21);
			this.textboxAltPassRep.TabIndex = 39;
			// 
			// textBoxRootPassRep
			// 
			this.textBoxRootPassRep.Location = new System.Drawing.Point(187, 95);
			this.textBoxRootPassRep.Name = "textBoxRootPassRep";
			this.textBoxRootPassRep.PasswordChar = '*';
			this.textBoxRootPassRep.Size = new System.Drawing.Size(143, 21);
			this.textBoxRootPassRep.TabIndex = 38;
			// 
			// labelAltPassRep
			// 
			this.labelAltPassRep.Location = new System.Drawing.Point(5, 167);
			this.labelAltPassRep.Name = "labelAltPassRep";
			this.labelAltPassRep.Size = new System.Drawing.Size(176, 21);
			this.labelAltPassRep.TabIndex = 37;
			this.labelAltPassRep.Text = "labelAltPassRep";
			// 
			// labelRootPassRep
			// 
			this.labelRootPassRep.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelRootPassRep.Location = new System.Drawing.Point(6, 95);
			this.labelRootPassRep.Name = "labelRootPassRep";
			this.labelRootPassRep.Size = new System.Drawing.Size(175, 21);
			this.labelRootPassRep.TabIndex = 36;
			this.labelRootPassRep.Text = "labelRootPassRep";
			// 
			// labelRootPass
			// 
			this.labelRootPass.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelRootPass.Location = new System.Drawing.Point(6, 71);
			this.labelRootPass.Name = "labelRootPass";
			this.labelRootPass.Size = new System.Drawing.Size(175, 21);
			this.labelRootPass.TabIndex = 35;
			this.labelRootPass.Text = "labelRootPass";
			// 
			// textBoxRootPass
			// 
			this.textBoxRootPass.Location = new System.Drawing.Point(187, 71);
			this.textBoxRootPass.Name = "textBoxRootPass";
			this.textBoxRootPass.PasswordChar = '*';
			this.textBoxRootPass.Size = new System.Drawing.Size(143, 21);
			this.textBoxRootPass.TabIndex = 3;
			// 
			// labelIpAddress
			// 
			this.labelIpAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelIpAddress.Location = new System.Drawing.Point(6, 23);
			this.labelIpAddress.Name = "labelIpAddress";
			this.labelIpAddress.Size = new System.Drawing.Size(176, 21);
			this.labelIpAddress.TabIndex = 32;
			this.labelIpAddress.Text = "labelIpAddress";
			// 
			// textboxIpAddress
			// 
			this.textboxIpAddress.Location = new System.Drawing.Point(187, 23);
			this.textboxIpAddress.Name = "textboxIpAddress";
			this.textboxIpAddress.Size = new System.Drawing.Size(143, 21);
			this.textboxIpAddress.TabIndex = 1;
			// 
			// labelAltPass
			// 
			this.labelAltPass.Location = new System.Drawing.Point(6, 143);
			this.labelAltPass.Name = "labelAltPass";
			this.labelAltPass.Size = new System.Drawing.Size(175, 21);
			this.labelAltPass.TabIndex = 30;
			this.labelAltPass.Text = "labelAltPass";
			// 
			// textboxAltPass
			// 
			this.textboxAltPass.Location = new System.Drawing.Point(187, 143);
			this.textboxAltPass.Name = "textboxAltPass";
			this.textboxAltPass.PasswordChar = '*';
			this.textboxAltPass.Size = new System.Drawing.Size(143, 21);
			this.textboxAltPass.TabIndex = 5;
			// 
			// labelAltLogin
			// 
			this.labelAltLogin.Location = new System.Drawing.Point(6, 119);
			this.labelAltLogin.Name = "labelAltLogin";
			this.labelAltLogin.Size = new System.Drawing.Size(175, 21);
			this.labelAltLogin.TabIndex = 29;
			this.labelAltLogin.Text = "labelAltLogin";
			// 
			// textboxAltLogin
			// 
			this.textboxAltLogin.Location = new System.Drawing.Point(187, 119);
			this.textboxAltLogin.Name = "textboxAltLogin";
			this.textboxAltLogin.PasswordChar = '*';
			this.textboxAltLogin.Size = new System.Drawing.Size(143, 21);
			this.textboxAltLogin.TabIndex = 4;
			// 
			// labelRootLogin
			// 
			this.labelRootLogin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelRootLogin.Location = new System.Drawing.Point(6, 47);
			this.labelRootLogin.Name = "labelRootLogin";
			this.labelRootLogin.Size = new System.Drawing.Size(175, 21);
			this.labelRootLogin.TabIndex = 28;
			this.labelRootLogin.Text = "labelRootLogin";
			// 
			// textboxRootLogin
			// 
			this.textboxRootLogin.Location = new System.Drawing.Point(187, 47);
			this.textboxRootLogin.Name = "textboxRootLogin";
			this.textboxRootLogin.Size = new System.Drawing.Size(143, 21);
			this.textboxRootLogin.TabIndex = 2;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(266, 221);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(82, 23);
			this.buttonCancel.TabIndex = 7;
			this.buttonCancel.Text = "buttonCancel";
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(185, 221);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(75, 23);
			this.buttonOk.TabIndex = 6;
			this.buttonOk.Text = "buttonOk";
			// 
			// HmbAddLinuxHost
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(360, 255);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.groupBoxLogin);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HmbAddLinuxHost";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "HmbLinuxLogin";
			((System.ComponentModel.ISupportInitialize)(this.groupBoxLogin)).EndInit();
			this.groupBoxLogin.ResumeLayout(false);
			this.groupBoxLogin.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.textboxAltPassRep)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxRootPassRep)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxRootPass)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textboxIpAddress)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textboxAltPass)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textboxAltLogin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textboxRootLogin)).EndInit();
			this.ResumeLayout(false);
		}

		public HmbAddLinuxHost()
		{
			InitializeComponent();
		}

		private bool CheckForIp(string checkString)
		{
			System.Text.RegularExpressions.Regex m_IPRegEx = new System.Text.RegularExpressions.Regex(@"([0-9]+\.){3}[0-9]+"); ;
			return m_IPRegEx.Match(checkString).Success;
		}

		public override void Translate()
		{
			labelRootLogin.Text = SharedCore.Common.Translator.GetString(GetType(), "labelRootLogin");
			labelIpAddress.Text = SharedCore.Common.Translator.GetString(GetType(), "labelIpAddress");
			labelAltLogin.Text = SharedCore.Common.Translator.GetString(GetType(), "labelAltLogin");
			labelAltPass.Text = SharedCore.Common.Translator.GetString(GetType(), "labelAltPass");
			labelRootPass.Text = Dravelin.SharedCore.Common.Translator.GetString(this.GetType(), "labelRootPass");


			groupBoxLogin.Text = SharedCore.Common.Translator.GetString(GetType(), "groupBoxLogin");

			buttonOk.Text = Gui.Utils.GuiCommonStrings.GetButtonName("OK");
			buttonCancel.Text = Gui.Utils.GuiCommonStrings.GetButtonName("Cancel");

		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Text = SharedCore.Common.Translator.GetString(GetType(), "title") + " ";
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Only an OK close is checked. Setting e.Cancel keeps the form open so the address can
			// be corrected; Cancel closes without any check.
			if (DialogResult == System.Windows.Forms.DialogResult.OK)
			{
				if (!CheckForIp(textboxIpAddress.Text))
					e.Cancel = true;
			}

			base.OnClosing(e);
		}
	}

}
