/*
 * Shows and edits a migration task's target virtual machine settings in a dialog: RAM, CPU count,
 * CD and floppy devices, notes, and up to four network adapters. SetData picks a CPU cap from the
 * VM type and fills the controls, asking the ESX host for its API version and logical CPUs when
 * the type is VirtualDisk. It also copies each adapter's TCP/IP options into working copies.
 * GetData writes the controls and those copies back into a VmOptions. Per-adapter controls sit in
 * parallel lists indexed by adapter number, so each handler finds its adapter by matching the
 * sender in one list and uses that index in the others. OnClosing keeps the dialog open while the
 * CPU text is not a whole number from 1 to the cap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win;
using Dravelin.Valmezo.Client.Common.Objects.ESX;
using Dravelin.Valmezo.Client.Gui.Main.Migration;
using Dravelin.Valmezo.Client.Gui.Misc.Forms;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Utils;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Background.Tasks;
using Dravelin.SharedGui.Forms;
using Microsoft.Win32;

using Infragistics.Win.UltraWinEditors;

using Infragistics.Win.UltraWinMaskedEdit;

using System.Management;

namespace Dravelin.Valmezo.Client.Gui.Main.Preferences
{
	/// <summary>
	/// Summary description for VirtualMachinePropertiesForm.
	/// </summary>
	internal class VirtualMachinePropertiesForm : InvForm
	{
		#region Implementation

		/// <summary>
		/// Set by SetData from the task and read later by onButtonIPClicked for the source server's
		/// options, so SetData has to run before an IP button is clicked.
		/// </summary>
		private VmOptions			vmOptions;
		/// <summary>
		/// When false, the adapter tabs are hidden in InitChildControls and no adapter handlers are
		/// wired in InitEventHandlers.
		/// </summary>
		private bool				useNic;

		/// <summary>
		/// CPU cap for VirtualDisk targets whose ESX API version string has no "4"; the host's
		/// logical CPU count can lower it further.
		/// </summary>
		private static readonly int	maxEsxCpuAllowed  = 4;
		/// <summary>
		/// CPU cap for VirtualDisk targets whose ESX API version string contains "4".
		/// </summary>
		private static readonly int maxEsx4CpuAllowed = 8;

		/// <summary>
		/// Length of every per-adapter list below and of tcpIpOptionsList; the loops in GetData,
		/// ResetNicsControls and SetNetworkSelectors index all of them up to this count.
		/// </summary>
		private readonly int		NicCount = VmOptions.MaxNicCount;
	
		private List<InvButton>		ipButtons;
		private List<InvCheckBox>	createNetCheckBoxes;
		private List<InvCheckBox>	takeSourceIpCheckboxes;
		private List<InvCheckBox>	connectNicCheckboxes;
		private List<InvComboBox>	vSwitchesComboBoxes;
		private List<InvLabel>		networkLables;

		/// <summary>
		/// Working copies of each adapter's TCP/IP options. The IP dialog edits these, and GetData
		/// hands them to VmOptions, so the task's objects stay untouched until then.
		/// </summary>
		private List<TcpIpOptions>	tcpIpOptionsList = new List<TcpIpOptions>();

		public VirtualMachinePropertiesForm(bool useNic): base()
		{
			// Stored before the designer layout is built; InitEventHandlers and InitChildControls
			// read it.
			this.useNic = useNic;
			InitializeComponent();
		}

		protected override void InitEventHandlers()
		{
			// All four buttons share one handler and so do each set of checkboxes; the handler
			// finds the adapter by the sender's position in the matching list.
			if (useNic)
			{
				this.buttonIP.Click  += onButtonIPClicked;
				this.buttonIP2.Click += onButtonIPClicked;
				this.buttonIP3.Click += onButtonIPClicked;
				this.buttonIP4.Click += onButtonIPClicked;

				this.checkCreateNet.CheckedChanged  += onCheckCreateNetChanged;
				this.checkCreateNet2.CheckedChanged += onCheckCreateNetChanged;
				this.checkCreateNet3.CheckedChanged += onCheckCreateNetChanged;
				this.checkCreateNet4.CheckedChanged += onCheckCreateNetChanged;

				this.checkTakeIPFromSource1.CheckedChanged += OnCheckTakeIPfromSourceChanged;
				this.checkTakeIPFromSource2.CheckedChanged += OnCheckTakeIPfromSourceChanged;
				this.checkTakeIPFromSource3.CheckedChanged += OnCheckTakeIPfromSourceChanged;
				this.checkTakeIPFromSource4.CheckedChanged += OnCheckTakeIPfromSourceChanged;
			}
		}

		public override void ApplyStyle()
		{
			base.ApplyStyle();

			// Gives the adapter checkboxes, the network labels and the general group the same text
			// colour as migration task text.
			checkCreateNet.ForeColor   = GuiResources.HmbColor.MigrationTaskText;
            checkCreateNet2.ForeColor  = GuiResources.HmbColor.MigrationTaskText;
            checkCreateNet3.ForeColor  = GuiResources.HmbColor.MigrationTaskText;
            checkCreateNet4.ForeColor  = GuiResources.HmbColor.MigrationTaskText;

            checkConnectNic.ForeColor  = GuiResources.HmbColor.MigrationTaskText;
            checkConnectNet2.ForeColor = GuiResources.HmbColor.MigrationTaskText;
            checkConnectNet3.ForeColor = GuiResources.HmbColor.MigrationTaskText;
            checkConnectNet4.ForeColor = GuiResources.HmbColor.MigrationTaskText;

            checkTakeIPFromSource1.ForeColor = GuiResources.HmbColor.MigrationTaskText;
            checkTakeIPFromSource2.ForeColor = GuiResources.HmbColor.MigrationTaskText;
            checkTakeIPFromSource3.ForeColor = GuiResources.HmbColor.MigrationTaskText;
            checkTakeIPFromSource4.ForeColor = GuiResources.HmbColor.MigrationTaskText;

            labelNetwork.ForeColor  = GuiResources.HmbColor.MigrationTaskText;
            labelNetwork2.ForeColor = GuiResources.HmbColor.MigrationTaskText;
            labelNetwork3.ForeColor = GuiResources.HmbColor.MigrationTaskText;
            labelNetwork4.ForeColor = GuiResources.HmbColor.MigrationTaskText;

            groupBox1.ForeColor			= GuiResources.HmbColor.MigrationTaskText;
		}


		protected override void InitChildControls()
		{
			// The controls are added in adapter order 1 to 4, and that order ties each list index
			// to one adapter. A new adapter control has to go in at the same position in every
			// list.
			ipButtons = new List<InvButton>(NicCount);
			ipButtons.Add(buttonIP);
			ipButtons.Add(buttonIP2);
			ipButtons.Add(buttonIP3);
			ipButtons.Add(buttonIP4);

			createNetCheckBoxes = new List<InvCheckBox>(NicCount);
			createNetCheckBoxes.Add(checkCreateNet);
			createNetCheckBoxes.Add(checkCreateNet2);
			createNetCheckBoxes.Add(checkCreateNet3);
			createNetCheckBoxes.Add(checkCreateNet4);

			takeSourceIpCheckboxes = new List<InvCheckBox>(NicCount);
			takeSourceIpCheckboxes.Add(checkTakeIPFromSource1);
			takeSourceIpCheckboxes.Add(checkTakeIPFromSource2);
			takeSourceIpCheckboxes.Add(checkTakeIPFromSource3);
			takeSourceIpCheckboxes.Add(checkTakeIPFromSource4);

			connectNicCheckboxes = new List<InvCheckBox>(NicCount);
            connectNicCheckboxes.Add(checkConnectNic);
            connectNicCheckboxes.Add(checkConnectNet2);
            connectNicCheckboxes.Add(checkConnectNet3);
            connectNicCheckboxes.Add(checkConnectNet4);

			vSwitchesComboBoxes = new List<InvComboBox>(NicCount);
            vSwitchesComboBoxes.Add(comboVSwitch);
            vSwitchesComboBoxes.Add(comboVSwitch2);
            vSwitchesComboBoxes.Add(comboVSwitch3);
            vSwitchesComboBoxes.Add(comboVSwitch4);

			networkLables = new List<InvLabel>(NicCount);
			networkLables.Add(labelNetwork);
			networkLables.Add(labelNetwork2);
			networkLables.Add(labelNetwork3);
			networkLables.Add(labelNetwork4);

			// Without adapter support, the tab area is hidden and the form is made shorter by the
			// tab control's height, so no gap is left.
			if(useNic == false)
			{
				this.invTabControl1.Visible = false;
				this.Height -= this.invTabControl1.Height;
			}
		}

		public override void Translate()
		{
			// The four adapter tabs reuse the same keys. The notes label takes its text from the
			// MigrationPropertiesControl entry.
			Text = Translator.GetString(this.GetType(), "Title");
			labelRam.Text        = Translator.GetString(this.GetType(), "RamCount");
			labelCpuCount.Text   = Translator.GetString(this.GetType(), "CpuCount");
			labelNotes.Text		 = Translator.GetString(typeof(MigrationPropertiesControl), "labelNotes");

			checkCreateNet.Text        = Translator.GetString(this.GetType(), "CreateNet");
            checkCreateNet2.Text	   = Translator.GetString(this.GetType(), "CreateNet");
            checkCreateNet3.Text	   = Translator.GetString(this.GetType(), "CreateNet");
            checkCreateNet4.Text	   = Translator.GetString(this.GetType(), "CreateNet");

            checkTakeIPFromSource1.Text = Translator.GetString(this.GetType(), "TakeIPfromSourceServer");
            checkTakeIPFromSource2.Text = Translator.GetString(this.GetType(), "TakeIPfromSourceServer");
            checkTakeIPFromSource3.Text = Translator.GetString(this.GetType(), "TakeIPfromSourceServer");
            checkTakeIPFromSource4.Text = Translator.GetString(this.GetType(), "TakeIPfromSourceServer");

            checkCreateFloppy.Text     = Translator.GetString(this.GetType(), "CreateFloppy");
            checkCreateCD.Text         = Translator.GetString(this.GetType(), "CreateCD");

            checkConnectNic.Text       = Translator.GetString(this.GetType(), "ConnectNet"); 
            checkConnectNet2.Text      = Translator.GetString(this.GetType(), "ConnectNet"); 
            checkConnectNet3.Text      = Translator.GetString(this.GetType(), "ConnectNet"); 
            checkConnectNet4.Text      = Translator.GetString(this.GetType(), "ConnectNet"); 
			groupBox1.Text             = Translator.GetString(this.GetType(), "General");

            labelNetwork.Text = Translator.GetString(this.GetType(), "Network");
            labelNetwork2.Text = Translator.GetString(this.GetType(), "Network");
            labelNetwork3.Text = Translator.GetString(this.GetType(), "Network");
            labelNetwork4.Text = Translator.GetString(this.GetType(), "Network");

			buttonOK.Text		= GuiCommonStrings.GetButtonName("OK");
			buttonCancel.Text	= GuiCommonStrings.GetButtonName("Cancel");
			this.buttonIP.Text   = GuiCommonStrings.GetButtonName("ChangeIp");
            this.buttonIP2.Text  = GuiCommonStrings.GetButtonName("ChangeIp");
            this.buttonIP3.Text  = GuiCommonStrings.GetButtonName("ChangeIp");
            this.buttonIP4.Text  = GuiCommonStrings.GetButtonName("ChangeIp");
		}

		/// <summary>
		/// Получаем данные
		/// </summary>
		/// <param name="vmOptions"></param>
		public void GetData(ref VmOptions vmOptions)
		{
			// Any exception is logged and swallowed, so fields set before the failure keep their
			// new values. If comboCpuCount.Text is not a number, the CPU count and every later
			// field keep their old values.
			try
			{
				// RAM is clamped to 32..1048576 and then rounded to the nearest multiple of 4,
				// with halves going up. For example, 33 becomes 35/4*4 = 32, 34 becomes 36/4*4 =
				// 36, and 10 becomes 32 after clamping.
				vmOptions.RamCount	 = Convert.ToInt32(textRamCount.Value);
				if (vmOptions.RamCount < 32) vmOptions.RamCount = 32;
				if (vmOptions.RamCount > 1048576) vmOptions.RamCount = 1048576;
				vmOptions.RamCount = (vmOptions.RamCount + 2)/4*4;

				vmOptions.CpuCount = Int32.Parse(comboCpuCount.Text);
				vmOptions.CreateCD = checkCreateCD.Checked;
				vmOptions.CreateFloppy = checkCreateFloppy.Checked;
				vmOptions.Notes = textNotes.Text;

				// Needs SetData to have filled tcpIpOptionsList, and vmOptions.Nics must hold at
				// least NicCount entries, or the indexing throws and is logged.
				for (int index = 0; index < this.NicCount; ++index)
				{
					vmOptions.Nics[index].CreateNet = createNetCheckBoxes[index].Checked;
					vmOptions.Nics[index].ConnectNet = connectNicCheckboxes[index].Checked;
					// The combo value is cast straight to string. A combo with no selected item
					// gives null here.
					vmOptions.Nics[index].NetworkName = (string)vSwitchesComboBoxes[index].Value;
					vmOptions.Nics[index].TcpIpOptions = tcpIpOptionsList[index];
					vmOptions.Nics[index].UseSourceIP = takeSourceIpCheckboxes[index].Checked;
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}
		}

		/// <summary>
		/// maxCpusCount is the CPU cap set in SetData and starts at 1. oldCpuCount is the task's
		/// count when the combo was filled, and it is put back on Cancel.
		/// </summary>
		private int maxCpusCount = 1;
		private int oldCpuCount = 1;
		private void PopulateComboCpuCount(MigrationTask task)
		{
			// Adds the powers of two up to the cap. If the task's count lies strictly between i
			// and 2i, it is added right after i, so a count that is not a power of two still shows
			// and stays selected. With cap 8 and count 3 the items are 1, 2, 3, 4, 8. With cap 8
			// and count 12 the list is 1, 2, 4, 8, 12, because 12 lies between 8 and 16. Items are
			// appended without clearing first.
			for (int i = 1; i <= maxCpusCount; i *= 2)
			{
				ValueListItem item = new ValueListItem();
				item.DataValue = i;
				item.DisplayText = i.ToString();
				comboCpuCount.Items.Add(item);
				if (task.VmOptions.CpuCount == i)
				{
					comboCpuCount.Value = i;
				}
				else
				{
					if ((task.VmOptions.CpuCount > i) && (task.VmOptions.CpuCount < 2*i))
					{
						item = new ValueListItem();
						item.DataValue = task.VmOptions.CpuCount;
						item.DisplayText = task.VmOptions.CpuCount.ToString();
						comboCpuCount.Items.Add(item);
						comboCpuCount.Value = task.VmOptions.CpuCount;
					}
				}
			}
			
			oldCpuCount = task.VmOptions.CpuCount;

			// The CPU count can be changed only for VirtualDisk, Vmdk and HyperV targets. For
			// every other type the combo just shows the current value.
			if(task.X2VMigrationOptions.VmType == VmType.VirtualDisk || task.X2VMigrationOptions.VmType == VmType.Vmdk || task.X2VMigrationOptions.VmType == VmType.HyperV)
			{
				comboCpuCount.Enabled =  true;
			}
			else
			{
				comboCpuCount.Enabled = false;   
			}
			comboCpuCount.DropDownStyle = DropDownStyle.Default;

		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// On Cancel the original count is put back before the check below, so Cancel is judged
			// against the task's own value and not the user's edit.
			if (DialogResult == DialogResult.Cancel)
			{
				comboCpuCount.Value = oldCpuCount;
			}
			try
			{
				// With cap 4 and text "8", the CpuCountLimit message is formatted with 4 and the
				// close is cancelled. Text that does not parse, such as "", throws, and the catch
				// shows CpuCountFail instead.
				if (Int32.Parse(comboCpuCount.Text) > maxCpusCount ||
							Int32.Parse(comboCpuCount.Text) <= 0)
				{
					InvMessageBox.ShowError(this, String.Format(Translator.GetString(GetType(), "CpuCountLimit"), maxCpusCount));
					e.Cancel = true;
				}
				
			}
			catch (Exception)
			{
                InvMessageBox.ShowError(this, Translator.GetString(GetType(), "CpuCountFail"));
				e.Cancel = true;
			}
			finally
			{
				// Runs in finally, so base handling and Closing subscribers always see e,
				// including e.Cancel when it was set above.
				base.OnClosing(e);
			}
		}

		/// <summary>
		/// Устанавливаем данные
		/// </summary>
		/// <param name="task"></param>
		public void SetData(MigrationTask task)
		{
			MigrationTask.TargetTypeCodes targetType = task.TargetType;
			ServerInfo serverInfo = task.EsxServer;

			vmOptions = task.VmOptions;
			// Sets the CPU cap before PopulateComboCpuCount uses it. A VmType not listed here
			// keeps the cap from before, which is 1 on a new form.
			switch (task.X2VMigrationOptions.VmType)
			{
				case VmType.Acronis_Backup_And_Recovery:
				case VmType.Acronis_Snapshots:
				case VmType.Vpc:
				case VmType.VServer:
					maxCpusCount = 1;
					break;
				case VmType.VirtualDisk:
					
					// Makes two calls to the ESX API on the task's server, one for the version
					// string and one for the logical CPU count.
					string esxApiVersion = (new EsxApi()).GetEsxApiVersion(serverInfo);
					
					if (esxApiVersion.Contains("4") || esxApiVersion.Contains("4."))
					{
						// The cap is the smaller of the fixed limit and the host's logical CPUs.
						// With 16 logical CPUs, version "4.1" gives 8 and version "3.5" gives 4.
						// With 6 logical CPUs and version "4.1" the cap is 6, so
						// PopulateComboCpuCount offers 1, 2 and 4.
						maxCpusCount = Math.Min(maxEsx4CpuAllowed, (new EsxApi()).GetEsxLogicalCpus(serverInfo));
					}
					else
					{
						maxCpusCount = Math.Min(maxEsxCpuAllowed, (new EsxApi()).GetEsxLogicalCpus(serverInfo));
					}

					break;
				case VmType.Vmdk:
					maxCpusCount = 2;
					break;
				case VmType.HyperV:
					maxCpusCount = 8;
					break;

			}


			// One fresh options object per adapter slot. Slots beyond vmOptions.Nics.Count keep
			// these defaults, and GetData writes them back to those adapters.
			tcpIpOptionsList.Clear();

			for (int index = 0; index < NicCount; ++index)
			{
				tcpIpOptionsList.Add(new TcpIpOptions());
			}
			ArrayList vSwitches = new ArrayList();

			// General settings
			textRamCount.Value = vmOptions.RamCount;
			PopulateComboCpuCount(task);
            textNotes.Text = vmOptions.Notes;
			checkCreateCD.Checked = vmOptions.CreateCD;
			
			// XEN targets get no floppy. The box is unchecked and locked, so GetData stores false.
			if (targetType == MigrationTask.TargetTypeCodes.XENServer)
			{
				checkCreateFloppy.Enabled = false;
				checkCreateFloppy.Checked = false;
			}
			else
			{
				checkCreateFloppy.Checked = vmOptions.CreateFloppy;
			}

			// Network settings
			ResetNicsControls();
			// Network lists are fetched only for ESX and XEN targets. For other targets vSwitches
			// stays empty, and the adapter combos stay cleared and hidden by ResetNicsControls.
			if (targetType == MigrationTask.TargetTypeCodes.ESXServer || targetType == MigrationTask.TargetTypeCodes.XENServer)
			{
				SetNetworkSelectors(targetType, serverInfo, ref vSwitches);
			}

			SetNics(vmOptions, vSwitches);
			onCheckCreateNetChanged(this, null);
		}

		private void ResetNicsControls()
		{
			// Changing Checked raises the CheckedChanged handlers wired when useNic is true, and
			// those enable or disable each adapter's other controls.
			for (int index = 0; index < this.NicCount; ++index)
			{
				this.vSwitchesComboBoxes[index].Items.Clear();
				this.vSwitchesComboBoxes[index].Visible = false;
				this.networkLables[index].Visible = false;
				this.connectNicCheckboxes[index].Checked = false;
				this.createNetCheckBoxes[index].Checked = false;
			}
		}

		private void SetNics(VmOptions vmOptions, ArrayList vSwitches)
		{
			// Handles up to NicCount adapters, because the control lists hold only that many. A
			// null Nics list leaves every adapter control in its reset state.
			for (int index = 0; vmOptions.Nics != null && index < vmOptions.Nics.Count; ++index)
			{
				// Keeps a clone, so edits in the IP dialog reach the task only through GetData.
				this.tcpIpOptionsList[index] = vmOptions.Nics[index].TcpIpOptions.Clone();
				this.createNetCheckBoxes[index].Checked = vmOptions.Nics[index].CreateNet;
				this.connectNicCheckboxes[index].Checked = vmOptions.Nics[index].ConnectNet;
				this.takeSourceIpCheckboxes[index].Checked = vmOptions.Nics[index].UseSourceIP;

				// An adapter that takes its IP from the source server gets a disabled IP button,
				// matching OnCheckTakeIPfromSourceChanged.
				this.ipButtons[index].Enabled = !vmOptions.Nics[index].UseSourceIP;

				// A saved network name missing from the host's list falls back to the first entry.
				if (vSwitches != null && vSwitches.Contains(vmOptions.Nics[index].NetworkName))
				{
					this.vSwitchesComboBoxes[index].Value = vmOptions.Nics[index].NetworkName;
				}
				else
				{
					this.vSwitchesComboBoxes[index].SelectedIndex = 0;
				}
			}
		}

		/// <summary>
		/// The list is passed back through ref so that SetNics can check saved network names
		/// against it.
		/// </summary>
		private void SetNetworkSelectors(MigrationTask.TargetTypeCodes targetType, ServerInfo si, ref ArrayList vSwitches)
		{
			if (targetType == MigrationTask.TargetTypeCodes.ESXServer)
			{
				EsxNetTask esxNetTask = new EsxNetTask(si);
				vSwitches = esxNetTask.Nets;
			}
			else
			{
				XenNetTask xenNetTask = new XenNetTask(si);
				vSwitches = xenNetTask.Nets;
			}

			// Every adapter combo gets the same network names, in the order returned, with the
			// first one selected.
			for (int index = 0; index < NicCount; ++index)
			{
				if (vSwitches != null)
				{
					foreach (string vs in vSwitches)
					{
						this.vSwitchesComboBoxes[index].Items.Add(vs);
					}
				}
				this.vSwitchesComboBoxes[index].SelectedIndex = 0;
				this.vSwitchesComboBoxes[index].Visible = true;
				this.networkLables[index].Visible = true;
			}

            // Adapters 2 to 4 are enabled only once a network list exists. Adapter 1's group is
            // never switched here.
            this.groupBoxNic2.Enabled = true;
            this.groupBoxNic3.Enabled = true;
            this.groupBoxNic4.Enabled = true;
		}

		private void onButtonIPClicked(object sender, System.EventArgs e)
		{
			// Finds which adapter's button was clicked. A sender outside ipButtons leaves the
			// index at -1, and the method returns without action.
			int index = -1;
            for (int i = 0; i < NicCount; ++i)
            {
                if (sender.Equals(ipButtons[i]))
                {
                    index = i;
                    break;
                }
            }

			if (index == -1)
			{
				return;
			}

			IpSettingsForm ipForm = new IpSettingsForm();
			ipForm.Initialize();

			// With "take IP from source" checked, the source server's options are shown read-only,
			// or empty defaults when vmOptions has no entry for this adapter. The dialog result is
			// ignored.
			if (takeSourceIpCheckboxes[index].Checked)
			{
				if (vmOptions.Nics != null && vmOptions.Nics.Count > index)
				{
					ipForm.SetData(vmOptions.Nics[index].SourceServerTcpIpOptions);
				}
				else
				{
					ipForm.SetData(new TcpIpOptions());
				}
				ipForm.DisableEdit();
				ipForm.ShowDialog(this);
				return;
			}

			// The working copy is edited in place only when the dialog returns OK, so Cancel
			// leaves the previous settings.
			ipForm.SetData(tcpIpOptionsList[index]);
            if (ipForm.ShowDialog(this) == DialogResult.OK)
            {
                ipForm.GetData(tcpIpOptionsList[index]);
            }
		}

		/// <summary>
		/// Unchecking "create network" greys out the rest of that adapter's controls. Enabling sets
		/// the IP button enabled whatever the take-source box says; onButtonIPClicked reads that
		/// box itself and opens the dialog read-only.
		/// </summary>
		private void SetNicControlsActive(int index, bool active)
		{
			this.connectNicCheckboxes[index].Enabled = active;
			this.ipButtons[index].Enabled = active;
			this.vSwitchesComboBoxes[index].Enabled = active;
			this.networkLables[index].Enabled = active;
			this.takeSourceIpCheckboxes[index].Enabled = active;

		}

		private void OnCheckTakeIPfromSourceChanged(object sender, System.EventArgs e)
		{
			for (int i = 0; i < NicCount; ++i)
			{
				// Matches the sender by reference against each adapter's checkbox and updates only
				// that adapter's IP button.
				if (object.Equals(sender, takeSourceIpCheckboxes[i]))
				{
					ipButtons[i].Enabled = !takeSourceIpCheckboxes[i].Checked;
				}
			}
		}

		private void onCheckCreateNetChanged(object sender, System.EventArgs e)
		{
            for (int i = 0; i < NicCount; ++i)
            {
                // A sender that is none of the create-network checkboxes, such as the form itself,
                // matches no index and changes nothing.
                if (object.Equals(sender, createNetCheckBoxes[i]))
                {
                    SetNicControlsActive(i, createNetCheckBoxes[i].Checked);
                }
            }
		}

		#endregion Implementation


		#region Disposing

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose. The base class always
			// gets the call as well.
			if( disposing )
			{
				if(null != components)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Container for designer components, released in Dispose when it is not null.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private InvButton buttonOK;
		private InvButton buttonCancel;
		private InvLabel labelRam;
		private InvLabel labelCpuCount;
		/// <summary>
		/// The CPU count is read from this combo's Text as an integer in GetData and OnClosing, and
		/// filled by PopulateComboCpuCount.
		/// </summary>
		private InvComboBox comboCpuCount;
		/// <summary>
		/// Holds the RAM value that GetData converts, clamps to 32..1048576 and rounds to a
		/// multiple of 4.
		/// </summary>
		private InvTextBox textRamCount;
		private System.Windows.Forms.GroupBox groupBox1;
		private InvCheckBox checkCreateCD;
		private InvCheckBox checkCreateFloppy;
		private System.Windows.Forms.GroupBox groupBoxNic1;
		private InvComboBox comboVSwitch;
		private InvButton buttonIP;
		private InvCheckBox checkConnectNic;
		private InvCheckBox checkCreateNet;
		private System.Windows.Forms.GroupBox groupBoxNic2;
		private InvComboBox comboVSwitch2;
		private InvCheckBox checkConnectNet2;
		private InvCheckBox checkCreateNet2;
		private InvLabel labelNetwork2;
		private InvLabel labelNetwork;
		private InvButton buttonIP2;
		private System.Windows.Forms.GroupBox groupBoxNic3;
		private InvLabel labelNetwork3;
		private InvButton buttonIP3;
		private InvComboBox comboVSwitch3;
		private InvCheckBox checkConnectNet3;
		private InvCheckBox checkCreateNet3;
		private InvTextBox textNotes;
		private InvLabel labelNotes;
		/// <summary>
		/// Holds the four adapter tab pages; InitChildControls hides it when the form is built
		/// without adapter support.
		/// </summary>
		private InvTabControl invTabControl1;
		private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl1;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl2;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl3;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl4;
		private System.Windows.Forms.GroupBox groupBoxNic4;
		private InvButton buttonIP4;
		private InvLabel labelNetwork4;
		private InvComboBox comboVSwitch4;
		private InvCheckBox checkConnectNet4;
		private InvCheckBox checkCreateNet4;
		private InvCheckBox checkTakeIPFromSource2;
		private InvCheckBox checkTakeIPFromSource3;
		private InvCheckBox checkTakeIPFromSource4;
		private InvCheckBox checkTakeIPFromSource1;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab3 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab4 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VirtualMachinePropertiesForm));
			this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.groupBoxNic1 = new System.Windows.Forms.GroupBox();
			this.checkTakeIPFromSource1 = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.labelNetwork = new Dravelin.SharedGui.Forms.InvLabel();
			this.buttonIP = new Dravelin.SharedGui.Forms.InvButton();
			this.comboVSwitch = new Dravelin.SharedGui.Forms.InvComboBox();
			this.checkConnectNic = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.checkCreateNet = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.ultraTabPageControl2 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.groupBoxNic2 = new System.Windows.Forms.GroupBox();
			this.checkTakeIPFromSource2 = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.buttonIP2 = new Dravelin.SharedGui.Forms.InvButton();
			this.labelNetwork2 = new Dravelin.SharedGui.Forms.InvLabel();
			this.comboVSwitch2 = new Dravelin.SharedGui.Forms.InvComboBox();
			this.checkConnectNet2 = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.checkCreateNet2 = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.ultraTabPageControl3 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.groupBoxNic3 = new System.Windows.Forms.GroupBox();
			this.checkTakeIPFromSource3 = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.labelNetwork3 = new Dravelin.SharedGui.Forms.InvLabel();
			this.buttonIP3 = new Dravelin.SharedGui.Forms.InvButton();
			this.comboVSwitch3 = new Dravelin.SharedGui.Forms.InvComboBox();
			this.checkConnectNet3 = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.checkCreateNet3 = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.ultraTabPageControl4 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.groupBoxNic4 = new System.Windows.Forms.GroupBox();
			this.checkTakeIPFromSource4 = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.buttonIP4 = new Dravelin.SharedGui.Forms.InvButton();
			this.labelNetwork4 = new Dravelin.SharedGui.Forms.InvLabel();
			this.comboVSwitch4 = new Dravelin.SharedGui.Forms.InvComboBox();
			this.checkConnectNet4 = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.checkCreateNet4 = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.comboCpuCount = new Dravelin.SharedGui.Forms.InvComboBox();
			this.buttonOK = new Dravelin.SharedGui.Forms.InvButton();
			this.buttonCancel = new Dravelin.SharedGui.Forms.InvButton();
			this.labelRam = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelCpuCount = new Dravelin.SharedGui.Forms.InvLabel();
			this.textRamCount = new Dravelin.SharedGui.Forms.InvTextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.labelNotes = new Dravelin.SharedGui.Forms.InvLabel();
			this.textNotes = new Dravelin.SharedGui.Forms.InvTextBox();
			this.checkCreateFloppy = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.checkCreateCD = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.invTabControl1 = new Dravelin.SharedGui.Forms.InvTabControl();
			this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
			this.ultraTabPageControl1.SuspendLayout();
			this.groupBoxNic1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboVSwitch)).BeginInit();
			this.ultraTabPageControl2.SuspendLayout();
			this.groupBoxNic2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboVSwitch2)).BeginInit();
			this.ultraTabPageControl3.SuspendLayout();
			this.groupBoxNic3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboVSwitch3)).BeginInit();
			this.ultraTabPageControl4.SuspendLayout();
			this.groupBoxNic4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboVSwitch4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboCpuCount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textRamCount)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.textNotes)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.invTabControl1)).BeginInit();
			this.invTabControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// ultraTabPageControl1
			// 
			this.ultraTabPageControl1.Controls.Add(this.groupBoxNic1);
			this.ultraTabPageControl1.Location = new System.Drawing.Point(1, 20);
			this.ultraTabPageControl1.Name = "ultraTabPageControl1";
			this.ultraTabPageControl1.Size = new System.Drawing.Size(304, 158);
			// 
			// groupBoxNic1
			// 
			this.groupBoxNic1.Controls.Add(this.checkTakeIPFromSource1);
			this.groupBoxNic1.Controls.Add(this.labelNetwork);
			this.groupBoxNic1.Controls.Add(this.buttonIP);
			this.groupBoxNic1.Controls.Add(this.comboVSwitch);
			this.groupBoxNic1.Controls.Add(this.checkConnectNic);
			this.groupBoxNic1.Controls.Add(this.checkCreateNet);
			this.groupBoxNic1.Location = new System.Drawing.Point(3, 3);
			this.groupBoxNic1.Name = "groupBoxNic1";
			this.groupBoxNic1.Size = new System.Drawing.Size(296, 152);
			this.groupBoxNic1.TabIndex = 0;
			this.groupBoxNic1.TabStop = false;
			// 
			// checkTakeIPFromSource1
			// 
			this.checkTakeIPFromSource1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			appearance1.TextVAlign = Infragistics.Win.VAlign.Middle;
			this.checkTakeIPFromSource1.Appearance = appearance1;
			this.checkTakeIPFromSource1.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkTakeIPFromSource1.Location = new System.Drawing.Point(12, 78);
			this.checkTakeIPFromSource1.Name = "checkTakeIPFromSource1";
			this.checkTakeIPFromSource1.Size = new System.Drawing.Size(278, 27);
			this.checkTakeIPFromSource1.TabIndex = 37;
			this.checkTakeIPFromSource1.Text = "invCheckBox1";
			// 
			// labelNetwork
			// 
			this.labelNetwork.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.labelNetwork.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.labelNetwork.Location = new System.Drawing.Point(12, 108);
			this.labelNetwork.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.labelNetwork.Name = "labelNetwork";
			this.labelNetwork.Size = new System.Drawing.Size(54, 16);
			this.labelNetwork.TabIndex = 36;
			this.labelNetwork.Text = "Network";
			// 
			// buttonIP
			// 
			this.buttonIP.Location = new System.Drawing.Point(191, 12);
			this.buttonIP.Name = "buttonIP";
			this.buttonIP.Size = new System.Drawing.Size(99, 21);
			this.buttonIP.TabIndex = 2;
			this.buttonIP.Text = "buttonIP";
			// 
			// comboVSwitch
			// 
			this.comboVSwitch.Location = new System.Drawing.Point(12, 125);
			this.comboVSwitch.Name = "comboVSwitch";
			this.comboVSwitch.Size = new System.Drawing.Size(278, 21);
			this.comboVSwitch.TabIndex = 3;
			this.comboVSwitch.Text = "comboVSwitch";
			// 
			// checkConnectNic
			// 
			this.checkConnectNic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			appearance2.TextVAlign = Infragistics.Win.VAlign.Middle;
			this.checkConnectNic.Appearance = appearance2;
			this.checkConnectNic.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkConnectNic.Location = new System.Drawing.Point(12, 45);
			this.checkConnectNic.Name = "checkConnectNic";
			this.checkConnectNic.Size = new System.Drawing.Size(278, 27);
			this.checkConnectNic.TabIndex = 1;
			this.checkConnectNic.Text = "checkConnectNic";
			// 
			// checkCreateNet
			// 
			this.checkCreateNet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			appearance3.TextVAlign = Infragistics.Win.VAlign.Middle;
			this.checkCreateNet.Appearance = appearance3;
			this.checkCreateNet.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkCreateNet.Location = new System.Drawing.Point(12, 12);
			this.checkCreateNet.Name = "checkCreateNet";
			this.checkCreateNet.Size = new System.Drawing.Size(173, 27);
			this.checkCreateNet.TabIndex = 0;
			this.checkCreateNet.Text = "checkCreateNet";
			// 
			// ultraTabPageControl2
			// 
			this.ultraTabPageControl2.Controls.Add(this.groupBoxNic2);
			this.ultraTabPageControl2.Location = new System.Drawing.Point(-10000, -10000);
			this.ultraTabPageControl2.Name = "ultraTabPageControl2";
			this.ultraTabPageControl2.Size = new System.Drawing.Size(304, 158);
			// 
			// groupBoxNic2
			// 
			this.groupBoxNic2.Controls.Add(this.checkTakeIPFromSource2);
			this.groupBoxNic2.Controls.Add(this.buttonIP2);
			this.groupBoxNic2.Controls.Add(this.labelNetwork2);
			this.groupBoxNic2.Controls.Add(this.comboVSwitch2);
			this.groupBoxNic2.Controls.Add(this.checkConnectNet2);
			this.groupBoxNic2.Controls.Add(this.checkCreateNet2);
			this.groupBoxNic2.Location = new System.Drawing.Point(3, 3);
			this.groupBoxNic2.Name = "groupBoxNic2";
			this.groupBoxNic2.Size = new System.Drawing.Size(296, 152);
			this.groupBoxNic2.TabIndex = 34;
			this.groupBoxNic2.TabStop = false;
			// 
			// checkTakeIPFromSource2
			// 
			this.checkTakeIPFromSource2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			appearance4.TextVAlign = Infragistics.Win.VAlign.Middle;
			this.checkTakeIPFromSource2.Appearance = appearance4;
			this.checkTakeIPFromSource2.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkTakeIPFromSource2.Location = new System.Drawing.Point(12, 78);
			this.checkTakeIPFromSource2.Name = "checkTakeIPFromSource2";
			this.checkTakeIPFromSource2.Size = new System.Drawing.Size(278, 27);
			this.checkTakeIPFromSource2.TabIndex = 37;
			this.checkTakeIPFromSource2.Text = "invCheckBox1";
			// 
			// buttonIP2
			// 
			this.buttonIP2.Location = new System.Drawing.Point(191, 12);
			this.buttonIP2.Name = "buttonIP2";
			this.buttonIP2.Size = new System.Drawing.Size(99, 21);
			this.buttonIP2.TabIndex = 2;
			this.buttonIP2.Text = "buttonIP2";
			// 
			// labelNetwork2
			// 
			this.labelNetwork2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.labelNetwork2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.labelNetwork2.Location = new System.Drawing.Point(12, 108);
			this.labelNetwork2.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.labelNetwork2.Name = "labelNetwork2";
			this.labelNetwork2.Size = new System.Drawing.Size(109, 16);
			this.labelNetwork2.TabIndex = 35;
			this.labelNetwork2.Text = "Network";
			// 
			// comboVSwitch2
			// 
			this.comboVSwitch2.Location = new System.Drawing.Point(12, 125);
			this.comboVSwitch2.Name = "comboVSwitch2";
			this.comboVSwitch2.Size = new System.Drawing.Size(278, 21);
			this.comboVSwitch2.TabIndex = 3;
			this.comboVSwitch2.Text = "comboVSwitch2";
			// 
			// checkConnectNet2
			// 
			this.checkConnectNet2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			appearance5.TextVAlign = Infragistics.Win.VAlign.Middle;
			this.checkConnectNet2.Appearance = appearance5;
			this.checkConnectNet2.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkConnectNet2.Location = new System.Drawing.Point(12, 45);
			this.checkConnectNet2.Name = "checkConnectNet2";
			this.checkConnectNet2.Size = new System.Drawing.Size(278, 27);
			this.checkConnectNet2.TabIndex = 1;
			this.checkConnectNet2.Text = "checkConnectNet2";
			// 
			// checkCreateNet2
			// 
			this.checkCreateNet2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			appearance6.TextVAlign = Infragistics.Win.VAlign.Middle;
			this.checkCreateNet2.Appearance = appearance6;
			this.checkCreateNet2.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkCreateNet2.Location = new System.Drawing.Point(12, 12);
			this.checkCreateNet2.Name = "checkCreateNet2";
			this.checkCreateNet2.Size = new System.Drawing.Size(173, 27);
			this.checkCreateNet2.TabIndex = 0;
			this.checkCreateNet2.Text = "checkCreateNet2";
			// 
			// ultraTabPageControl3
			// 
			this.ultraTabPageControl3.Controls.Add(this.groupBoxNic3);
			this.ultraTabPageControl3.Location = new System.Drawing.Point(-10000, -10000);
			this.ultraTabPageControl3.Name = "ultraTabPageControl3";
			this.ultraTabPageControl3.Size = new System.Drawing.Size(304, 158);
			// 
			// groupBoxNic3
			// 
			this.groupBoxNic3.Controls.Add(this.checkTakeIPFromSource3);
			this.groupBoxNic3.Controls.Add(this.labelNetwork3);
			this.groupBoxNic3.Controls.Add(this.buttonIP3);
			this.groupBoxNic3.Controls.Add(this.comboVSwitch3);
			this.groupBoxNic3.Controls.Add(this.checkConnectNet3);
			this.groupBoxNic3.Controls.Add(this.checkCreateNet3);
			this.groupBoxNic3.Location = new System.Drawing.Point(3, 3);
			this.groupBoxNic3.Name = "groupBoxNic3";
			this.groupBoxNic3.Size = new System.Drawing.Size(296, 152);
			this.groupBoxNic3.TabIndex = 38;
			this.groupBoxNic3.TabStop = false;
			// 
			// checkTakeIPFromSource3
			// 
			this.checkTakeIPFromSource3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			appearance7.TextVAlign = Infragistics.Win.VAlign.Middle;
			this.checkTakeIPFromSource3.Appearance = appearance7;
			this.checkTakeIPFromSource3.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkTakeIPFromSource3.Location = new System.Drawing.Point(12, 78);
			this.checkTakeIPFromSource3.Name = "checkTakeIPFromSource3";
			this.checkTakeIPFromSource3.Size = new System.Drawing.Size(278, 27);
			this.checkTakeIPFromSource3.TabIndex = 37;
			this.checkTakeIPFromSource3.Text = "invCheckBox1";
			// 
			// labelNetwork3
			// 
			this.labelNetwork3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.labelNetwork3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.labelNetwork3.Location = new System.Drawing.Point(12, 108);
			this.labelNetwork3.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.labelNetwork3.Name = "labelNetwork3";
			this.labelNetwork3.Size = new System.Drawing.Size(114, 16);
			this.labelNetwork3.TabIndex = 36;
			this.labelNetwork3.Text = "Network";
			// 
			// buttonIP3
			// 
			this.buttonIP3.Location = new System.Drawing.Point(191, 12);
			this.buttonIP3.Name = "buttonIP3";
			this.buttonIP3.Size = new System.Drawing.Size(99, 21);
			this.buttonIP3.TabIndex = 2;
			this.buttonIP3.Text = "buttonIP3";
			// 
			// comboVSwitch3
			// 
			this.comboVSwitch3.Location = new System.Drawing.Point(12, 125);
			this.comboVSwitch3.Name = "comboVSwitch3";
			this.comboVSwitch3.Size = new System.Drawing.Size(278, 21);
			this.comboVSwitch3.TabIndex = 3;
			this.comboVSwitch3.Text = "invComboBox2";
			// 
			// checkConnectNet3
			// 
			this.checkConnectNet3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			appearance8.TextVAlign = Infragistics.Win.VAlign.Middle;
			this.checkConnectNet3.Appearance = appearance8;
			this.checkConnectNet3.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkConnectNet3.Location = new System.Drawing.Point(12, 45);
			this.checkConnectNet3.Name = "checkConnectNet3";
			this.checkConnectNet3.Size = new System.Drawing.Size(278, 27);
			this.checkConnectNet3.TabIndex = 1;
			this.checkConnectNet3.Text = "invCheckBox3";
			// 
			// checkCreateNet3
			// 
			this.checkCreateNet3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			appearance9.TextVAlign = Infragistics.Win.VAlign.Middle;
			this.checkCreateNet3.Appearance = appearance9;
			this.checkCreateNet3.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkCreateNet3.Location = new System.Drawing.Point(12, 12);
			this.checkCreateNet3.Name = "checkCreateNet3";
			this.checkCreateNet3.Size = new System.Drawing.Size(173, 27);
			this.checkCreateNet3.TabIndex = 0;
			this.checkCreateNet3.Text = "invCheckBox4";
			// 
			// ultraTabPageControl4
			// 
			this.ultraTabPageControl4.Controls.Add(this.groupBoxNic4);
			this.ultraTabPageControl4.Location = new System.Drawing.Point(-10000, -10000);
			this.ultraTabPageControl4.Name = "ultraTabPageControl4";
			this.ultraTabPageControl4.Size = new System.Drawing.Size(304, 158);
			// 
			// groupBoxNic4
			// 
			this.groupBoxNic4.Controls.Add(this.checkTakeIPFromSource4);
			this.groupBoxNic4.Controls.Add(this.buttonIP4);
			this.groupBoxNic4.Controls.Add(this.labelNetwork4);
			this.groupBoxNic4.Controls.Add(this.comboVSwitch4);
			this.groupBoxNic4.Controls.Add(this.checkConnectNet4);
			this.groupBoxNic4.Controls.Add(this.checkCreateNet4);
			this.groupBoxNic4.Location = new System.Drawing.Point(3, 3);
			this.groupBoxNic4.Name = "groupBoxNic4";
			this.groupBoxNic4.Size = new System.Drawing.Size(296, 152);
			this.groupBoxNic4.TabIndex = 39;
			this.groupBoxNic4.TabStop = false;
			// 
			// checkTakeIPFromSource4
			// 
			this.checkTakeIPFromSource4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			appearance10.TextVAlign = Infragistics.Win.VAlign.Middle;
			this.checkTakeIPFromSource4.Appearance = appearance10;
			this.checkTakeIPFromSource4.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkTakeIPFromSource4.Location = new System.Drawing.Point(12, 78);
			this.checkTakeIPFromSource4.Name = "checkTakeIPFromSource4";
			this.checkTakeIPFromSource4.Size = new System.Drawing.Size(278, 27);
			this.checkTakeIPFromSource4.TabIndex = 36;
			this.checkTakeIPFromSource4.Text = "invCheckBox1";
			// 
			// buttonIP4
			// 
			this.buttonIP4.Location = new System.Drawing.Point(191, 12);
			this.buttonIP4.Name = "buttonIP4";
			this.buttonIP4.Size = new System.Drawing.Size(99, 21);
			this.buttonIP4.TabIndex = 2;
			this.buttonIP4.Text = "invButton1";
			// 
			// labelNetwork4
			// 
			this.labelNetwork4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.labelNetwork4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.labelNetwork4.Location = new System.Drawing.Point(12, 108);
			this.labelNetwork4.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.labelNetwork4.Name = "labelNetwork4";
			this.labelNetwork4.Size = new System.Drawing.Size(109, 16);
			this.labelNetwork4.TabIndex = 35;
			this.labelNetwork4.Text = "Network";
			// 
			// comboVSwitch4
			// 
			this.comboVSwitch4.Location = new System.Drawing.Point(12, 125);
			this.comboVSwitch4.Name = "comboVSwitch4";
			this.comboVSwitch4.Size = new System.Drawing.Size(278, 21);
			this.comboVSwitch4.TabIndex = 3;
			this.comboVSwitch4.Text = "invComboBox1";
			// 
			// checkConnectNet4
			// 
			this.checkConnectNet4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			appearance11.TextVAlign = Infragistics.Win.VAlign.Middle;
			this.checkConnectNet4.Appearance = appearance11;
			this.checkConnectNet4.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkConnectNet4.Location = new System.Drawing.Point(12, 45);
			this.checkConnectNet4.Name = "checkConnectNet4";
			this.checkConnectNet4.Size = new System.Drawing.Size(278, 27);
			this.checkConnectNet4.TabIndex = 1;
			this.checkConnectNet4.Text = "invCheckBox1";
			// 
			// checkCreateNet4
			// 
			this.checkCreateNet4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			appearance12.TextVAlign = Infragistics.Win.VAlign.Middle;
			this.checkCreateNet4.Appearance = appearance12;
			this.checkCreateNet4.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkCreateNet4.Location = new System.Drawing.Point(12, 12);
			this.checkCreateNet4.Name = "checkCreateNet4";
			this.checkCreateNet4.Size = new System.Drawing.Size(173, 27);
			this.checkCreateNet4.TabIndex = 0;
			this.checkCreateNet4.Text = "invCheckBox2";
			// 
			// comboCpuCount
			// 
			this.comboCpuCount.AlwaysInEditMode = true;
			this.comboCpuCount.Location = new System.Drawing.Point(246, 41);
			this.comboCpuCount.Name = "comboCpuCount";
			this.comboCpuCount.Size = new System.Drawing.Size(44, 21);
			this.comboCpuCount.TabIndex = 6;
			this.comboCpuCount.Text = "comboCpuCount";
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(153, 341);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 22);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "buttonOK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(239, 341);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 22);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "buttonCancel";
			// 
			// labelRam
			// 
			this.labelRam.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.labelRam.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.labelRam.Location = new System.Drawing.Point(176, 23);
			this.labelRam.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.labelRam.Name = "labelRam";
			this.labelRam.Size = new System.Drawing.Size(64, 16);
			this.labelRam.TabIndex = 4;
			this.labelRam.Text = "labelRam";
			// 
			// labelCpuCount
			// 
			this.labelCpuCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.labelCpuCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.labelCpuCount.Location = new System.Drawing.Point(176, 44);
			this.labelCpuCount.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.labelCpuCount.Name = "labelCpuCount";
			this.labelCpuCount.Size = new System.Drawing.Size(64, 16);
			this.labelCpuCount.TabIndex = 4;
			this.labelCpuCount.Text = "labelCpuCount";
			// 
			// textRamCount
			// 
			this.textRamCount.Location = new System.Drawing.Point(246, 20);
			this.textRamCount.Name = "textRamCount";
			this.textRamCount.Size = new System.Drawing.Size(44, 21);
			this.textRamCount.TabIndex = 5;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.labelNotes);
			this.groupBox1.Controls.Add(this.textNotes);
			this.groupBox1.Controls.Add(this.checkCreateFloppy);
			this.groupBox1.Controls.Add(this.checkCreateCD);
			this.groupBox1.Controls.Add(this.labelRam);
			this.groupBox1.Controls.Add(this.textRamCount);
			this.groupBox1.Controls.Add(this.labelCpuCount);
			this.groupBox1.Controls.Add(this.comboCpuCount);
			this.groupBox1.Location = new System.Drawing.Point(8, 6);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(306, 143);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "General Settings";
			// 
			// labelNotes
			// 
			this.labelNotes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.labelNotes.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.labelNotes.Location = new System.Drawing.Point(6, 66);
			this.labelNotes.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.labelNotes.Name = "labelNotes";
			this.labelNotes.Size = new System.Drawing.Size(124, 16);
			this.labelNotes.TabIndex = 37;
			this.labelNotes.Text = "Network";
			// 
			// textNotes
			// 
			this.textNotes.AcceptsReturn = true;
			this.textNotes.Location = new System.Drawing.Point(6, 83);
			this.textNotes.Multiline = true;
			this.textNotes.Name = "textNotes";
			this.textNotes.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
			this.textNotes.Size = new System.Drawing.Size(294, 53);
			this.textNotes.TabIndex = 6;
			// 
			// checkCreateFloppy
			// 
			this.checkCreateFloppy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.checkCreateFloppy.Location = new System.Drawing.Point(6, 20);
			this.checkCreateFloppy.Name = "checkCreateFloppy";
			this.checkCreateFloppy.Size = new System.Drawing.Size(144, 20);
			this.checkCreateFloppy.TabIndex = 0;
			this.checkCreateFloppy.Text = "checkCreateFloppy";
			// 
			// checkCreateCD
			// 
			this.checkCreateCD.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.checkCreateCD.Location = new System.Drawing.Point(6, 40);
			this.checkCreateCD.Name = "checkCreateCD";
			this.checkCreateCD.Size = new System.Drawing.Size(144, 20);
			this.checkCreateCD.TabIndex = 1;
			this.checkCreateCD.Text = "checkCreateCD";
			// 
			// invTabControl1
			// 
			this.invTabControl1.Controls.Add(this.ultraTabSharedControlsPage1);
			this.invTabControl1.Controls.Add(this.ultraTabPageControl1);
			this.invTabControl1.Controls.Add(this.ultraTabPageControl2);
			this.invTabControl1.Controls.Add(this.ultraTabPageControl3);
			this.invTabControl1.Controls.Add(this.ultraTabPageControl4);
			this.invTabControl1.Location = new System.Drawing.Point(8, 156);
			this.invTabControl1.Name = "invTabControl1";
			this.invTabControl1.SharedControlsPage = this.ultraTabSharedControlsPage1;
			this.invTabControl1.Size = new System.Drawing.Size(306, 179);
			this.invTabControl1.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.VisualStudio2005;
			this.invTabControl1.TabIndex = 1;
			ultraTab1.TabPage = this.ultraTabPageControl1;
			ultraTab1.Text = "NIC1";
			ultraTab2.TabPage = this.ultraTabPageControl2;
			ultraTab2.Text = "NIC2";
			ultraTab3.TabPage = this.ultraTabPageControl3;
			ultraTab3.Text = "NIC3";
			ultraTab4.TabPage = this.ultraTabPageControl4;
			ultraTab4.Text = "NIC4";
			this.invTabControl1.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1,
            ultraTab2,
            ultraTab3,
            ultraTab4});
			// 
			// ultraTabSharedControlsPage1
			// 
			this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
			this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
			this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(304, 158);
			// 
			// VirtualMachinePropertiesForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(322, 372);
			this.Controls.Add(this.invTabControl1);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "VirtualMachinePropertiesForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "";
			this.ultraTabPageControl1.ResumeLayout(false);
			this.groupBoxNic1.ResumeLayout(false);
			this.groupBoxNic1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboVSwitch)).EndInit();
			this.ultraTabPageControl2.ResumeLayout(false);
			this.groupBoxNic2.ResumeLayout(false);
			this.groupBoxNic2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboVSwitch2)).EndInit();
			this.ultraTabPageControl3.ResumeLayout(false);
			this.groupBoxNic3.ResumeLayout(false);
			this.groupBoxNic3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboVSwitch3)).EndInit();
			this.ultraTabPageControl4.ResumeLayout(false);
			this.groupBoxNic4.ResumeLayout(false);
			this.groupBoxNic4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboVSwitch4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboCpuCount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textRamCount)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.textNotes)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.invTabControl1)).EndInit();
			this.invTabControl1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
