/*
 * Dialog for the TCP/IP settings of one adapter. SetData fills the boxes from a TcpIpOptions,
 * treating null as new default options, and GetData writes them back trimmed. DisableEdit turns
 * the dialog into a read-only view. While DHCP is checked the address fields are disabled. When it
 * is not, an OK close checks each address in turn and keeps the dialog open at the first one that
 * is wrong.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Gui.Utils;

namespace Dravelin.Valmezo.Client.Gui.Misc.Forms
{
	/// <summary>
	/// Edits the TCP/IP settings of a network adapter of the virtual machine: DHCP, or a fixed address,
	/// subnet mask, gateway and DNS servers.
	/// </summary>
	internal class IpSettingsForm : InvForm
	{
		#region Member Variables

		private IContainer		components = null;
		private InvCheckBox		checkUseDhcp;
		private InvLabel		labelIpAddress;
		private InvLabel		labelSubnetMask;
		private InvLabel		labelDefaultGateway;
		private InvLabel		labelPreferredDns;
		private InvLabel		labelAlternateDns;
		private InvTextBox		textIpAddress;
		private InvTextBox		textSubnetMask;
		private InvTextBox		textDefaultGateway;
		private InvTextBox		textPreferredDns;
		private InvTextBox		textAlternateDns;
		private InvButton		buttonOK;
		private InvButton		buttonCancel;

		#endregion

		#region Construction, Destruction

		public IpSettingsForm()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		#endregion

		#region Methods

		protected override void InitEventHandlers()
		{
			// Every change of the DHCP box runs UpdateUI again.
			checkUseDhcp.CheckedChanged += OnCheckUseDhcpChanged;
		}

		public override void Translate()
		{
			Text = Translator.GetString(GetType(), "Title");
			checkUseDhcp.Text = Translator.GetString(GetType(), "checkUseDhcp");
			labelIpAddress.Text = Translator.GetString(GetType(), "labelIpAddress");
			labelSubnetMask.Text = Translator.GetString(GetType(), "labelSubnetMask");
			labelDefaultGateway.Text = Translator.GetString(GetType(), "labelDefaultGateway");
			labelPreferredDns.Text = Translator.GetString(GetType(), "labelPreferredDns");
			labelAlternateDns.Text = Translator.GetString(GetType(), "labelAlternateDns");
			buttonOK.Text = GuiCommonStrings.GetButtonName("OK");
			buttonCancel.Text = GuiCommonStrings.GetButtonName("Cancel");
		}

		/// <summary>
		/// Shows the settings.
		/// </summary>
		public void SetData(TcpIpOptions options)
		{
			if (options == null) options = new TcpIpOptions();
			checkUseDhcp.Checked = options.UseDhcp;
			textIpAddress.Text = options.IpAddress ?? string.Empty;
			textSubnetMask.Text = options.SubnetMAsk ?? string.Empty;
			textDefaultGateway.Text = options.DefaultGateway ?? string.Empty;
			textPreferredDns.Text = options.PreferredDns ?? string.Empty;
			textAlternateDns.Text = options.AlternateDns ?? string.Empty;
			// Setting Checked raises CheckedChanged only when the value changes, so this call
			// makes the enabled state match the box even when it stayed the same.
			UpdateUI();
		}

		/// <summary>
		/// Writes the settings shown into <paramref name="options"/>.
		/// </summary>
		public void GetData(TcpIpOptions options)
		{
			// The fixed-address boxes are written even when DHCP is checked, each trimmed of
			// surrounding spaces.
			options.UseDhcp = checkUseDhcp.Checked;
			options.IpAddress = textIpAddress.Text.Trim();
			options.SubnetMAsk = textSubnetMask.Text.Trim();
			options.DefaultGateway = textDefaultGateway.Text.Trim();
			options.PreferredDns = textPreferredDns.Text.Trim();
			options.AlternateDns = textAlternateDns.Text.Trim();
		}

		/// <summary>
		/// Shows the settings read-only (the settings taken from the source computer).
		/// </summary>
		public void DisableEdit()
		{
			checkUseDhcp.Enabled = false;
			textIpAddress.ReadOnly = textSubnetMask.ReadOnly = textDefaultGateway.ReadOnly = true;
			textPreferredDns.ReadOnly = textAlternateDns.ReadOnly = true;
			// With OK hidden, the dialog can only close with the Cancel result, so the checks in
			// OnClosing never run in this view.
			buttonOK.Visible = false;
			buttonCancel.Text = GuiCommonStrings.GetButtonName("Close");
		}

		private void UpdateUI()
		{
			// DHCP checked disables every label and box of the fixed address; unchecked enables
			// them all.
			bool fixedAddress = !checkUseDhcp.Checked;
			labelIpAddress.Enabled = labelSubnetMask.Enabled = labelDefaultGateway.Enabled = fixedAddress;
			labelPreferredDns.Enabled = labelAlternateDns.Enabled = fixedAddress;
			textIpAddress.Enabled = textSubnetMask.Enabled = textDefaultGateway.Enabled = fixedAddress;
			textPreferredDns.Enabled = textAlternateDns.Enabled = fixedAddress;
		}

		/// <summary>
		/// Tells whether the text of <paramref name="box"/> is an IPv4 address; an empty text is one when
		/// <paramref name="optional"/>.
		/// </summary>
		private bool CheckAddress(InvTextBox box, bool optional)
		{
			string text = box.Text.Trim();
			IPAddress address;
			if ((optional && text.Length == 0) ||
				(text.Split('.').Length == 4 && IPAddress.TryParse(text, out address) && address.AddressFamily == AddressFamily.InterNetwork))
			{
				return true;
			}
			// The warning names the rejected text, and focus moves to its box.
			InvMessageBox.ShowWarning(this, string.Format(Translator.GetString(GetType(), "InvalidAddress"), text));
			box.Focus();
			return false;
		}

		#endregion

		#region Event Handlers

		private void OnCheckUseDhcpChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			if (DialogResult == DialogResult.OK && !checkUseDhcp.Checked)
			{
				// && stops at the first failure, so at most one warning is shown per attempt. The
				// address and mask are required, while the gateway and both DNS servers may be
				// empty. With DHCP checked, nothing is checked.
				e.Cancel = !(CheckAddress(textIpAddress, false) && CheckAddress(textSubnetMask, false) &&
					CheckAddress(textDefaultGateway, true) && CheckAddress(textPreferredDns, true) &&
					CheckAddress(textAlternateDns, true));
			}
			base.OnClosing(e);
		}

		#endregion

		#region Designer generated code

		private void InitializeComponent()
		{
			this.checkUseDhcp = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.labelIpAddress = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelSubnetMask = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelDefaultGateway = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelPreferredDns = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelAlternateDns = new Dravelin.SharedGui.Forms.InvLabel();
			this.textIpAddress = new Dravelin.SharedGui.Forms.InvTextBox();
			this.textSubnetMask = new Dravelin.SharedGui.Forms.InvTextBox();
			this.textDefaultGateway = new Dravelin.SharedGui.Forms.InvTextBox();
			this.textPreferredDns = new Dravelin.SharedGui.Forms.InvTextBox();
			this.textAlternateDns = new Dravelin.SharedGui.Forms.InvTextBox();
			this.buttonOK = new Dravelin.SharedGui.Forms.InvButton();
			this.buttonCancel = new Dravelin.SharedGui.Forms.InvButton();
			this.SuspendLayout();
			// 
			// checkUseDhcp
			// 
			this.checkUseDhcp.Location = new System.Drawing.Point(12, 12);
			this.checkUseDhcp.Name = "checkUseDhcp";
			this.checkUseDhcp.Size = new System.Drawing.Size(290, 20);
			this.checkUseDhcp.TabIndex = 0;
			this.checkUseDhcp.Text = "checkUseDhcp";
			// 
			// labels and boxes of the addresses
			// 
			InvLabel[] labels = { labelIpAddress, labelSubnetMask, labelDefaultGateway, labelPreferredDns, labelAlternateDns };
			InvTextBox[] boxes = { textIpAddress, textSubnetMask, textDefaultGateway, textPreferredDns, textAlternateDns };
			string[] names = { "IpAddress", "SubnetMask", "DefaultGateway", "PreferredDns", "AlternateDns" };
			for (int i = 0; i < labels.Length; i++)
			{
				labels[i].Location = new System.Drawing.Point(12, 43 + i * 27);
				labels[i].Name = "label" + names[i];
				labels[i].Size = new System.Drawing.Size(150, 14);
				labels[i].TabIndex = 1 + i * 2;
				labels[i].Text = "label" + names[i];
				boxes[i].Location = new System.Drawing.Point(168, 40 + i * 27);
				boxes[i].Name = "text" + names[i];
				boxes[i].Size = new System.Drawing.Size(134, 21);
				boxes[i].TabIndex = 2 + i * 2;
				this.Controls.Add(labels[i]);
				this.Controls.Add(boxes[i]);
			}
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(146, 180);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 22);
			this.buttonOK.TabIndex = 11;
			this.buttonOK.Text = "buttonOK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(227, 180);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 22);
			this.buttonCancel.TabIndex = 12;
			this.buttonCancel.Text = "buttonCancel";
			// 
			// IpSettingsForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(314, 214);
			this.Controls.Add(this.checkUseDhcp);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "IpSettingsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "IpSettingsForm";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
