/*
 * Wizard step where the user picks a virtual machine type, a target server or shared folder, a
 * target file location and a VM name, and writes those choices into the shared WizardCache.Task.
 * InitChildControls fills both combos and restores the saved default VM type and any previously
 * chosen server. The handlers wired in InitEventHandlers route most changes through OnESXChanged,
 * which works out the task's target type from the two combos. GetData repeats that step before
 * copying the text fields into the task, and NextAction copies them once more, resolves the chosen
 * server and checks the source machine's HAL type. UpdateUI enables the wizard's Next button only
 * when a target path and a server entry are present.
 */
using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.Valmezo.Client.Gui.Main.Migration;
using Dravelin.Valmezo.Client.Gui.Misc.Forms;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Computer.Utils;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Xen;
using Dravelin.SharedGui.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Dravelin.Valmezo.Client.Gui.Wizard.Steps
{
    /// <summary>
    /// Wizard step whose results live in WizardCache.Task and in the user settings' default VM
    /// type; apart from its child controls it holds no state of its own.
    /// </summary>
    internal class TargetServerControl : StepControl
    {        
        /// <summary>
        /// Required designer variable.
        /// </summary>
		private System.ComponentModel.IContainer components=null;
		private InvLabel labelTargetFile;
		private InvButton buttonBrowse;
		private InvLabel labelVmType;
		private InvComboBox comboVmType;
		/// <summary>
		/// Target folder or file path; its text is copied into Task.TargetFolder, and while it is
		/// empty UpdateUI keeps Next disabled.
		/// </summary>
		private InvTextBox textTargetFile;
		private InvTextBox textServer;
		private InvLabel labelServer;
		private InvButton buttonSetLogin;
		/// <summary>
		/// Servers for the selected VM type; OnESXChanged and onESXClick treat the last item as an
		/// entry that is not a server, so the code expects N stored servers to give N+1 items.
		/// </summary>
		private InvComboBox comboBoxESXList;
		private InvLabel labelTarget;
		private InvLabel labelTargetVMName;
		private InvTextBox textTargetVMName;

        
        public TargetServerControl()
        {
            InitializeComponent();                       
        }

        protected override void InitChildControls()
        {
            // Both path fields are reset on every init so a folder from an earlier pass is not
            // carried over, and the VM name starts from the source server's name.
            textServer.Text = String.Empty;
            textTargetFile.Text = String.Empty;
            textServer.Enabled = true;
            
            textTargetVMName.Text = WizardCache.Task.SourceServer.Name;
            // The activator is null unless the product activator is a ValmezoActivator; when it is
            // null, none of the licence checks below add items and the server combo stays visible.
            ValmezoActivator activator = InvApplication.ProductActivator as ValmezoActivator;
            List<Enum> items = new List<Enum>();
            
            // hide ESX if necessary
            if (activator != null && !activator.EsxEnabled)
            {
                // When ESX is not licensed, the target-server row is hidden and Vmware is added to
                // the list handed to PopulateUltraComboEditor.
                labelTarget.Visible = false;
                comboBoxESXList.Visible = false;
                items.Add(VmType.Vmware);

            }
            // hide XenServer if necessary
            if (activator != null && !activator.XenEnabled)
            {
                items.Add(VmType.XEN);
            }

            if (activator != null && activator.PerSocketEnabled)
            {
                // A per-socket licence adds all five types, whatever the two checks above added.
                items.Add(VmType.XEN);
                items.Add(VmType.Vmware);
                items.Add(VmType.QuestDvd);
                items.Add(VmType.QuestImg);
                items.Add(VmType.Azure);
            }

            ComboBoxManager.PopulateUltraComboEditor(comboVmType, typeof(VmType), items);

            // applying default
            int i;
            // Searches for the saved default VM type; if it is absent, i ends equal to Items.Count
            // and the first item is chosen. Example: with three items and no match, i = 3, so
            // SelectedIndex becomes 0.
            for (i = 0; i < comboVmType.Items.Count; i++)
            {
                if ((VmType)comboVmType.Items[i].DataValue == UserSettings.Current.DefaultVmType)
                {
                    break;
                }
            }
            if (i < comboVmType.Items.Count)
            {
                comboVmType.SelectedIndex = i;
            }
            else
            {
                comboVmType.SelectedIndex = 0;
            }

            // target ESX
            ComboBoxManager.PopulateESXCombo(comboBoxESXList, (VmType)comboVmType.Value);
            // The earlier server is restored only for ESX targets, and only when the storage holds
            // servers and the task already has one.
            if (WizardCache.Task.TargetType == MigrationTask.TargetTypeCodes.ESXServer)
            {
                if (ServerStorageManager.ServerStorage.Servers.Count > 0 && WizardCache.Task.EsxServer != null)
                {
                    for (int j = 0; j < ServerStorageManager.ServerStorage.Servers.Count; ++j)
                    {
                        // Servers are matched by address. The index is clamped when the combo has
                        // fewer items than the storage, so j = 5 with 4 items selects index 3.
                        // Every non-matching entry resets the selection to 0, so with no match the
                        // first item stays selected, while return skips that reset after a match.
                        if (ServerStorageManager.ServerStorage.Servers[j].Address == WizardCache.Task.EsxServer.Address)
                        {
                            comboBoxESXList.SelectedIndex = j >= comboBoxESXList.Items.Count ? comboBoxESXList.Items.Count - 1 : j;
                            return;
                        }
                        comboBoxESXList.SelectedIndex = 0;
                    }
                }
            }
        }

        protected override void InitEventHandlers()
        {
            // Leaving either text box pushes every field into the task through GetData, while any
            // change to the path only re-evaluates the Next button.
            textTargetFile.Leave += OnTargetFolderOrTargetNameChanged;
            textTargetVMName.Leave += OnTargetFolderOrTargetNameChanged;
            
            textTargetFile.ValueChanged += OnTargetFileChaged;
            comboVmType.ValueChanged += OnVmTypeChanged;

            comboBoxESXList.ValueChanged += OnESXChanged;
            // Before the server list drops down, onESXClick refills it if servers were added in
            // the meantime.
            comboBoxESXList.BeforeDropDown += onESXClick;
            buttonBrowse.Click += OnBrowseClicked;
            buttonSetLogin.Click += OnSetLoginClick;
        }

        public override void ApplyStyle()
        {
            base.ApplyStyle();

            // After base styling, all five field labels use the bold variant of the shared font.
            labelVmType.Font = GuiResources.HmbFont.Bold;
            labelServer.Font = GuiResources.HmbFont.Bold;
            labelTargetFile.Font = GuiResources.HmbFont.Bold;
            labelTarget.Font = GuiResources.HmbFont.Bold;
            labelTargetVMName.Font = GuiResources.HmbFont.Bold;
        }

        public override void Translate()
        {
            // labels
            labelTitle.Text = Translator.GetString(GetType(), "labelTitle");
            labelServer.Text = Translator.GetString(GetType(), "labelServer");

            // These four captions reuse MigrationPropertiesControl's translation keys, so both
            // screens show the same wording.
            labelTargetFile.Text = Translator.GetString(typeof(MigrationPropertiesControl), "labelTargetFile");
            labelVmType.Text = Translator.GetString(typeof(MigrationPropertiesControl), "labelVmType");
            labelTargetVMName.Text = Translator.GetString(typeof(MigrationPropertiesControl), "labelTargetVMName");
            labelTarget.Text = Translator.GetString(typeof(MigrationPropertiesControl), "labelTarget");

            comboVmType.Translate();

            buttonSetLogin.Text = Translator.GetString(GetType(), "buttonSetLogin");

            // tooltips
            ToolTipManager.SetToolTip(comboVmType, new InvToolTipInfo(GuiCommonStrings.GetTooltipString(GetType(), "comboVmType")));
            ToolTipManager.SetToolTip(textServer, new InvToolTipInfo(GuiCommonStrings.GetTooltipString(GetType(), "textServer")));
            ToolTipManager.SetToolTip(buttonBrowse, new InvToolTipInfo(GuiCommonStrings.GetTooltipString(GetType(), "buttonBrowse")));
        }

        #region Event handlers

        private void OnESXChanged(object sender, EventArgs e)
        {
            // The old target type and server are kept so the end of the method can tell whether
            // the target changed and the old path must be dropped.
            MigrationTask.TargetTypeCodes previousTargetType = WizardCache.Task.TargetType;
            ServerInfo prevEsxServer = WizardCache.Task.EsxServer;

            // Xen requested
            if ((VmType)comboVmType.Value == VmType.XEN)
            {
                // A XEN VM type always gives a Xen server target, whatever is selected in the
                // server combo.
                WizardCache.Task.TargetType = MigrationTask.TargetTypeCodes.XENServer;
            }
            // server selected
            else if (comboBoxESXList.SelectedIndex < comboBoxESXList.Items.Count - 1)
            {
                // Any item before the last is a real server; it gives an ESX target only for the
                // Vmware type and a shared folder otherwise. Example: with items [A, B, last],
                // index 1 gives a server target and index 2 gives a shared folder.
                WizardCache.Task.TargetType = MigrationTask.TargetTypeCodes.NetworkSharedFolder;
                // esx
                if ((VmType)comboVmType.Value == VmType.Vmware)
                {
                    WizardCache.Task.TargetType = MigrationTask.TargetTypeCodes.ESXServer;
                }
            }
            else
            {
                WizardCache.Task.TargetType = MigrationTask.TargetTypeCodes.NetworkSharedFolder;
            }

            // ESX targets get a flat target file, separate image files, VM creation and the stored
            // server at the selected index; Set login is enabled only for the other target types.
            if (WizardCache.Task.TargetType == MigrationTask.TargetTypeCodes.ESXServer && comboBoxESXList.SelectedIndex >= 0)
            {
                buttonSetLogin.Enabled = false;
                WizardCache.Task.FlatTargetFile = true;
                WizardCache.Task.CreateVm = true;
                WizardCache.Task.SeparateImageFiles = true;
                WizardCache.Task.EsxServer = ServerStorageManager.ServerStorage.Servers[comboBoxESXList.SelectedIndex];
                WizardCache.Task.SelectDefaultAdapterType();

                // After the default adapter is picked, anything other than E1000 or VMXNET is
                // replaced by E1000, so an ESX target ends with one of those two adapters.
                if (WizardCache.Task.X2VMigrationOptions.AdapterType != AdapterType.E1000 &&
                    WizardCache.Task.X2VMigrationOptions.AdapterType != AdapterType.VMXNET)
                {
                    WizardCache.Task.X2VMigrationOptions.AdapterType=AdapterType.E1000;
                }
            }
            else
            {
                buttonSetLogin.Enabled = true;
            }

            // если смена esx сервера или цель перешла с esx сервера на flat-файл и наборот, очищаем целевой файл сбрасывая его по умолчанию
            if (previousTargetType != WizardCache.Task.TargetType || prevEsxServer != null && WizardCache.Task.EsxServer != null && (prevEsxServer.Address != WizardCache.Task.EsxServer.Address))
            {
                // Because && binds tighter than ||, the path is cleared when the target type
                // changed, or when both the old and new servers exist and their addresses differ.
                // Clearing the text box also raises ValueChanged, so UpdateUI disables Next until
                // a new path is chosen.
                WizardCache.Task.TargetFolder = null;
                textTargetFile.Text = WizardCache.Task.TargetFolder;
            }
        }        

        private void OnTargetFileChaged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void OnTargetFolderOrTargetNameChanged(object sender, EventArgs e)
        {
            GetData();
        }

        private void OnSetLoginClick(object sender, EventArgs e)
        {
            // Credentials reach the task only on OK; cancelling keeps the earlier values.
            TargetServerLoginForm frm = new TargetServerLoginForm(WizardCache.Task);

            if (frm.ShowDialog() == DialogResult.OK)
            {
                WizardCache.Task.UseRemoteLogin = frm.UseLogin;
                WizardCache.Task.RemoteUserName = frm.UserName;
                WizardCache.Task.RemotePassword = frm.Password;
            }
        }

        private void OnVmTypeChanged(object sender, EventArgs e)
        {
            if (comboVmType.Value != null)
            {
                // The chosen type is saved at once, so InitChildControls preselects it next time.
                UserSettings.Current.DefaultVmType = (VmType) this.comboVmType.Value;
                UserSettings.Current.Save();

                // The server list depends on the VM type, so it is rebuilt before the target type
                // is recomputed; for Vmware the selection left by PopulateESXCombo is kept, and
                // other types reset to the first item.
                ComboBoxManager.PopulateESXCombo(comboBoxESXList, (VmType) comboVmType.Value);
                if ((VmType) comboVmType.Value == VmType.Vmware)
                {
                    WizardCache.Task.FlatTargetFile = true;
                    OnESXChanged(sender, e);
                }
                else
                {
                    comboBoxESXList.SelectedIndex = 0;
                    OnESXChanged(sender, e);
                }
            }            
        }
        
        private void OnBrowseClicked(object sender, EventArgs e)
        {
            // for proper Target Type
            GetData();

            // Errors from any browse dialog are logged and shown in a message box instead of
            // propagating.
            try
            {
                // Shared-folder targets fill both the server and folder boxes; textServer is
                // read-only and hidden in the designer.
                if (WizardCache.Task.TargetType == MigrationTask.TargetTypeCodes.NetworkSharedFolder)
                {
                    OpenNetworkFolderForm frm = new OpenNetworkFolderForm();
                    var targetServer = WizardCache.Task.TargetServer;
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        textServer.Text = frm.Server;
                        textTargetFile.Text = frm.FolderName;
                    }
                } // if (WizardCache.Task.TargetType == MigrationTask.TargetTypeCodes.NetworkSharedFolder)
                else if (WizardCache.Task.TargetType == MigrationTask.TargetTypeCodes.ESXServer)
                {
                    // Browsing needs an index inside the stored list; the server itself is then
                    // taken from the list filtered by type, ServerInfo here and XenServerInfo in
                    // the Xen branch.
                    if (comboBoxESXList.SelectedIndex >= 0 && comboBoxESXList.SelectedIndex < ServerStorageManager.ServerStorage.Servers.Count)
                    {
                        var esxServer = ServerStorageManager.ServerStorage.ServersByType(typeof(ServerInfo))[comboBoxESXList.SelectedIndex];
                        OpenEsxFolderForm frm = new OpenEsxFolderForm(esxServer, WizardCache.Task);
                        if (frm.ShowDialog(this) == DialogResult.OK)
                        {
                            textTargetFile.Text = frm.FileName;
                        }
                    }
                }
                else if (WizardCache.Task.TargetType == Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTask.TargetTypeCodes.XENServer)
                {
                    if (comboBoxESXList.SelectedIndex >= 0 && comboBoxESXList.SelectedIndex < Dravelin.SharedCore.Esx.ServerStorageManager.ServerStorage.Servers.Count)
                    {
                        var xenServer = Dravelin.SharedCore.Esx.ServerStorageManager.ServerStorage.ServersByType(typeof(XenServerInfo))[comboBoxESXList.SelectedIndex];
                        OpenXenFolderForm frm = new OpenXenFolderForm(xenServer, WizardCache.Task);
                        if (frm.ShowDialog(this) == DialogResult.OK)
                        {
                            textTargetFile.Text = frm.FileName;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Dravelin.SharedCore.Common.Log.Error(exc);
                InvMessageBox.ShowError(this,exc.Message);
            }
        }
        
        private void onESXClick(object sender, EventArgs e)
        {
            // check if was any updateds for ESX
            if (ServerStorageManager.ServerStorage.Servers.Count > comboBoxESXList.Items.Count - 1)
            {
                ComboBoxManager.PopulateESXCombo(comboBoxESXList, (VmType)comboVmType.Value);
            }
        }
       
        #endregion        
        
        public override void UpdateUI()
        {
            // Next requires both a non-empty target path and a value in the server combo.
            if (!String.IsNullOrEmpty(textTargetFile.Text) && comboBoxESXList.Value != null)
                WizardCache.Buttons.Next.Enabled = true;
            else
                WizardCache.Buttons.Next.Enabled = false;
        }

        public override void UpdateContent()
        {
            base.UpdateContent();
            // The VM name is reset to the source server's name on each content update, replacing
            // any name typed earlier.
            textTargetVMName.Text = WizardCache.Task.SourceServer.Name;
        }

        private void GetData()
        {
            // OnESXChanged runs first so TargetType is current; if it clears TargetFolder, the
            // next line sets it again from the text box.
            OnESXChanged (null,null);
            WizardCache.Task.TargetFolder = textTargetFile.Text;
            WizardCache.Task.TargetVMName = textTargetVMName.Text;   
            WizardCache.Task.X2VMigrationOptions.VmType = (VmType)comboVmType.Value;
        }

        public override void NextAction()
        {
            // Fields are copied again here because the user may not have left a text box, in which
            // case the Leave handlers have not run.
            WizardCache.Task.TargetVMName = textTargetVMName.Text;  
            WizardCache.Task.X2VMigrationOptions.VmType = (VmType)comboVmType.Value;   
            WizardCache.Task.TargetFolder = textTargetFile.Text;

            if (WizardCache.Task.TargetType == MigrationTask.TargetTypeCodes.NetworkSharedFolder)
            {
                var checker = new NetworkFileChecker();
            }

            // The selected server is resolved again from the type-filtered list and replaces the
            // entry OnESXChanged took from the full list.
            if (WizardCache.Task.TargetType == MigrationTask.TargetTypeCodes.ESXServer && comboBoxESXList.SelectedIndex >= 0)
            {
                WizardCache.Task.EsxServer = ServerStorageManager.ServerStorage.ServersByType(typeof(ServerInfo))[comboBoxESXList.SelectedIndex];
            }

            if (WizardCache.Task.TargetType == MigrationTask.TargetTypeCodes.XENServer && comboBoxESXList.SelectedIndex >= 0)
            {
                // Xen servers are stored in the same EsxServer property as ESX servers.
                WizardCache.Task.EsxServer = ServerStorageManager.ServerStorage.ServersByType(typeof(XenServerInfo))[comboBoxESXList.SelectedIndex];
            }

            // Is used for auto hal detection
            if (WizardCache.Task.SourceServer.HalType == HalType.Undefined && WizardCache.Task.HasDisksForOsMigration)
            {
                // Hal detection
                ComputerResourcesTaker.GetHalType(WizardCache.Task.SourceServer);
                // Detection runs only when the HAL type is undefined and there are disks for OS
                // migration; if it stays undefined, an HmbException with a translated message is
                // thrown.
                if (WizardCache.Task.SourceServer.HalType == HalType.Undefined)
                {
                    throw new HmbException(Translator.GetString("ME_UndefinedHalType"));
                }
            }
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on explicit disposal; base disposal runs in
			// both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.labelTargetFile = new Dravelin.SharedGui.Forms.InvLabel();
            this.buttonBrowse = new Dravelin.SharedGui.Forms.InvButton();
            this.comboVmType = new Dravelin.SharedGui.Forms.InvComboBox();
            this.textTargetFile = new Dravelin.SharedGui.Forms.InvTextBox();
            this.textServer = new Dravelin.SharedGui.Forms.InvTextBox();
            this.labelServer = new Dravelin.SharedGui.Forms.InvLabel();
            this.buttonSetLogin = new Dravelin.SharedGui.Forms.InvButton();
            this.comboBoxESXList = new Dravelin.SharedGui.Forms.InvComboBox();
            this.labelTarget = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelTargetVMName = new Dravelin.SharedGui.Forms.InvLabel();
            this.textTargetVMName = new Dravelin.SharedGui.Forms.InvTextBox();
            this.labelVmType = new Dravelin.SharedGui.Forms.InvLabel();
            ((System.ComponentModel.ISupportInitialize)(this.comboVmType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textTargetFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textServer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxESXList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textTargetVMName)).BeginInit();
            this.SuspendLayout();
            // 
            // labelTargetFile
            // 
            this.labelTargetFile.Location = new System.Drawing.Point(30, 163);
            this.labelTargetFile.Name = "labelTargetFile";
            this.labelTargetFile.Size = new System.Drawing.Size(99, 15);
            this.labelTargetFile.TabIndex = 2;
            this.labelTargetFile.Text = "labelTargetFolder";
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(398, 158);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(22, 22);
            this.buttonBrowse.TabIndex = 4;
            this.buttonBrowse.Text = "...";
            // 
            // comboVmType
            // 
            this.comboVmType.Location = new System.Drawing.Point(135, 108);
            this.comboVmType.Name = "comboVmType";
            this.comboVmType.Size = new System.Drawing.Size(257, 21);
            this.comboVmType.TabIndex = 1;
            this.comboVmType.Text = "comboVmType";
            // 
            // textTargetFile
            // 
            this.textTargetFile.Location = new System.Drawing.Point(135, 160);
            this.textTargetFile.Name = "textTargetFile";
            this.textTargetFile.Size = new System.Drawing.Size(257, 21);
            this.textTargetFile.TabIndex = 3;
            this.textTargetFile.Text = "textTargetFile";
            // 
            // textServer
            // 
            this.textServer.Location = new System.Drawing.Point(135, 243);
            this.textServer.Name = "textServer";
            this.textServer.ReadOnly = true;
            this.textServer.Size = new System.Drawing.Size(130, 21);
            this.textServer.TabIndex = 6;
            this.textServer.Text = "textTargetServer";
            this.textServer.Visible = false;
            // 
            // labelServer
            // 
            this.labelServer.Location = new System.Drawing.Point(36, 246);
            this.labelServer.Name = "labelServer";
            this.labelServer.Size = new System.Drawing.Size(93, 15);
            this.labelServer.TabIndex = 5;
            this.labelServer.Text = "labelTargetServer";
            this.labelServer.Visible = false;
            // 
            // buttonSetLogin
            // 
            this.buttonSetLogin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSetLogin.Location = new System.Drawing.Point(271, 241);
            this.buttonSetLogin.Name = "buttonSetLogin";
            this.buttonSetLogin.Size = new System.Drawing.Size(121, 22);
            this.buttonSetLogin.TabIndex = 7;
            this.buttonSetLogin.Text = "buttonSetLogin";
            // 
            // comboBoxESXList
            // 
            this.comboBoxESXList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxESXList.Location = new System.Drawing.Point(135, 134);
            this.comboBoxESXList.Name = "comboBoxESXList";
            this.comboBoxESXList.Nullable = false;
            this.comboBoxESXList.Size = new System.Drawing.Size(257, 21);
            this.comboBoxESXList.TabIndex = 1;
            // 
            // labelTarget
            // 
            this.labelTarget.Location = new System.Drawing.Point(30, 137);
            this.labelTarget.Name = "labelTarget";
            this.labelTarget.Size = new System.Drawing.Size(99, 15);
            this.labelTarget.TabIndex = 9;
            this.labelTarget.Text = "labelTarget";
            // 
            // labelTargetVMName
            // 
            this.labelTargetVMName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTargetVMName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelTargetVMName.Location = new System.Drawing.Point(30, 213);
            this.labelTargetVMName.Name = "labelTargetVMName";
            this.labelTargetVMName.Size = new System.Drawing.Size(99, 14);
            this.labelTargetVMName.TabIndex = 13;
            this.labelTargetVMName.Text = "labelTargetVMName";
            // 
            // textTargetVMName
            // 
            this.textTargetVMName.Location = new System.Drawing.Point(135, 210);
            this.textTargetVMName.Name = "textTargetVMName";
            this.textTargetVMName.Size = new System.Drawing.Size(257, 21);
            this.textTargetVMName.TabIndex = 12;
            // 
            // labelVmType
            // 
            this.labelVmType.Location = new System.Drawing.Point(30, 111);
            this.labelVmType.Name = "labelVmType";
            this.labelVmType.Size = new System.Drawing.Size(99, 15);
            this.labelVmType.TabIndex = 0;
            this.labelVmType.Text = "labelVmType";
            // 
            // TargetServerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.labelTargetVMName);
            this.Controls.Add(this.textTargetVMName);
            this.Controls.Add(this.labelTarget);
            this.Controls.Add(this.buttonSetLogin);
            this.Controls.Add(this.textServer);
            this.Controls.Add(this.labelServer);
            this.Controls.Add(this.textTargetFile);
            this.Controls.Add(this.comboBoxESXList);
            this.Controls.Add(this.labelVmType);
            this.Controls.Add(this.comboVmType);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.labelTargetFile);
            this.Name = "TargetServerControl";
            this.Controls.SetChildIndex(this.labelTargetFile, 0);
            this.Controls.SetChildIndex(this.buttonBrowse, 0);
            this.Controls.SetChildIndex(this.comboVmType, 0);
            this.Controls.SetChildIndex(this.labelVmType, 0);
            this.Controls.SetChildIndex(this.comboBoxESXList, 0);
            this.Controls.SetChildIndex(this.textTargetFile, 0);
            this.Controls.SetChildIndex(this.labelServer, 0);
            this.Controls.SetChildIndex(this.textServer, 0);
            this.Controls.SetChildIndex(this.buttonSetLogin, 0);
            this.Controls.SetChildIndex(this.labelStepsCounter, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.labelTarget, 0);
            this.Controls.SetChildIndex(this.textTargetVMName, 0);
            this.Controls.SetChildIndex(this.labelTargetVMName, 0);
            ((System.ComponentModel.ISupportInitialize)(this.comboVmType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textTargetFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textServer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxESXList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textTargetVMName)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
