/*
 * Shows live details for whichever computer is selected in the network browser: its name, IP
 * address, operating system and per-processor load. The selection handlers store the computer
 * under a lock and call UpdateUI, which resets the labels and starts a one-shot timer.
 * CollectServerInfo then runs on a timer thread, gathers the data and posts it back to the UI
 * thread through BeginInvoke. Each posted update is applied only if that computer is still the
 * selected one. After each successful pass the timer is restarted, so the details refresh about
 * once per second.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Data;
using System.Text;
using System.Windows.Forms;

using Infragistics.Win.UltraWinTree;

using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Computer.Utils;
using Dravelin.SharedCore.Computer.Events;
using Dravelin.SharedCore.Net;

using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Common.Drawing;

using Timer = System.Timers.Timer;

using Infragistics.Win;
using Dravelin.Valmezo.Client.Gui.Utils;

namespace Dravelin.Valmezo.Client.Gui.Main.NetworkBrowser
{
	internal class ServerInformationControl: InvUserControl
	{
		#region Private fileds -------------------------------------------
		/// <summary>
		/// Delay in milliseconds between refreshes once a collection pass has succeeded.
		/// </summary>
		private static readonly int Period = 1000; // msec
		/// <summary>
		/// Guards computer between the selection handlers and the UI-thread update methods that
		/// check whether results still belong to the current selection.
		/// </summary>
		private readonly object computerLock = new object();
		/// <summary>
		/// The selected computer, or null when nothing usable is selected; CollectServerInfo and
		/// OnMoreClicked read it without the lock and work on a local copy.
		/// </summary>
		private	InvComputer computer = null;
		/// <summary>
		/// One-shot timer (AutoReset is off), so it runs again only when UpdateUI or a successful
		/// CollectServerInfo restarts it.
		/// </summary>
		private Timer timer = null;
		#endregion // Private fileds

		#region Designer fields ------------------------------------------
		private System.ComponentModel.IContainer components = null;
		private Dravelin.SharedGui.Forms.InvTitle titleServerInformation;
		private Dravelin.SharedGui.Forms.InvPanel panelServerInformation;
		private Dravelin.SharedGui.Forms.InvLabel labelServerName;
		private Dravelin.SharedGui.Forms.InvLabel labelServerNameValue;
		private Dravelin.SharedGui.Forms.InvLabel labelCommitChargeValue;
		private Dravelin.SharedGui.Forms.InvLabel labelCommitCharge;
		private Dravelin.SharedGui.Forms.InvLabel labelCpuUsageValue;
		private Dravelin.SharedGui.Forms.InvLabel labelCpuUsage;
		private Dravelin.SharedGui.Forms.InvLabel labelIpAddressValue;
		private Dravelin.SharedGui.Forms.InvLabel labelIpAddress;
		private Dravelin.SharedGui.Forms.InvButton buttonMore;
		private Dravelin.SharedGui.Forms.InvLabel labelCurrentOsValue;
		private Dravelin.SharedGui.Forms.InvLabel labelCurrentOs;
		private Dravelin.SharedGui.Forms.InvPanel panelLabels;
		private Dravelin.SharedGui.Forms.InvPanel panelButtons;
		#endregion // Designer fields

		#region Constructor ----------------------------------------------
		public ServerInformationControl()
		{
			InitializeComponent();
			// Must follow InitializeComponent, because InitTimer calls UpdateUI, which touches
			// both the timer and the labels.
			InitTimer();
		}
		#endregion // Constructor

		#region Component Designer generated code ------------------------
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
			this.panelServerInformation = new Dravelin.SharedGui.Forms.InvPanel();
			this.panelLabels = new Dravelin.SharedGui.Forms.InvPanel();
			this.labelServerName = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelCurrentOsValue = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelServerNameValue = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelCurrentOs = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelIpAddress = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelIpAddressValue = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelCommitChargeValue = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelCpuUsage = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelCommitCharge = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelCpuUsageValue = new Dravelin.SharedGui.Forms.InvLabel();
			this.panelButtons = new Dravelin.SharedGui.Forms.InvPanel();
			this.buttonMore = new Dravelin.SharedGui.Forms.InvButton();
			this.titleServerInformation = new Dravelin.SharedGui.Forms.InvTitle();
			this.panelServerInformation.SuspendLayout();
			this.panelLabels.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelServerInformation
			// 
			this.panelServerInformation.Controls.Add(this.panelLabels);
			this.panelServerInformation.Controls.Add(this.panelButtons);
			this.panelServerInformation.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelServerInformation.Location = new System.Drawing.Point(0, 22);
			this.panelServerInformation.Name = "panelServerInformation";
			this.panelServerInformation.Size = new System.Drawing.Size(300, 278);
			this.panelServerInformation.TabIndex = 1;
			// 
			// panelLabels
			// 
			this.panelLabels.AutoScroll = true;
			this.panelLabels.Controls.Add(this.labelServerName);
			this.panelLabels.Controls.Add(this.labelCurrentOsValue);
			this.panelLabels.Controls.Add(this.labelServerNameValue);
			this.panelLabels.Controls.Add(this.labelCurrentOs);
			this.panelLabels.Controls.Add(this.labelIpAddress);
			this.panelLabels.Controls.Add(this.labelIpAddressValue);
			this.panelLabels.Controls.Add(this.labelCommitChargeValue);
			this.panelLabels.Controls.Add(this.labelCpuUsage);
			this.panelLabels.Controls.Add(this.labelCommitCharge);
			this.panelLabels.Controls.Add(this.labelCpuUsageValue);
			this.panelLabels.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelLabels.Location = new System.Drawing.Point(0, 0);
			this.panelLabels.Name = "panelLabels";
			this.panelLabels.Size = new System.Drawing.Size(300, 236);
			this.panelLabels.TabIndex = 0;
			// 
			// labelServerName
			// 
			this.labelServerName.Location = new System.Drawing.Point(3, 3);
			this.labelServerName.Name = "labelServerName";
			this.labelServerName.Size = new System.Drawing.Size(100, 13);
			this.labelServerName.TabIndex = 0;
			this.labelServerName.Text = "labelServerName";
			// 
			// labelCurrentOsValue
			// 
			this.labelCurrentOsValue.Location = new System.Drawing.Point(109, 42);
			this.labelCurrentOsValue.Name = "labelCurrentOsValue";
			this.labelCurrentOsValue.Size = new System.Drawing.Size(181, 14);
			this.labelCurrentOsValue.TabIndex = 5;
			this.labelCurrentOsValue.Text = "labelCurrentOsValue";
			// 
			// labelServerNameValue
			// 
			this.labelServerNameValue.Location = new System.Drawing.Point(109, 3);
			this.labelServerNameValue.Name = "labelServerNameValue";
			this.labelServerNameValue.Size = new System.Drawing.Size(181, 14);
			this.labelServerNameValue.TabIndex = 1;
			this.labelServerNameValue.Text = "labelServerNameValue";
			// 
			// labelCurrentOs
			// 
			this.labelCurrentOs.Location = new System.Drawing.Point(3, 41);
			this.labelCurrentOs.Name = "labelCurrentOs";
			this.labelCurrentOs.Size = new System.Drawing.Size(100, 13);
			this.labelCurrentOs.TabIndex = 4;
			this.labelCurrentOs.Text = "labelCurrentOs";
			// 
			// labelIpAddress
			// 
			this.labelIpAddress.Location = new System.Drawing.Point(3, 22);
			this.labelIpAddress.Name = "labelIpAddress";
			this.labelIpAddress.Size = new System.Drawing.Size(100, 13);
			this.labelIpAddress.TabIndex = 2;
			this.labelIpAddress.Text = "labelIpAddress";
			// 
			// labelIpAddressValue
			// 
			this.labelIpAddressValue.Location = new System.Drawing.Point(109, 22);
			this.labelIpAddressValue.Name = "labelIpAddressValue";
			this.labelIpAddressValue.Size = new System.Drawing.Size(181, 14);
			this.labelIpAddressValue.TabIndex = 3;
			this.labelIpAddressValue.Text = "labelIpAddressValue";
			// 
			// labelCommitChargeValue
			// 
			this.labelCommitChargeValue.Location = new System.Drawing.Point(109, 79);
			this.labelCommitChargeValue.Name = "labelCommitChargeValue";
			this.labelCommitChargeValue.Size = new System.Drawing.Size(181, 14);
			this.labelCommitChargeValue.TabIndex = 9;
			this.labelCommitChargeValue.Text = "labelCommitChargeValue";
			this.labelCommitChargeValue.Visible = false;
			// 
			// labelCpuUsage
			// 
			this.labelCpuUsage.Location = new System.Drawing.Point(3, 60);
			this.labelCpuUsage.Name = "labelCpuUsage";
			this.labelCpuUsage.Size = new System.Drawing.Size(100, 13);
			this.labelCpuUsage.TabIndex = 6;
			this.labelCpuUsage.Text = "labelCpuUsage";
			// 
			// labelCommitCharge
			// 
			this.labelCommitCharge.Location = new System.Drawing.Point(3, 79);
			this.labelCommitCharge.Name = "labelCommitCharge";
			this.labelCommitCharge.Size = new System.Drawing.Size(100, 13);
			this.labelCommitCharge.TabIndex = 8;
			this.labelCommitCharge.Text = "labelCommitCharge";
			this.labelCommitCharge.Visible = false;
			// 
			// labelCpuUsageValue
			// 
			this.labelCpuUsageValue.Location = new System.Drawing.Point(109, 60);
			this.labelCpuUsageValue.Name = "labelCpuUsageValue";
			this.labelCpuUsageValue.Size = new System.Drawing.Size(181, 14);
			this.labelCpuUsageValue.TabIndex = 7;
			this.labelCpuUsageValue.Text = "labelCpuUsageValue";
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.buttonMore);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButtons.Location = new System.Drawing.Point(0, 236);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(300, 42);
			this.panelButtons.TabIndex = 1;
			// 
			// buttonMore
			// 
			this.buttonMore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonMore.Location = new System.Drawing.Point(215, 10);
			this.buttonMore.Name = "buttonMore";
			this.buttonMore.Size = new System.Drawing.Size(75, 22);
			this.buttonMore.TabIndex = 0;
			this.buttonMore.Text = "buttonMore";
			// 
			// titleServerInformation
			// 
			this.titleServerInformation.Location = new System.Drawing.Point(0, 0);
			this.titleServerInformation.MaximumSize = new System.Drawing.Size(2048, 22);
			this.titleServerInformation.Name = "titleServerInformation";
			this.titleServerInformation.Size = new System.Drawing.Size(300, 22);
			this.titleServerInformation.TabIndex = 0;
			this.titleServerInformation.Text = "titleServerInformation";
			// 
			// ServerInformationControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.panelServerInformation);
			this.Controls.Add(this.titleServerInformation);
			this.Name = "ServerInformationControl";
			this.Size = new System.Drawing.Size(300, 300);
			this.panelServerInformation.ResumeLayout(false);
			this.panelLabels.ResumeLayout(false);
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion // Component Designer generated code

		#region Delegates & Event Handlers -------------------------------
		protected override void InitEventHandlers()
		{
			buttonMore.Click += OnMoreClicked;
		}
		#endregion // Delegates & Event Handlers
		#region Private methods ------------------------------------------
		/// <summary>
		/// Tells captions from values by name: a label whose name ends in "Value" is auto-sized,
		/// and any other label gets the bold caption font and caption colour.
		/// </summary>
		private static void ApplyLabelStyle(Infragistics.Win.Misc.ControlBase label)
		{
			if (!label.Name.EndsWith("Value"))
			{
				label.Font = GuiResources.HmbFont.Bold;
				label.Appearance.ForeColor = GuiResources.HmbColor.DefaultTextCaption;
			}
			else
			{
				label.AutoSize = true;
			}
		}
		
		public override void ApplyStyle()
		{
			// Only InvLabel children of panelLabels are styled; other control types are skipped.
			foreach (Control control in panelLabels.Controls)
			{
				var label = control as InvLabel;
				if (label != null)
				{
					ApplyLabelStyle(label);
				}
			}
			panelServerInformation.BackColor =
			panelLabels.BackColor =
			panelButtons.BackColor = InvColor.ControlBackground;
		}

		public override void Translate()
		{
			titleServerInformation.Text = Translator.GetString(this.GetType(), "Title");
			labelServerName.Text = Translator.GetString(this.GetType(), "labelServerName");
			labelIpAddress.Text = Translator.GetString(this.GetType(), "labelIpAddress");
			labelCurrentOs.Text = Translator.GetString(this.GetType(), "labelCurrentOs");
			labelCpuUsage.Text = Translator.GetString(this.GetType(), "labelCpuUsage");
			labelCommitCharge.Text = Translator.GetString(this.GetType(), "labelCommitCharge");
			buttonMore.Text = GuiCommonStrings.GetButtonName("More");
			ToolTipManager.SetToolTip(titleServerInformation, new InvToolTipInfo(GuiCommonStrings.GetTooltipString(this.GetType(), "Caption")));
			
		}

		private void InitTimer()
		{
			timer = new Timer(Period);
			timer.Elapsed += CollectServerInfo;
			timer.AutoReset = false;
			// With no computer selected yet, this hides the details panel.
			UpdateUI();
		}

		/// <summary>
		/// Takes the computer from an InvComputerEvent; any other event type, a null event or a
		/// null computer clears the selection.
		/// </summary>
		public void OnBeforeNodeSelect(object sender, EventArgs e)
		{
			lock (computerLock)
			{
				computer = null;
				if (e != null && e is InvComputerEvent && (e as InvComputerEvent).Computer != null)
				{
					computer = (e as InvComputerEvent).Computer;
				}
				UpdateUI();
			}
		}
		
		public void OnBeforeNodeSelect(object sender, BeforeSelectEventArgs e)
		{
			lock (computerLock)
			{
				computer = null;
				if (e.NewSelections != null && e.NewSelections.Count > 0)
				{
					// Only the first new selection counts; a node whose Tag is not an InvComputer
					// gives null and hides the details.
					computer = e.NewSelections[0].Tag as InvComputer;
				}
				UpdateUI();
			}
		}

		/// <summary>
		/// Re-posts itself to the UI thread when called from another thread. The buttons panel is
		/// hidden whichever value is passed.
		/// </summary>
		private void SetServerInfoVisibility(bool visible)
		{
			if (InvokeRequired)
			{
				SetServerInfoVisibilityDelegate handler = new SetServerInfoVisibilityDelegate(SetServerInfoVisibility);
				BeginInvoke(handler, visible);
				return;
			}

			panelLabels.Visible = visible;
			panelButtons.Visible = false;
		}

		private delegate void SetServerInfoVisibilityDelegate(bool visible);

		private void UpdateUI()
		{
			// Stopping first cancels any pending pass for the previous computer before the labels
			// are reset.
			timer.Stop();
			if (InvokeRequired)
			{
				BeginInvoke(new UpdateUIDelegate(UpdateUI));
				return;
			}

			if (computer != null)
			{
				labelServerNameValue.Text = computer.Name;
				labelCurrentOsValue.Text = string.Empty;
				labelCpuUsageValue.Text = string.Empty;
				labelCommitChargeValue.Text = string.Empty;
				labelIpAddressValue.Text = string.Empty;
				// An interval of 1 ms makes the first collection run almost at once instead of
				// after the full Period.
				timer.Interval = 1;
				timer.Start();
				SetServerInfoVisibility(true);
			}
			else
			{
				SetServerInfoVisibility(false);
			}
		}

		private delegate void UpdateUIDelegate();

		/// <summary>
		/// Runs on the UI thread. It is skipped if the selection changed while the address was
		/// being read, so a stale address never overwrites the new computer's row.
		/// </summary>
		private void UpdateServerIP(InvComputer computer, string ipAddress)
		{
			lock (computerLock)
			{
				if (computer == this.computer)
				{
					labelIpAddressValue.Text = ipAddress;
				}
			}
		}

		private delegate void UpdateServerIPHandler(InvComputer computer, string ipAddress);

		private void UpdateServerInfo(InvComputer computer, string currentOsText, string cpuUsageText, string commitChargeText)
		{
			lock (computerLock)
			{
				if (computer == this.computer)
				{
					labelCurrentOsValue.Text = currentOsText;
					labelCpuUsageValue.Text = cpuUsageText;
					labelCommitChargeValue.Text = commitChargeText;
				}
			}
		}

		private delegate void UpdateServerInfoHandler(InvComputer computer, string currentOsText, string cpuUsageText, string commitChargeText);

		/// <summary>
		/// Runs on a timer thread. It reads this.computer once into a local so that every posted
		/// update is tagged with the computer it was gathered for.
		/// </summary>
		private void CollectServerInfo(object sender, System.Timers.ElapsedEventArgs e)
		{
			string currentOsText = string.Empty;
			string cpuUsageText = string.Empty;
			string commitChargeText = string.Empty;
			bool collected = false;
			InvComputer computer = this.computer;
			if (computer != null)
			{
				try
				{
					string ipAddress = computer.IpAddress.ToString();
					
					if (InvokeRequired)
					{
						UpdateServerIPHandler handler = new UpdateServerIPHandler(UpdateServerIP);
						BeginInvoke(handler, computer, ipAddress);
					}
					else
					{
						UpdateServerIP(computer, ipAddress);
					}

					Dravelin.SharedCore.Computer.OperatingSystem os = ComputerResourcesHelper.GetCurrentOs(computer);
					currentOsText = os.Name;
					if (os.ServicePackMajorVersion > 0)
					{
						// The translated service-pack text has "{version}" replaced by the major
						// number. For example, a value of 2 adds a space plus that text with 2 in
						// place of the placeholder.
						currentOsText += string.Format(" {0}", Translator.GetString(this.GetType(), "ServicePack").Replace("{version}", os.ServicePackMajorVersion.ToString()));
					}
					
					List<Processor> processors = ComputerResourcesHelper.GetProcessors(computer);
					bool first = true;
					foreach (Processor processor in processors)
					{
						// Joins processor loads with ", "; two processors at 12 and 40 give "12%,
						// 40%". With no processors the text stays empty.
						cpuUsageText = string.Format("{0}{1}{2}%", cpuUsageText, ((first == true) ? "" : ", "), processor.LoadPercentage);
						first = false;
					}
					
					collected = true;
				}
				catch (ComputerResourcesException)
				{
				}
			}

			// Posted even when nothing was collected, so the OS and CPU labels are cleared on
			// failure.
			if (InvokeRequired)
			{
				UpdateServerInfoHandler handler = new UpdateServerInfoHandler(UpdateServerInfo);
				BeginInvoke(handler, computer, currentOsText, cpuUsageText, commitChargeText);
			}
			else
			{
				UpdateServerInfo(computer, currentOsText, cpuUsageText, commitChargeText);
			}

			// Rescheduling only after success keeps a single pending pass at a time, because the
			// timer does not repeat on its own.
			if (collected == true)
			{
				timer.Interval = Period;
				timer.Start();
			}
		}

        private void OnMoreClicked(object sender, EventArgs e)
        {
            // Takes a snapshot, so a selection change during the click cannot swap the computer
            // passed to the dialog.
            InvComputer computer = this.computer;
            if (computer != null)
            {
                MoreServerInformationForm form = new MoreServerInformationForm(computer);
                form.Initialize();
                form.ShowDialog();
            }
        }
		#endregion // Private methods
	}
}
