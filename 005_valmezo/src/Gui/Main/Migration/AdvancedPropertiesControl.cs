/*
 * Edits the advanced options of one MigrationTask on four tabs: disks, VM, migration and login.
 * SetData takes the task and the caller's DisksGridControl, works out which run and stop options
 * are allowed, and loads the task's values into the controls; the button handlers open sub-dialogs
 * that write their results straight into the task. The host calls OnClosing with the dialog result
 * before GetData: it settles the flat-image versus resize-down conflict and checks the remote user
 * name, returning false to keep the dialog open. GetData copies control state back into the same
 * task object and returns it. Active switches the whole control between editable and read-only.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dravelin.Valmezo.Client.Gui.Misc.Forms;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.Valmezo.Client.Gui.Misc.Controls;
using Dravelin.Valmezo.Client.Gui.Main.Preferences;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Forms.Specialized.Tips;
using Dravelin.Valmezo.Client.Common.Objects.PE;
using Dravelin.SharedCore.Tools;

namespace Dravelin.Valmezo.Client.Gui.Main.Migration
{
    internal partial class AdvancedPropertiesControl : InvUserControl
    {
        #region Private Fields
        /// <summary>
        /// Starts true. Outside profile mode, SetData clears it for collect tasks and for targets
        /// other than ESX or XEN servers. It decides whether checkRunVm can be enabled and whether
        /// GetData writes RunVm back.
        /// </summary>
        private bool allowRunVm = true;
        /// <summary>
        /// Cleared only for collect tasks outside profile mode. While false, checkTurnSourceOff is
        /// disabled and shown unchecked, and GetData leaves task.StopSource as it was.
        /// </summary>
        private bool allowTurnSourceOff = true;
        /// <summary>
        /// Backing value of Active. TranslateButtonCancel reads it to choose between the Cancel and
        /// Close captions.
        /// </summary>
        private bool active = true;
        /// <summary>
        /// Assigned by SetData. The handlers and GetData use it without a null check, so SetData
        /// has to run before the user can interact.
        /// </summary>
        private MigrationTask task;
        /// <summary>
        /// Disks grid owned by the caller. OnClosing asks it about resize-down disks and stores the
        /// final flat-image choice in it.
        /// </summary>
        private DisksGridControl gridControl;
        /// <summary>
        /// Copied from the task in SetData. OnLoad, OnClosing and GetData use it to decide whether
        /// the migration options grid is shown, updated and read back.
        /// </summary>
        private bool hasDisksForOsMigration;
        /// <summary>
        /// Profile mode. In this mode run-VM handling is skipped, the uninstall and service buttons
        /// are hidden, and GetData leaves the profile name alone.
        /// </summary>
        private bool useProfileTask = false;
        /// <summary>
        /// Adapter held by the combo at the end of SetData. GetData compares the current selection
        /// against it to detect a user change.
        /// </summary>
        private AdapterType firstAdapterType;
        #endregion

        #region Constructor
        public AdvancedPropertiesControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Write-only. Set it before SetData and before the control loads, because both branch on
        /// the stored value.
        /// </summary>
        public bool UseProfileTask
        {
            set
            {
                useProfileTask = value;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Exposes the dialog buttons so the hosting form can register them as its cancel and
        /// accept buttons. The designer already gives buttonOK the result OK and buttonCancel the
        /// result Cancel.
        /// </summary>
        public InvButton CancelButton
        {
            get { return buttonCancel; }
        }

        public InvButton AcceptButton
        {
            get { return buttonOK; }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Prepares the migration options grid. SetData later fills it with the HAL type, VM type
        /// and physical disks.
        /// </summary>
        protected override void InitChildControls()
        {
            migrationOptionsGridControl.Initialize();
        }

        /// <summary>
        /// tabPageVM.VisibleChanged stands in for a tab-change event. Together with the run-VM and
        /// install-tools checkboxes, it routes to ShowWarningOnInstallingVMWareTools.
        /// </summary>
        protected override void InitEventHandlers()
        {
            buttonHelp.Click += new EventHandler(OnHelpClicked);
            tabPageVM.VisibleChanged += new EventHandler(OnTabSelectionChange);
            buttonEditVmSettings.Click += new EventHandler(OnVmSettingsClick);
            buttonHelpAutoLogin.Click += new EventHandler(onHelpAutoLoginClicked);
            buttonHelpVmWareTools.Click += new EventHandler(onHelpVmWareToolsClicked);
            buttonScripts.Click += new EventHandler(onButtonScriptsClicked);
            checkCreateVmDescriptor.CheckedChanged += new EventHandler(OnCheckCreateVmDescriptorChanged);
            buttonAutoLogonLogin.Click += new EventHandler(onButtonAutoLogonLoginClicked);
            checkUseRemoteLogin.CheckedChanged += new EventHandler(onUseRemoteLoginChanged);
            buttonUninstall.Click += new EventHandler(onButtonUninstallClicked);
            buttonSrvManager.Click += new EventHandler(onServiceSettingsClick);
            checkInstallVmTools.CheckedChanged += new EventHandler(OnInstallVMToolsChanged);
            checkRunVm.CheckedChanged += new EventHandler(OnRunVMChanged);
        }

        /// <summary>
        /// The multi-line checkbox texts are top-aligned so wrapped labels start level with the
        /// check mark, which the designer places at the top left.
        /// </summary>
        public override void ApplyStyle()
        {
            base.ApplyStyle();
            labelAdapterType.Font = GuiResources.HmbFont.Bold;
            buttonHelp.Font = GuiResources.HmbFont.BoldBig;
            checkFlatImageFile.Appearance.TextVAlign = Infragistics.Win.VAlign.Top;
            checkSeparateVolumeFiles.Appearance.TextVAlign = Infragistics.Win.VAlign.Top;
            checkBadSectors.Appearance.TextVAlign = Infragistics.Win.VAlign.Top;
            checkCreateVmDescriptor.Appearance.TextVAlign = Infragistics.Win.VAlign.Top;
            checkAutoLogon.Appearance.TextVAlign = Infragistics.Win.VAlign.Top;
            checkTurnSourceOff.Appearance.TextVAlign = Infragistics.Win.VAlign.Top;
            checkRunVm.Appearance.TextVAlign = Infragistics.Win.VAlign.Top;
            checkInstallVmTools.Appearance.TextVAlign = Infragistics.Win.VAlign.Top;
            checkHotFixes.Appearance.TextVAlign = Infragistics.Win.VAlign.Top;
            checkTryHotFinal.Appearance.TextVAlign = Infragistics.Win.VAlign.Top;
        }

        /// <summary>
        /// Some keys are borrowed from MigrationPropertiesControl and TargetServerLoginForm. This
        /// method resets checkInstallVmTools to its generic text, so calling it after SetData would
        /// undo the XEN wording that SetData applies.
        /// </summary>
        public override void Translate()
        {
            this.tabPageDisks.Tab.Text = Translator.GetString(this.GetType(), "tabPageDisks");
            this.tabPageVM.Tab.Text = Translator.GetString(this.GetType(), "tabPageVM");
            this.tabPageMigration.Tab.Text = Translator.GetString(this.GetType(), "tabPageMigration");
            this.tabPageLogin.Tab.Text = Translator.GetString(this.GetType(), "tabPageLogin");
            labelAdapterType.Text = Translator.GetString(this.GetType(), "labelAdapterType");
            checkFlatImageFile.Text = Translator.GetString(this.GetType(), "checkFlatImageFile");
            checkCreateVmDescriptor.Text = Translator.GetString(this.GetType(), "checkCreateVmDescriptor");
            checkInstallVmTools.Text = Translator.GetString(this.GetType(), "checkInstallVmTools");
            checkSeparateVolumeFiles.Text = Translator.GetString(this.GetType(), "checkSeparateVolumeFiles");
            checkBadSectors.Text = Translator.GetString(this.GetType(), "checkBadSectors");
            buttonEditVmSettings.Text = Translator.GetString(this.GetType(), "buttonEditVmSettings");
            // Re-translates the combo's item texts, not only the control's own text.
            comboAdapterType.Translate();
            buttonSrvManager.Text = Translator.GetString(typeof(MigrationPropertiesControl), "SrvManager");
            buttonUninstall.Text = Translator.GetString(this.GetType(), "uninstallSoftware");
            buttonScripts.Text = Translator.GetString(this.GetType(), "buttonAdjustScripts");
            buttonOK.Text = GuiCommonStrings.GetButtonName("OK");

            checkAutoLogon.Text = Translator.GetString(this.GetType(), "checkAutoLogon");
            checkRunVm.Text = Translator.GetString(this.GetType(), "checkRunVm");
            checkTurnSourceOff.Text = Translator.GetString(this.GetType(), "checkTurnSourceOff");
            checkHotFixes.Text = Translator.GetString(this.GetType(), "checkHotFixes");
            checkTryHotFinal.Text = Translator.GetString(this.GetType(), "checkTryHotFinal");
            buttonAutoLogonLogin.Text = Translator.GetString(this.GetType(), "buttonAutoLogonLogin");
            // The cancel caption depends on the active state, so it goes through the shared helper
            // that Active also calls.
            TranslateButtonCancel();

            labelUserName.Text = Translator.GetString(typeof(TargetServerLoginForm), "labelUserName");
            labelPassword.Text = Translator.GetString(typeof(TargetServerLoginForm), "labelPassword");
            checkUseRemoteLogin.Text = Translator.GetString(typeof(TargetServerLoginForm), "checkUseRemoteLogin");

            ToolTipManager.SetToolTip(comboAdapterType, new InvToolTipInfo(GuiCommonStrings.GetTooltipString(typeof(MigrationPropertiesControl), "comboAdapterType")));

        }

        private void TranslateButtonCancel()
        {
            // Shows Close in read-only mode, where there are no edits to cancel.
            buttonCancel.Text = GuiCommonStrings.GetButtonName(active ? "Cancel" : "Close");
        }

        /// <summary>
        /// Clearing the checkbox also empties both text boxes, so hidden credentials are not kept
        /// in the fields. GetData writes empty strings in that case anyway.
        /// </summary>
        private void onUseRemoteLoginChanged(object sender, EventArgs e)
        {
            if (checkUseRemoteLogin.Checked == false)
            {
                textUserName.Text = textPassword.Text = "";

                labelPassword.Enabled = labelUserName.Enabled = textUserName.Active = textPassword.Active = false;
            }
            else
            {
                labelPassword.Enabled = labelUserName.Enabled = textUserName.Active = textPassword.Active = true;
            }
        }

        /// <summary>
        /// The balloon is anchored to the checkbox it explains; the string selects the tip content.
        /// </summary>
        private void onHelpAutoLoginClicked(object sender, EventArgs e)
        {
            BalloonTip tip = new BalloonTip(checkAutoLogon, "AutoLogin");
            tip.Show(true);
        }

        private void onHelpVmWareToolsClicked(object sender, EventArgs e)
        {
            BalloonTip tip = new BalloonTip(checkInstallVmTools, "InstallVmWareTools");
            tip.Show(true);
        }

        private void onServiceSettingsClick(object sender, EventArgs e)
        {
            // The dialog result is ignored here. Any change to task.ServiceManager is left to the
            // form itself.
            ServiceManagerForm form = new ServiceManagerForm(task.ServiceManager);
            form.ShowDialog();
        }

        /// <summary>
        /// Only OK changes the task. OK with login enabled stores a new InvLogin, OK without it
        /// clears the auto-logon login, and Cancel keeps the existing value.
        /// </summary>
        private void onButtonAutoLogonLoginClicked(object sender, EventArgs e)
        {
            AutoLogonLoginForm form = new AutoLogonLoginForm(task);
            if (form.ShowDialog() == DialogResult.OK)
            {
                if (form.UseLogin)
                {
                    InvLogin login = new InvLogin(form.UserName, form.Password);
                    task.AutoLogonLogin = login;
                }
                else
                {
                    task.AutoLogonLogin = null;
                }
            }
        }

        private void onButtonUninstallClicked(object sender, EventArgs e)
        {
            UninstallForm form;
            // Opened against the source server; the result is not used.
            form = new UninstallForm(task.SourceServer);
            form.ShowDialog();
        }

        /// <summary>
        /// Each package is cloned so the form edits only copies. On OK the copied list replaces
        /// task.Scripts; on Cancel the task still holds the untouched originals.
        /// </summary>
        private void onButtonScriptsClicked(object sender, EventArgs e)
        {
            List<ScriptPackage> newScripts = new List<ScriptPackage>();
            foreach (ScriptPackage scriptPackage in task.Scripts)
            {
                newScripts.Add(scriptPackage.Clone() as ScriptPackage);
            }
            using (ScriptsAdjustForm form = new ScriptsAdjustForm(newScripts))
            {
                form.Initialize();
                if (form.ShowDialog() == DialogResult.OK)
                {
                    task.Scripts = newScripts;
                }
            }
        }

        /// <summary>
        /// Relies on hasDisksForOsMigration and useProfileTask already being set, so SetData and
        /// UseProfileTask must come before the control loads.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!hasDisksForOsMigration)
            {
                migrationOptionsGridControl.Visible = false;
                buttonUninstall.Enabled = false;
            }

            if (useProfileTask)
            {
                buttonUninstall.Visible = false;
                buttonSrvManager.Visible = false;
                // The scripts button takes the uninstall button's slot, so no gap is left at the
                // top of the button column.
                buttonScripts.Location = buttonUninstall.Location;
            }
            buttonHelp.Visible = hasDisksForOsMigration;
        }

        private void OnHelpClicked(object sender, EventArgs e)
        {
            BalloonTip tip = new BalloonTip(buttonHelp, "SetupFolders");
            tip.Show(true);
        }

        /// <summary>
        /// Returns true unless OK was pressed with remote login checked and an empty user name. In
        /// that case it switches to the Login tab, warns, and returns false so the host can keep
        /// the dialog open. Any other dialog result skips every check.
        /// </summary>
        public bool OnClosing(DialogResult dialogResult)
        {
            bool result = true;
            if (dialogResult == DialogResult.OK)
            {
                // A sparse image combined with disks marked for resize-down triggers a tip. Yes
                // resets the resize-down and keeps the image sparse; any other answer forces the
                // image to flat.
                if (checkFlatImageFile.Checked == false && gridControl.HasResizeDown())
                {
                    if (TipForm.ShowTip("FlatToSparseIfResizeDown", true) == DialogResult.Yes)
                    {
                        gridControl.ResetResizeDown();
                        checkFlatImageFile.Checked = false;
                    }
                    else
                    {
                        checkFlatImageFile.Checked = true;
                    }
                }

                if (hasDisksForOsMigration)
                {
                    migrationOptionsGridControl.UpdateDataSource();
                }
                // Set after the conflict above is resolved, so the grid receives the final choice.
                gridControl.ImageIsFlat = checkFlatImageFile.Checked;

                if (checkUseRemoteLogin.Checked == true)
                {
                    // Trims the text box in place, so GetData later reads the trimmed name. For
                    // example, "  " becomes "" and fails the check.
                    if (string.IsNullOrEmpty(textUserName.Text = textUserName.Text.Trim()))
                    {
                        tabOptions.SelectedTab = tabPageLogin.Tab;
                        InvMessageBox.ShowWarning(this, Translator.GetString(this.GetType(), "messageUsernameRequired"));
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Run-VM, install-tools and VM-tab visibility changes all go through the same consistency
        /// check.
        /// </summary>
        protected void OnRunVMChanged(object sender, EventArgs e)
        {
            ShowWarningOnInstallingVMWareTools();
        }

        protected void OnInstallVMToolsChanged(object sender, EventArgs e)
        {
            ShowWarningOnInstallingVMWareTools();
        }

        protected void OnTabSelectionChange(object sender, EventArgs e)
        {
            ShowWarningOnInstallingVMWareTools();
        }


        /// <summary>
        /// The form fills a fresh VmOptions. On OK, the source-side MAC and TCP/IP options are
        /// copied by index from the old NICs. The loop stops at the old count, at MaxNicCount, or
        /// at the new count. For example, 3 old NICs and 2 new ones copy indexes 0 and 1, then
        /// break at 2. Cancel leaves task.VmOptions unchanged.
        /// </summary>
        protected void OnVmSettingsClick(object sender, EventArgs e)
        {
            VirtualMachinePropertiesForm form = new VirtualMachinePropertiesForm(!useProfileTask);
            form.Initialize();
            // Passes on the read-only state so the form cannot edit a task this control shows as
            // read-only.
            form.Active = Active;
            form.SetData(task);
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                VmOptions newVmOptions = new VmOptions();
                form.GetData(ref newVmOptions);
                for (int i = 0; i < task.VmOptions.Nics.Count && i < VmOptions.MaxNicCount; i++)
                {
                    if (i >= newVmOptions.Nics.Count)
                    {
                        break;
                    }

                    newVmOptions.Nics[i].sourceServerMac = task.VmOptions.Nics[i].sourceServerMac;
                    newVmOptions.Nics[i].SourceServerTcpIpOptions = task.VmOptions.Nics[i].SourceServerTcpIpOptions;
                }
                task.VmOptions = newVmOptions;
            }
        }

        /// <summary>
        /// Enables the VM-dependent options only while a VM descriptor is created. Run VM
        /// additionally needs allowRunVm and is left alone in profile mode. SetData also calls this
        /// directly with null arguments.
        /// </summary>
        protected void OnCheckCreateVmDescriptorChanged(object sender, EventArgs e)
        {
            checkAutoLogon.Enabled = checkCreateVmDescriptor.Checked;
            checkInstallVmTools.Enabled = checkCreateVmDescriptor.Checked;
            if ((useProfileTask == false))
            {
                checkRunVm.Enabled = checkCreateVmDescriptor.Checked & allowRunVm;
            }
            buttonEditVmSettings.Enabled = checkCreateVmDescriptor.Checked;

            // Only the XEN, VServer, HyperV and OpenSource types keep the tools option. Rechecking
            // the descriptor box restores the task's stored InstallVmwareTools value and drops any
            // unsaved toggle. Every other type forces the option off and disables it.
            if (task.X2VMigrationOptions.VmType == VmType.XEN || task.X2VMigrationOptions.VmType == VmType.VServer || task.X2VMigrationOptions.VmType == VmType.HyperV || task.X2VMigrationOptions.VmType == VmType.OpenSource)
            {
                checkInstallVmTools.Enabled = checkCreateVmDescriptor.Checked;
                checkInstallVmTools.Checked = task.InstallVmwareTools;
            }
            else
            {
                checkInstallVmTools.Checked = false;
                checkInstallVmTools.Enabled = false;
            }
        }

        /// <summary>
        /// Collects adapters to hide based on each OS-bearing source disk. A Win2K disk excludes
        /// AMDPCNetII; otherwise an x64 disk excludes IntelPro1000. For example, a source with one
        /// 64-bit non-Win2K system disk loses IntelPro1000 from the list. The list is then filtered
        /// by the target VM type.
        /// </summary>
        private void UpdateAdapterCombo()
        {
            List<AdapterType> excludedAdapters = new List<AdapterType>();
            if (task.SourceServer != null)
            {
                foreach (LogicalDisk ld in task.SourceServer.DisksWithOs)
                {
                    if (ld.OsInfo.Version == OsVersion.Win2K || ld.OsInfo.Version == OsVersion.Win2K)
                    {
                        excludedAdapters.Add(AdapterType.AMDPCNetII);
                    }
                    else if (ld.OsInfo.OsArchitecture == OsArchitecture.x64)
                    {
                        excludedAdapters.Add(AdapterType.IntelPro1000);
                    }
                }
            }
            ComboBoxManager.PopulateAdapterCombo(comboAdapterType, task.X2VMigrationOptions.VmType, excludedAdapters);
            comboAdapterType.Translate();
        }

        /// <summary>
        /// Loads the task into the controls and must run before the user interacts. For example, a
        /// collect task to an ESX server disables both run-VM and turn-source-off. A non-collect
        /// task to a XEN server leaves both allowed.
        /// </summary>
        public void SetData(MigrationTask data, DisksGridControl disksGridControl)
        {
            task = data;
            // In profile mode this block is skipped, so allowRunVm stays true and checkRunVm keeps
            // its designer state.
            if (!useProfileTask)
            {
                if (task.TaskType == MigrationTask.TaskScheduleType.Collect)
                {
                    allowRunVm = allowTurnSourceOff = false;
                }

                if (task.TargetType != MigrationTask.TargetTypeCodes.ESXServer &&
                    task.TargetType != MigrationTask.TargetTypeCodes.XENServer)
                {
                    allowRunVm = false;
                }
                checkRunVm.Enabled = allowRunVm;
            }

            checkTurnSourceOff.Enabled = allowTurnSourceOff;

            // XEN targets get different wording for the tools checkbox.
            if (task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
            {
                checkInstallVmTools.Text = Translator.GetString(this.GetType(), "checkInstallXenTools");
            }

            UpdateAdapterCombo();

            gridControl = disksGridControl;
            hasDisksForOsMigration = task.HasDisksForOsMigration;

            checkFlatImageFile.Checked = task.FlatTargetFile;
            comboAdapterType.Value = task.X2VMigrationOptions.AdapterType;
            checkCreateVmDescriptor.Checked = task.CreateVm;
            checkBadSectors.Checked = task.BadsectorsSkip;
            checkAutoLogon.Checked = task.AutoLogon;

            if (!useProfileTask)
            {
                // The & with the allow flags shows a disallowed option as unchecked even if the
                // task has it set. GetData then skips writing it, so the stored task value
                // survives.
                checkRunVm.Checked = task.RunVm & allowRunVm;
            }
            checkTurnSourceOff.Checked = task.StopSource & allowTurnSourceOff;
            checkSeparateVolumeFiles.Checked = task.SeparateImageFiles;

            // Remote login is shown as on only when the flag is set and both stored strings are
            // non-null; otherwise the fields are disabled and emptied.
            if (task.UseRemoteLogin && task.RemoteUserName != null && task.RemotePassword != null)
            {
                labelPassword.Enabled = labelUserName.Enabled = textUserName.Active = textPassword.Active = true;
                checkUseRemoteLogin.Checked = true;
                textUserName.Text = task.RemoteUserName;
                textPassword.Text = task.RemotePassword;
            }
            else
            {
                labelPassword.Enabled = labelUserName.Enabled = textUserName.Active = textPassword.Active = false;
                checkUseRemoteLogin.Checked = false;
                textUserName.Text = "";
                textPassword.Text = "";
            }
            checkHotFixes.Checked = task.UninstallHotFixes;
            // The grid is fed only when the source has OS disks, matching the visibility rule in
            // OnLoad.
            if (hasDisksForOsMigration)
            {
                migrationOptionsGridControl.SourceHalType = task.SourceServer.HalType;
                migrationOptionsGridControl.TargetVmType = task.X2VMigrationOptions.VmType;
                migrationOptionsGridControl.PhysicalDisks = task.SourceServer.PhysicalDisks;
            }

            var vmType = task.X2VMigrationOptions.VmType;
            // XEN and OpenSource targets lock the flat-image choice to the value loaded from the
            // task.
            if (vmType == VmType.XEN || vmType == VmType.OpenSource)
            {
                checkFlatImageFile.Enabled = false;
            }
            else
            {
                checkFlatImageFile.Enabled = true;
            }

            // Runs the dependency logic directly, because assigning
            // checkCreateVmDescriptor.Checked earlier may have left its value unchanged and raised
            // no event.
            OnCheckCreateVmDescriptorChanged(this, null);
            UpdateAdapterCombo();
            // Captured after the final repopulation, so it reflects what the combo holds when
            // loading ends.
            if (comboAdapterType.Value != null)
            {
                firstAdapterType = (AdapterType)comboAdapterType.Value;
            }
            // Uninstall and service management are disabled for this source computer type.
            if(task.SourceServer is InvComputerPE)
            {
                buttonUninstall.Enabled = false;
                buttonSrvManager.Enabled = false;
            }
            checkTryHotFinal.Checked = task.TryUseHotFinal;
        }
        /// <summary>
        /// Applies only when the VM type is not OpenSource, the VM tab is the active tab of
        /// tabOptions, tools are to be installed, and the VM is not set to run. In that case it
        /// checks run-VM itself and shows a tip. For example, ticking install tools on the VM tab
        /// with run-VM off turns run-VM on.
        /// </summary>
        protected void ShowWarningOnInstallingVMWareTools()
        {
            if(task.X2VMigrationOptions.VmType != VmType.OpenSource)
            {
                if((ultraTabSharedControlsPage1.TabControl.ActiveTab != null) && ultraTabSharedControlsPage1.TabControl.ActiveTab.Equals(tabPageVM.Tab)
                    && checkInstallVmTools.Checked && !checkRunVm.Checked)
                {
                    checkRunVm.Checked = true;
                    BalloonTip tip = new BalloonTip(checkRunVm, "InstallVmWareToolswoPowerON");
                    tip.Show();
                }
            }
        }

        /// <summary>
        /// Writes control state back into the same task object that SetData received. RunVm and
        /// StopSource are written only when allowed. Remote login fields become empty strings when
        /// the option is off.
        /// </summary>
        public MigrationTask GetData()
        {
            if (comboAdapterType.Value != null)
            {
                task.X2VMigrationOptions.AdapterType = (AdapterType)comboAdapterType.Value;
            }
            task.CreateVm = checkCreateVmDescriptor.Checked;
            task.SeparateImageFiles = checkSeparateVolumeFiles.Checked;
            task.BadsectorsSkip = checkBadSectors.Checked;
            task.FlatTargetFile = checkFlatImageFile.Checked;
            task.InstallVmwareTools = checkInstallVmTools.Checked;
            task.AutoLogon = checkAutoLogon.Checked;
            task.UninstallHotFixes = checkHotFixes.Checked;
            task.TryUseHotFinal = checkTryHotFinal.Checked;
            if (allowRunVm)
            {
                task.RunVm = checkRunVm.Checked;
            }

            if (allowTurnSourceOff)
            {
                task.StopSource = checkTurnSourceOff.Checked;
            }

            if (checkUseRemoteLogin.Checked == true)
            {
                task.UseRemoteLogin = true;
                task.RemoteUserName = textUserName.Text;
                task.RemotePassword = textPassword.Text;
            }
            else
            {
                task.UseRemoteLogin = false;
                task.RemoteUserName = "";
                task.RemotePassword = "";
            }

            // If control contains grid it was shown and user could change settings
            if (hasDisksForOsMigration)
            {
                task.SourceServer.PhysicalDisks = migrationOptionsGridControl.PhysicalDisks;
            }

            // Outside profile mode, the profile name becomes the translated "(None)" when the
            // task's profile is not in storage or the adapter differs from firstAdapterType. For
            // example, loading with one adapter and picking another renames the profile.
            if (!useProfileTask)
            {
                if (!TaskProfilesStorageManager.TaskProfilesStorage.isContains(task.TaskProfile) || (comboAdapterType.Value != null && firstAdapterType != (AdapterType)comboAdapterType.Value))
                {
                    task.TaskProfile.ProfileName = "(" + Translator.GetString("None") + ")";
                }
            }
            return task;
        }

        /// <summary>
        /// The setter acts only on a real change. It toggles Active on the inputs, hides OK in
        /// read-only mode, disables the labels, and relabels the cancel button.
        /// </summary>
        public override bool Active
        {
            get { return active; }
            set
            {
                if (value != active)
                {
                    active = value;
                    migrationOptionsGridControl.Enabled = active;
                    comboAdapterType.Active = active;
                    checkFlatImageFile.Active = active;
                    checkBadSectors.Active = active;
                    checkCreateVmDescriptor.Active = active;
                    checkInstallVmTools.Active = active;
                    buttonEditVmSettings.Active = active;
                    checkSeparateVolumeFiles.Active = active;
                    buttonOK.Visible = active;
                    buttonScripts.Active = active;
                    buttonUninstall.Active = active;
                    buttonSrvManager.Active = active;
                    checkAutoLogon.Active = active;
                    checkRunVm.Active = active;
                    checkTurnSourceOff.Active = active;
                    buttonAutoLogonLogin.Active = active;
                    checkHotFixes.Active = active;
                    checkUseRemoteLogin.Active = active;
                    textUserName.Active = textPassword.Active = active;
                    textUserName.Active = textPassword.Active = active;
                    checkUseRemoteLogin.Active = active;
                    checkTryHotFinal.Active = active;

                    labelAdapterType.Enabled = active;
                    labelPassword.Enabled = active;
                    labelUserName.Enabled = active;


                    TranslateButtonCancel();
                }
            }
        }

        #endregion
    }
}
