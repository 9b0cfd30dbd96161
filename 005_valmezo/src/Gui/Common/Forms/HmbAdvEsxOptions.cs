/*
 * A modal dialog that edits the SSH, agent and SDK ports and the agent login and password of one
 * server description object. The caller assigns ServerInformation before the form loads. OnLoad
 * then copies its values into the controls, and OnClosing copies the edited values back only when
 * the dialog ends with OK. Cancel leaves the object untouched. The numeric boxes limit each port
 * to 0–65535.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Infragistics.Win.UltraWinEditors;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Esx;

using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.SharedCore.Xen;
using Dravelin.Valmezo.Client.Gui.Common;

namespace Dravelin.Valmezo.Client.Gui.Common.Forms
{
	/// <summary>
	/// Host Controll Form
	/// </summary>
	public class HmbAdvEsxOptions : InvForm
	{
        /// <summary>
        /// Holds the object being edited, shared by OnLoad, OnClosing and the property. It must be
        /// non-null before the form loads, or OnLoad throws.
        /// </summary>
        ServerInfo si;
        private IContainer components;
        private InvGroupBox groupBoxHostConnectivity;
        private InvNumericBox textBoxFTPort;
        private InvNumericBox textBoxSSHPort;
        private InvLabel labelSSHPort;
        private InvNumericBox textBoxVMWareSDKPort;
        private InvLabel labelFTPort;
        private InvLabel labelVMWareSDKPort;
        private InvGroupBox groupBoxFTAuth;
        private InvTextBox textBoxFTPassword;
        private InvTextBox textBoxFTLogin;
        private InvButton buttonCancel;
        private InvButton buttonOk;
        private InvLabel labelFTLogin;
        private InvLabel labelFTPassword;

        public HmbAdvEsxOptions()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Sets every caption from the translation table for this form type. It always uses the
        /// VMware key for the SDK-port label, so calling it after a Xen object has been assigned
        /// would replace the Xen caption.
        /// </summary>
        public override void Translate()
        {
            labelFTLogin.Text = Translator.GetString(this.GetType(), "labelFTLogin");
            labelFTPassword.Text = Translator.GetString(this.GetType(), "labelFTPassword");
            labelSSHPort.Text = Translator.GetString(this.GetType(), "labelSSHPort");
            labelFTPort.Text = Translator.GetString(this.GetType(), "labelFTPort");
            labelVMWareSDKPort.Text = Translator.GetString(this.GetType(), "labelVMWareSDKPort");

            groupBoxHostConnectivity.Text = Translator.GetString(this.GetType(), "groupBoxHostConnectivity");
            groupBoxFTAuth.Text = Translator.GetString(this.GetType(), "groupBoxFTAuth");

            buttonOk.Text = GuiCommonStrings.GetButtonName("OK");
            buttonCancel.Text = GuiCommonStrings.GetButtonName("Cancel");
        }

        /// <summary>
        /// Overwrites the designer's default port and login values with the edited object's values,
        /// so those defaults never reach the user.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            textBoxSSHPort.Value = si.SSHPort;
            textBoxFTPort.Value = si.Port;
            textBoxVMWareSDKPort.Value = si.VmwareSDKPort;

            textBoxFTLogin.Text = si.AgentLogin;
            textBoxFTPassword.Text = si.AgentPassword;

            // Appends the server name when it is non-empty, otherwise the address. For example,
            // with an empty name and address "hostA" the title becomes the translated title, a
            // space, then "hostA". With both empty, only the title and a trailing space remain.
            this.Text = Translator.GetString(this.GetType(), "title") + " ";
            if (ServerInformation.Name.Length > 0)
                this.Text += ServerInformation.Name;
            else if (ServerInformation.Address.Length > 0)
                this.Text += ServerInformation.Address;

        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // DialogResult comes from the OK or Cancel button, so only OK commits the edits.
            if (DialogResult == DialogResult.OK)
            {
                si.SSHPort = Convert.ToInt32(textBoxSSHPort.Value);
                // Port is stored as a string, unlike the two integer ports, so the numeric value
                // is converted to its text form here.
                si.Port = Convert.ToString(textBoxFTPort.Value);
                si.VmwareSDKPort = Convert.ToInt32(textBoxVMWareSDKPort.Value);

                si.AgentLogin = textBoxFTLogin.Text;
                si.AgentPassword = textBoxFTPassword.Text;
            }

            base.OnClosing(e);
        }
		
        public Dravelin.SharedCore.Esx.ServerInfo ServerInformation
        {
            get { return si; }
            set 
            {
                // A Xen object reuses the SDK-port row and only changes its caption. The value is
                // still read and written through VmwareSDKPort.
                if (value is XenServerInfo)
                {
                    labelVMWareSDKPort.Text = Translator.GetString(this.GetType(), "labelXenSDKPort");
                }
                si = value; 
            }
        }

        /// <summary>
        /// Releases the designer component container before the base form's own disposal.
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

        
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HmbAdvEsxOptions));
            this.groupBoxHostConnectivity = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.textBoxVMWareSDKPort = new Dravelin.SharedGui.Forms.InvNumericBox();
            this.labelVMWareSDKPort = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelFTPort = new Dravelin.SharedGui.Forms.InvLabel();
            this.textBoxFTPort = new Dravelin.SharedGui.Forms.InvNumericBox();
            this.textBoxSSHPort = new Dravelin.SharedGui.Forms.InvNumericBox();
            this.labelSSHPort = new Dravelin.SharedGui.Forms.InvLabel();
            this.groupBoxFTAuth = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.labelFTPassword = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelFTLogin = new Dravelin.SharedGui.Forms.InvLabel();
            this.textBoxFTPassword = new Dravelin.SharedGui.Forms.InvTextBox();
            this.textBoxFTLogin = new Dravelin.SharedGui.Forms.InvTextBox();
            this.buttonCancel = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonOk = new Dravelin.SharedGui.Forms.InvButton();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxHostConnectivity)).BeginInit();
            this.groupBoxHostConnectivity.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxVMWareSDKPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxFTPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxSSHPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxFTAuth)).BeginInit();
            this.groupBoxFTAuth.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxFTPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxFTLogin)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxHostConnectivity
            // 
            this.groupBoxHostConnectivity.Controls.Add(this.textBoxVMWareSDKPort);
            this.groupBoxHostConnectivity.Controls.Add(this.labelVMWareSDKPort);
            this.groupBoxHostConnectivity.Controls.Add(this.labelFTPort);
            this.groupBoxHostConnectivity.Controls.Add(this.textBoxFTPort);
            this.groupBoxHostConnectivity.Controls.Add(this.textBoxSSHPort);
            this.groupBoxHostConnectivity.Controls.Add(this.labelSSHPort);
            this.groupBoxHostConnectivity.Location = new System.Drawing.Point(12, 12);
            this.groupBoxHostConnectivity.Name = "groupBoxHostConnectivity";
            this.groupBoxHostConnectivity.Size = new System.Drawing.Size(400, 97);
            this.groupBoxHostConnectivity.SupportThemes = false;
            this.groupBoxHostConnectivity.TabIndex = 0;
            this.groupBoxHostConnectivity.Text = "groupBoxHostConnectivity";
            // 
            // textBoxVMWareSDKPort
            // 
            this.textBoxVMWareSDKPort.Location = new System.Drawing.Point(213, 71);
            this.textBoxVMWareSDKPort.MaxValue = 65535;
            this.textBoxVMWareSDKPort.MinValue = 0;
            this.textBoxVMWareSDKPort.Name = "textBoxVMWareSDKPort";
            this.textBoxVMWareSDKPort.Size = new System.Drawing.Size(181, 21);
            this.textBoxVMWareSDKPort.TabIndex = 5;
            this.textBoxVMWareSDKPort.Value = 433;
            // 
            // labelVMWareSDKPort
            // 
            this.labelVMWareSDKPort.Location = new System.Drawing.Point(6, 71);
            this.labelVMWareSDKPort.Name = "labelVMWareSDKPort";
            this.labelVMWareSDKPort.Size = new System.Drawing.Size(201, 21);
            this.labelVMWareSDKPort.TabIndex = 4;
            this.labelVMWareSDKPort.Text = "labelVMWareSDKPort";
            // 
            // labelFTPort
            // 
            this.labelFTPort.Location = new System.Drawing.Point(6, 45);
            this.labelFTPort.Name = "labelFTPort";
            this.labelFTPort.Size = new System.Drawing.Size(201, 21);
            this.labelFTPort.TabIndex = 2;
            this.labelFTPort.Text = "labelFTPort";
            // 
            // textBoxFTPort
            // 
            this.textBoxFTPort.Location = new System.Drawing.Point(213, 45);
            this.textBoxFTPort.MaxValue = 65535;
            this.textBoxFTPort.MinValue = 0;
            this.textBoxFTPort.Name = "textBoxFTPort";
            this.textBoxFTPort.Size = new System.Drawing.Size(181, 21);
            this.textBoxFTPort.TabIndex = 3;
            this.textBoxFTPort.Value = 422;
            // 
            // textBoxSSHPort
            // 
            this.textBoxSSHPort.Location = new System.Drawing.Point(213, 19);
            this.textBoxSSHPort.MaxValue = 65535;
            this.textBoxSSHPort.MinValue = 0;
            this.textBoxSSHPort.Name = "textBoxSSHPort";
            this.textBoxSSHPort.Size = new System.Drawing.Size(181, 21);
            this.textBoxSSHPort.TabIndex = 1;
            this.textBoxSSHPort.Value = 22;
            // 
            // labelSSHPort
            // 
            this.labelSSHPort.Location = new System.Drawing.Point(6, 19);
            this.labelSSHPort.Name = "labelSSHPort";
            this.labelSSHPort.Size = new System.Drawing.Size(201, 21);
            this.labelSSHPort.TabIndex = 0;
            this.labelSSHPort.Text = "labelSSHPort";
            // 
            // groupBoxFTAuth
            // 
            this.groupBoxFTAuth.Controls.Add(this.labelFTPassword);
            this.groupBoxFTAuth.Controls.Add(this.labelFTLogin);
            this.groupBoxFTAuth.Controls.Add(this.textBoxFTPassword);
            this.groupBoxFTAuth.Controls.Add(this.textBoxFTLogin);
            this.groupBoxFTAuth.Location = new System.Drawing.Point(12, 115);
            this.groupBoxFTAuth.Name = "groupBoxFTAuth";
            this.groupBoxFTAuth.Size = new System.Drawing.Size(400, 91);
            this.groupBoxFTAuth.SupportThemes = false;
            this.groupBoxFTAuth.TabIndex = 1;
            this.groupBoxFTAuth.Text = "groupBoxFTAuth";
            // 
            // labelFTPassword
            // 
            this.labelFTPassword.Location = new System.Drawing.Point(6, 58);
            this.labelFTPassword.Name = "labelFTPassword";
            this.labelFTPassword.Size = new System.Drawing.Size(201, 20);
            this.labelFTPassword.TabIndex = 2;
            this.labelFTPassword.Text = "labelFTPassword";
            // 
            // labelFTLogin
            // 
            this.labelFTLogin.Location = new System.Drawing.Point(6, 32);
            this.labelFTLogin.Name = "labelFTLogin";
            this.labelFTLogin.Size = new System.Drawing.Size(201, 21);
            this.labelFTLogin.TabIndex = 0;
            this.labelFTLogin.Text = "labelFTLogin";
            // 
            // textBoxFTPassword
            // 
            this.textBoxFTPassword.Location = new System.Drawing.Point(213, 58);
            this.textBoxFTPassword.Name = "textBoxFTPassword";
            this.textBoxFTPassword.PasswordChar = '*';
            this.textBoxFTPassword.Size = new System.Drawing.Size(181, 21);
            this.textBoxFTPassword.TabIndex = 3;
            this.textBoxFTPassword.Text = "vmware";
            // 
            // textBoxFTLogin
            // 
            this.textBoxFTLogin.Location = new System.Drawing.Point(213, 32);
            this.textBoxFTLogin.Name = "textBoxFTLogin";
            this.textBoxFTLogin.Size = new System.Drawing.Size(181, 21);
            this.textBoxFTLogin.TabIndex = 1;
            this.textBoxFTLogin.Text = "sftp";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(330, 212);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(82, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "buttonCancel";
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(249, 212);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "buttonOk";
            // 
            // HmbAdvEsxOptions
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(424, 247);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.groupBoxFTAuth);
            this.Controls.Add(this.groupBoxHostConnectivity);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HmbAdvEsxOptions";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "HmbAdvEsxOptions";
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxHostConnectivity)).EndInit();
            this.groupBoxHostConnectivity.ResumeLayout(false);
            this.groupBoxHostConnectivity.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxVMWareSDKPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxFTPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxSSHPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxFTAuth)).EndInit();
            this.groupBoxFTAuth.ResumeLayout(false);
            this.groupBoxFTAuth.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxFTPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxFTLogin)).EndInit();
            this.ResumeLayout(false);
        }
		#endregion

	}
}
