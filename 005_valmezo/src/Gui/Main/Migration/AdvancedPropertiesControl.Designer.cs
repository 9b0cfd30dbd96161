#pragma warning disable 109
namespace Dravelin.Valmezo.Client.Gui.Main.Migration
{
    partial class AdvancedPropertiesControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab4 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab5 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab6 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab7 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.tabPageDisks = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.checkBadSectors = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.comboAdapterType = new Dravelin.SharedGui.Forms.InvComboBox();
            this.labelAdapterType = new Dravelin.SharedGui.Forms.InvLabel();
            this.checkSeparateVolumeFiles = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.checkFlatImageFile = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.tabPageVM = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.invLocalizationContainer2 = new Dravelin.SharedGui.Forms.InvLocalizationContainer();
            this.checkCreateVmDescriptor = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.invLocalizationContainer1 = new Dravelin.SharedGui.Forms.InvLocalizationContainer();
            this.checkAutoLogon = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.buttonHelpAutoLogin = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonEditVmSettings = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonAutoLogonLogin = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonHelpVmWareTools = new Dravelin.SharedGui.Forms.InvButton();
            this.checkTurnSourceOff = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.checkRunVm = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.checkInstallVmTools = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.tabPageMigration = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.buttonHelp = new Dravelin.SharedGui.Forms.InvButton();
            this.invLocalizationContainer3 = new Dravelin.SharedGui.Forms.InvLocalizationContainer();
            this.checkTryHotFinal = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.checkHotFixes = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.buttonUninstall = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonScripts = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonSrvManager = new Dravelin.SharedGui.Forms.InvButton();
            this.tabPageLogin = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.textPassword = new Dravelin.SharedGui.Forms.InvTextBox();
            this.textUserName = new Dravelin.SharedGui.Forms.InvTextBox();
            this.labelPassword = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelUserName = new Dravelin.SharedGui.Forms.InvLabel();
            this.checkUseRemoteLogin = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.panelButtons = new Dravelin.SharedGui.Forms.InvPanel();
            this.buttonOK = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonCancel = new Dravelin.SharedGui.Forms.InvButton();
            this.tabOptions = new Dravelin.SharedGui.Forms.InvTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.migrationOptionsGridControl = new Dravelin.Valmezo.Client.Gui.Misc.Controls.MigrationOptionsGridControl();
            this.tabPageDisks.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboAdapterType)).BeginInit();
            this.tabPageVM.SuspendLayout();
            this.invLocalizationContainer2.Panel1.SuspendLayout();
            this.invLocalizationContainer2.Panel2.SuspendLayout();
            this.invLocalizationContainer2.SuspendLayout();
            this.invLocalizationContainer1.Panel1.SuspendLayout();
            this.invLocalizationContainer1.Panel2.SuspendLayout();
            this.invLocalizationContainer1.SuspendLayout();
            this.tabPageMigration.SuspendLayout();
            this.invLocalizationContainer3.Panel1.SuspendLayout();
            this.invLocalizationContainer3.Panel2.SuspendLayout();
            this.invLocalizationContainer3.SuspendLayout();
            this.tabPageLogin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textUserName)).BeginInit();
            this.panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabOptions)).BeginInit();
            this.tabOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.migrationOptionsGridControl)).BeginInit();
            this.SuspendLayout();
            // 
            // tabPageDisks
            // 
            this.tabPageDisks.Controls.Add(this.checkBadSectors);
            this.tabPageDisks.Controls.Add(this.comboAdapterType);
            this.tabPageDisks.Controls.Add(this.labelAdapterType);
            this.tabPageDisks.Controls.Add(this.checkSeparateVolumeFiles);
            this.tabPageDisks.Controls.Add(this.checkFlatImageFile);
            this.tabPageDisks.Location = new System.Drawing.Point(-10000, -10000);
            this.tabPageDisks.Name = "tabPageDisks";
            this.tabPageDisks.Size = new System.Drawing.Size(421, 173);
            // 
            // checkBadSectors
            // 
            this.checkBadSectors.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBadSectors.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkBadSectors.Location = new System.Drawing.Point(3, 85);
            this.checkBadSectors.Name = "checkBadSectors";
            this.checkBadSectors.Size = new System.Drawing.Size(415, 20);
            this.checkBadSectors.TabIndex = 2;
            this.checkBadSectors.Text = "checkBadSectors";
            // 
            // comboAdapterType
            // 
            this.comboAdapterType.Location = new System.Drawing.Point(3, 127);
            this.comboAdapterType.Name = "comboAdapterType";
            this.comboAdapterType.Size = new System.Drawing.Size(200, 21);
            this.comboAdapterType.TabIndex = 4;
            this.comboAdapterType.Text = "comboAdapterType";
            // 
            // labelAdapterType
            // 
            this.labelAdapterType.Location = new System.Drawing.Point(3, 108);
            this.labelAdapterType.Name = "labelAdapterType";
            this.labelAdapterType.Size = new System.Drawing.Size(200, 15);
            this.labelAdapterType.TabIndex = 3;
            this.labelAdapterType.Text = "labelAdapterType";
            // 
            // checkSeparateVolumeFiles
            // 
            this.checkSeparateVolumeFiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkSeparateVolumeFiles.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkSeparateVolumeFiles.Location = new System.Drawing.Point(3, 48);
            this.checkSeparateVolumeFiles.Name = "checkSeparateVolumeFiles";
            this.checkSeparateVolumeFiles.Size = new System.Drawing.Size(415, 20);
            this.checkSeparateVolumeFiles.TabIndex = 1;
            this.checkSeparateVolumeFiles.Text = "checkSeparateVolumeFiles";
            // 
            // checkFlatImageFile
            // 
            this.checkFlatImageFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkFlatImageFile.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkFlatImageFile.Location = new System.Drawing.Point(3, 11);
            this.checkFlatImageFile.Name = "checkFlatImageFile";
            this.checkFlatImageFile.Size = new System.Drawing.Size(415, 20);
            this.checkFlatImageFile.TabIndex = 0;
            this.checkFlatImageFile.Text = "checkFlatImageFile";
            // 
            // tabPageVM
            // 
            this.tabPageVM.Controls.Add(this.invLocalizationContainer2);
            this.tabPageVM.Controls.Add(this.buttonHelpVmWareTools);
            this.tabPageVM.Controls.Add(this.checkTurnSourceOff);
            this.tabPageVM.Controls.Add(this.checkRunVm);
            this.tabPageVM.Controls.Add(this.checkInstallVmTools);
            this.tabPageVM.Location = new System.Drawing.Point(1, 20);
            this.tabPageVM.Name = "tabPageVM";
            this.tabPageVM.Size = new System.Drawing.Size(421, 173);
            // 
            // invLocalizationContainer2
            // 
            this.invLocalizationContainer2.Location = new System.Drawing.Point(3, 3);
            this.invLocalizationContainer2.Name = "invLocalizationContainer2";
            // 
            // invLocalizationContainer2.Panel1
            // 
            this.invLocalizationContainer2.Panel1.Controls.Add(this.checkCreateVmDescriptor);
            this.invLocalizationContainer2.Panel1.Controls.Add(this.invLocalizationContainer1);
            // 
            // invLocalizationContainer2.Panel2
            // 
            this.invLocalizationContainer2.Panel2.Controls.Add(this.buttonEditVmSettings);
            this.invLocalizationContainer2.Panel2.Controls.Add(this.buttonAutoLogonLogin);
            this.invLocalizationContainer2.Size = new System.Drawing.Size(415, 76);
            this.invLocalizationContainer2.SplitterDistance = 284;
            this.invLocalizationContainer2.TabIndex = 0;
            // 
            // checkCreateVmDescriptor
            // 
            this.checkCreateVmDescriptor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkCreateVmDescriptor.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkCreateVmDescriptor.Location = new System.Drawing.Point(0, 8);
            this.checkCreateVmDescriptor.Name = "checkCreateVmDescriptor";
            this.checkCreateVmDescriptor.Size = new System.Drawing.Size(281, 20);
            this.checkCreateVmDescriptor.TabIndex = 1;
            this.checkCreateVmDescriptor.Text = "checkCreateVmDescriptor";
            // 
            // invLocalizationContainer1
            // 
            this.invLocalizationContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.invLocalizationContainer1.Location = new System.Drawing.Point(0, 34);
            this.invLocalizationContainer1.MinAutoSizePanelWidth = 26;
            this.invLocalizationContainer1.Name = "invLocalizationContainer1";
            // 
            // invLocalizationContainer1.Panel1
            // 
            this.invLocalizationContainer1.Panel1.Controls.Add(this.checkAutoLogon);
            // 
            // invLocalizationContainer1.Panel2
            // 
            this.invLocalizationContainer1.Panel2.Controls.Add(this.buttonHelpAutoLogin);
            this.invLocalizationContainer1.Size = new System.Drawing.Size(281, 39);
            this.invLocalizationContainer1.SplitterDistance = 252;
            this.invLocalizationContainer1.TabIndex = 9;
            // 
            // checkAutoLogon
            // 
            this.checkAutoLogon.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkAutoLogon.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkAutoLogon.Location = new System.Drawing.Point(0, 11);
            this.checkAutoLogon.Name = "checkAutoLogon";
            this.checkAutoLogon.Size = new System.Drawing.Size(249, 26);
            this.checkAutoLogon.TabIndex = 2;
            this.checkAutoLogon.Text = "checkAutoLogon";
            // 
            // buttonHelpAutoLogin
            // 
            this.buttonHelpAutoLogin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonHelpAutoLogin.Location = new System.Drawing.Point(3, 11);
            this.buttonHelpAutoLogin.Name = "buttonHelpAutoLogin";
            this.buttonHelpAutoLogin.Size = new System.Drawing.Size(22, 22);
            this.buttonHelpAutoLogin.TabIndex = 3;
            this.buttonHelpAutoLogin.Text = "?";
            // 
            // buttonEditVmSettings
            // 
            this.buttonEditVmSettings.Location = new System.Drawing.Point(3, 3);
            this.buttonEditVmSettings.Name = "buttonEditVmSettings";
            this.buttonEditVmSettings.Size = new System.Drawing.Size(124, 22);
            this.buttonEditVmSettings.TabIndex = 4;
            this.buttonEditVmSettings.Text = "buttonEditVmSettings";
            // 
            // buttonAutoLogonLogin
            // 
            this.buttonAutoLogonLogin.Location = new System.Drawing.Point(3, 31);
            this.buttonAutoLogonLogin.Name = "buttonAutoLogonLogin";
            this.buttonAutoLogonLogin.Size = new System.Drawing.Size(124, 22);
            this.buttonAutoLogonLogin.TabIndex = 5;
            this.buttonAutoLogonLogin.Text = "buttonAutoLogonLogin";
            // 
            // buttonHelpVmWareTools
            // 
            this.buttonHelpVmWareTools.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonHelpVmWareTools.Location = new System.Drawing.Point(396, 123);
            this.buttonHelpVmWareTools.Name = "buttonHelpVmWareTools";
            this.buttonHelpVmWareTools.Size = new System.Drawing.Size(22, 22);
            this.buttonHelpVmWareTools.TabIndex = 9;
            this.buttonHelpVmWareTools.Text = "?";
            // 
            // checkTurnSourceOff
            // 
            this.checkTurnSourceOff.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkTurnSourceOff.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkTurnSourceOff.Location = new System.Drawing.Point(3, 85);
            this.checkTurnSourceOff.Name = "checkTurnSourceOff";
            this.checkTurnSourceOff.Size = new System.Drawing.Size(217, 32);
            this.checkTurnSourceOff.TabIndex = 6;
            this.checkTurnSourceOff.Text = "checkTurnSourceOff";
            // 
            // checkRunVm
            // 
            this.checkRunVm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkRunVm.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkRunVm.Location = new System.Drawing.Point(226, 85);
            this.checkRunVm.Name = "checkRunVm";
            this.checkRunVm.Size = new System.Drawing.Size(191, 32);
            this.checkRunVm.TabIndex = 7;
            this.checkRunVm.Text = "checkRunVm";
            // 
            // checkInstallVmTools
            // 
            this.checkInstallVmTools.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkInstallVmTools.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkInstallVmTools.Location = new System.Drawing.Point(3, 122);
            this.checkInstallVmTools.Name = "checkInstallVmTools";
            this.checkInstallVmTools.Size = new System.Drawing.Size(387, 36);
            this.checkInstallVmTools.TabIndex = 8;
            this.checkInstallVmTools.Text = "checkInstallVmTools";
            // 
            // tabPageMigration
            // 
            this.tabPageMigration.Controls.Add(this.buttonHelp);
            this.tabPageMigration.Controls.Add(this.invLocalizationContainer3);
            this.tabPageMigration.Controls.Add(this.migrationOptionsGridControl);
            this.tabPageMigration.Location = new System.Drawing.Point(-10000, -10000);
            this.tabPageMigration.Name = "tabPageMigration";
            this.tabPageMigration.Size = new System.Drawing.Size(421, 173);
            // 
            // buttonHelp
            // 
            this.buttonHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonHelp.Location = new System.Drawing.Point(396, 88);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(22, 22);
            this.buttonHelp.TabIndex = 6;
            this.buttonHelp.Text = "?";
            // 
            // invLocalizationContainer3
            // 
            this.invLocalizationContainer3.Location = new System.Drawing.Point(3, 3);
            this.invLocalizationContainer3.Name = "invLocalizationContainer3";
            // 
            // invLocalizationContainer3.Panel1
            // 
            this.invLocalizationContainer3.Panel1.Controls.Add(this.checkTryHotFinal);
            this.invLocalizationContainer3.Panel1.Controls.Add(this.checkHotFixes);
            // 
            // invLocalizationContainer3.Panel2
            // 
            this.invLocalizationContainer3.Panel2.Controls.Add(this.buttonUninstall);
            this.invLocalizationContainer3.Panel2.Controls.Add(this.buttonScripts);
            this.invLocalizationContainer3.Panel2.Controls.Add(this.buttonSrvManager);
            this.invLocalizationContainer3.Size = new System.Drawing.Size(415, 86);
            this.invLocalizationContainer3.SplitterDistance = 307;
            this.invLocalizationContainer3.TabIndex = 6;
            // 
            // checkTryHotFinal
            // 
            this.checkTryHotFinal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkTryHotFinal.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkTryHotFinal.Location = new System.Drawing.Point(0, 45);
            this.checkTryHotFinal.Name = "checkTryHotFinal";
            this.checkTryHotFinal.Size = new System.Drawing.Size(301, 36);
            this.checkTryHotFinal.TabIndex = 2;
            this.checkTryHotFinal.Text = "checkTryHotFinal";
            // 
            // checkHotFixes
            // 
            this.checkHotFixes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkHotFixes.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.checkHotFixes.Location = new System.Drawing.Point(0, 8);
            this.checkHotFixes.Name = "checkHotFixes";
            this.checkHotFixes.Size = new System.Drawing.Size(301, 31);
            this.checkHotFixes.TabIndex = 1;
            this.checkHotFixes.Text = "checkHotFixes";
            // 
            // buttonUninstall
            // 
            this.buttonUninstall.Location = new System.Drawing.Point(3, 3);
            this.buttonUninstall.Name = "buttonUninstall";
            this.buttonUninstall.Size = new System.Drawing.Size(104, 22);
            this.buttonUninstall.TabIndex = 3;
            this.buttonUninstall.Text = "buttonUninstall";
            // 
            // buttonScripts
            // 
            this.buttonScripts.Location = new System.Drawing.Point(3, 59);
            this.buttonScripts.Name = "buttonScripts";
            this.buttonScripts.Size = new System.Drawing.Size(104, 22);
            this.buttonScripts.TabIndex = 5;
            this.buttonScripts.Text = "buttonScripts";
            // 
            // buttonSrvManager
            // 
            this.buttonSrvManager.Location = new System.Drawing.Point(3, 31);
            this.buttonSrvManager.Name = "buttonSrvManager";
            this.buttonSrvManager.Size = new System.Drawing.Size(104, 22);
            this.buttonSrvManager.TabIndex = 4;
            this.buttonSrvManager.Text = "buttonSrvManager";
            // 
            // tabPageLogin
            // 
            this.tabPageLogin.Controls.Add(this.textPassword);
            this.tabPageLogin.Controls.Add(this.textUserName);
            this.tabPageLogin.Controls.Add(this.labelPassword);
            this.tabPageLogin.Controls.Add(this.labelUserName);
            this.tabPageLogin.Controls.Add(this.checkUseRemoteLogin);
            this.tabPageLogin.Location = new System.Drawing.Point(-10000, -10000);
            this.tabPageLogin.Name = "tabPageLogin";
            this.tabPageLogin.Size = new System.Drawing.Size(421, 173);
            // 
            // textPassword
            // 
            this.textPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textPassword.Location = new System.Drawing.Point(134, 89);
            this.textPassword.Name = "textPassword";
            this.textPassword.PasswordChar = '*';
            this.textPassword.Size = new System.Drawing.Size(284, 21);
            this.textPassword.TabIndex = 4;
            this.textPassword.Text = "textPassword";
            // 
            // textUserName
            // 
            this.textUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textUserName.Location = new System.Drawing.Point(134, 63);
            this.textUserName.Name = "textUserName";
            this.textUserName.Size = new System.Drawing.Size(284, 21);
            this.textUserName.TabIndex = 2;
            this.textUserName.Text = "textUserName";
            // 
            // labelPassword
            // 
            this.labelPassword.Location = new System.Drawing.Point(3, 92);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(125, 15);
            this.labelPassword.TabIndex = 3;
            this.labelPassword.Text = "labelPassword";
            // 
            // labelUserName
            // 
            this.labelUserName.Location = new System.Drawing.Point(3, 66);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(125, 15);
            this.labelUserName.TabIndex = 1;
            this.labelUserName.Text = "labelUserName";
            // 
            // checkUseRemoteLogin
            // 
            this.checkUseRemoteLogin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkUseRemoteLogin.Location = new System.Drawing.Point(3, 30);
            this.checkUseRemoteLogin.Name = "checkUseRemoteLogin";
            this.checkUseRemoteLogin.Size = new System.Drawing.Size(415, 27);
            this.checkUseRemoteLogin.TabIndex = 0;
            this.checkUseRemoteLogin.Text = "checkUseRemoteLogin";
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonOK);
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 192);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(423, 38);
            this.panelButtons.TabIndex = 5;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(256, 8);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 22);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "buttonOK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(338, 8);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 22);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "buttonCancel";
            // 
            // tabOptions
            // 
            this.tabOptions.Controls.Add(this.ultraTabSharedControlsPage1);
            this.tabOptions.Controls.Add(this.tabPageDisks);
            this.tabOptions.Controls.Add(this.tabPageVM);
            this.tabOptions.Controls.Add(this.tabPageMigration);
            this.tabOptions.Controls.Add(this.tabPageLogin);
            this.tabOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabOptions.Location = new System.Drawing.Point(0, 0);
            this.tabOptions.Name = "tabOptions";
            this.tabOptions.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.tabOptions.Size = new System.Drawing.Size(423, 194);
            this.tabOptions.SpaceBeforeTabs = new Infragistics.Win.DefaultableInteger(0);
            this.tabOptions.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.Office2007Ribbon;
            this.tabOptions.TabIndex = 0;
            ultraTab4.TabPage = this.tabPageDisks;
            ultraTab4.Text = "Disks";
            ultraTab5.TabPage = this.tabPageVM;
            ultraTab5.Text = "VM";
            ultraTab6.TabPage = this.tabPageMigration;
            ultraTab6.Text = "Migration";
            ultraTab7.TabPage = this.tabPageLogin;
            ultraTab7.Text = "Login";
            this.tabOptions.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab4,
            ultraTab5,
            ultraTab6,
            ultraTab7});
            // 
            // ultraTabSharedControlsPage1
            // 
            this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(421, 173);
            // 
            // migrationOptionsGridControl
            // 
            this.migrationOptionsGridControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.migrationOptionsGridControl.Location = new System.Drawing.Point(2, 111);
            this.migrationOptionsGridControl.Name = "migrationOptionsGridControl";
            this.migrationOptionsGridControl.Size = new System.Drawing.Size(415, 60);
            this.migrationOptionsGridControl.TabIndex = 7;
            // 
            // AdvancedPropertiesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabOptions);
            this.Controls.Add(this.panelButtons);
            this.MaximumSize = new System.Drawing.Size(423, 230);
            this.MinimumSize = new System.Drawing.Size(423, 230);
            this.Name = "AdvancedPropertiesControl";
            this.Size = new System.Drawing.Size(423, 230);
            this.tabPageDisks.ResumeLayout(false);
            this.tabPageDisks.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboAdapterType)).EndInit();
            this.tabPageVM.ResumeLayout(false);
            this.invLocalizationContainer2.Panel1.ResumeLayout(false);
            this.invLocalizationContainer2.Panel2.ResumeLayout(false);
            this.invLocalizationContainer2.ResumeLayout(false);
            this.invLocalizationContainer1.Panel1.ResumeLayout(false);
            this.invLocalizationContainer1.Panel2.ResumeLayout(false);
            this.invLocalizationContainer1.ResumeLayout(false);
            this.tabPageMigration.ResumeLayout(false);
            this.invLocalizationContainer3.Panel1.ResumeLayout(false);
            this.invLocalizationContainer3.Panel2.ResumeLayout(false);
            this.invLocalizationContainer3.ResumeLayout(false);
            this.tabPageLogin.ResumeLayout(false);
            this.tabPageLogin.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textUserName)).EndInit();
            this.panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabOptions)).EndInit();
            this.tabOptions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.migrationOptionsGridControl)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private Dravelin.SharedGui.Forms.InvPanel panelButtons;
        private Dravelin.SharedGui.Forms.InvButton buttonOK;
        private Dravelin.SharedGui.Forms.InvButton buttonCancel;
        private Dravelin.SharedGui.Forms.InvTabControl tabOptions;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl tabPageDisks;
        private Dravelin.SharedGui.Forms.InvCheckBox checkBadSectors;
        private Dravelin.SharedGui.Forms.InvComboBox comboAdapterType;
        private Dravelin.SharedGui.Forms.InvLabel labelAdapterType;
        private Dravelin.SharedGui.Forms.InvCheckBox checkSeparateVolumeFiles;
        private Dravelin.SharedGui.Forms.InvCheckBox checkFlatImageFile;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl tabPageVM;
        private Dravelin.SharedGui.Forms.InvCheckBox checkTurnSourceOff;
        private Dravelin.SharedGui.Forms.InvCheckBox checkRunVm;
        private Dravelin.SharedGui.Forms.InvButton buttonAutoLogonLogin;
        private Dravelin.SharedGui.Forms.InvButton buttonHelpAutoLogin;
        private Dravelin.SharedGui.Forms.InvCheckBox checkAutoLogon;
        private Dravelin.SharedGui.Forms.InvCheckBox checkInstallVmTools;
        private Dravelin.SharedGui.Forms.InvButton buttonEditVmSettings;
        private Dravelin.SharedGui.Forms.InvCheckBox checkCreateVmDescriptor;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl tabPageMigration;
        private Dravelin.SharedGui.Forms.InvButton buttonScripts;
        protected Dravelin.SharedGui.Forms.InvButton buttonUninstall;
        protected Dravelin.SharedGui.Forms.InvButton buttonSrvManager;
        private Dravelin.SharedGui.Forms.InvButton buttonHelp;
        private Dravelin.Valmezo.Client.Gui.Misc.Controls.MigrationOptionsGridControl migrationOptionsGridControl;
        private Dravelin.SharedGui.Forms.InvCheckBox checkHotFixes;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl tabPageLogin;
        private Dravelin.SharedGui.Forms.InvTextBox textPassword;
        private Dravelin.SharedGui.Forms.InvTextBox textUserName;
        private Dravelin.SharedGui.Forms.InvLabel labelPassword;
        private Dravelin.SharedGui.Forms.InvLabel labelUserName;
        private Dravelin.SharedGui.Forms.InvCheckBox checkUseRemoteLogin;
        private Dravelin.SharedGui.Forms.InvButton buttonHelpVmWareTools;
        private Dravelin.SharedGui.Forms.InvLocalizationContainer invLocalizationContainer1;
        private Dravelin.SharedGui.Forms.InvLocalizationContainer invLocalizationContainer2;
        private Dravelin.SharedGui.Forms.InvLocalizationContainer invLocalizationContainer3;
        private Dravelin.SharedGui.Forms.InvCheckBox checkTryHotFinal;
    }
}
