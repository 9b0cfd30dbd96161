using Dravelin.Valmezo.Client.Properties;
using Dravelin.SharedGui;
using Infragistics.Win;

namespace Dravelin.Valmezo.Client.Gui.Main.Preferences {
    /// <summary>
    /// Summary description for PreferencesForm.
    /// </summary>
    partial class PreferencesForm : Dravelin.SharedGui.Forms.InvForm {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab3 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab4 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab5 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab6 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab7 = new Infragistics.Win.UltraWinTabControl.UltraTab();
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
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesForm));
            this.tabPageMigrationOptions = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.groupTips = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.checkShowTips = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.checkShowBalloonTips = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.groupPXEService = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.invLocalizationContainer1 = new Dravelin.SharedGui.Forms.InvLocalizationContainer();
            this.buttonPXEService = new Dravelin.SharedGui.Forms.InvButton();
            this.invLocalizationContainer2 = new Dravelin.SharedGui.Forms.InvLocalizationContainer();
            this.pictureWarningPXE = new Dravelin.SharedGui.Forms.InvPictureBox();
            this.labelPXEServiceNotInstalled = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelPXESevice = new Dravelin.SharedGui.Forms.InvLabel();
            this.groupNaming = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.buttonNamingHelp = new Dravelin.SharedGui.Forms.InvButton();
            this.radioGroupNaming = new Dravelin.SharedGui.Forms.InvRadioGroup();
            this.groupBatchMode = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.labelLimitRunningTasks = new Dravelin.SharedGui.Forms.InvLabel();
            this.checkLimitTasksUsingSameServer = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.numericMaxTasksUsingSameServer = new Dravelin.SharedGui.Forms.InvNumericBox();
            this.checkLimitTasks = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.numericMaxTasks = new Dravelin.SharedGui.Forms.InvNumericBox();
            this.tabPageSetupFolders = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.groupRCCTimeoutCountdown = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.invLocalizationContainer = new Dravelin.SharedGui.Forms.InvLocalizationContainer();
            this.labelTimeoutValue = new Dravelin.SharedGui.Forms.InvLabel();
            this.numericTimeoutValue = new Dravelin.SharedGui.Forms.InvNumericBox();
            this.checkWaitInfinite = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.groupDeltaCapture = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.localizationContainerGroupDeltaCapture = new Dravelin.SharedGui.Forms.InvLocalizationContainer();
            this.labelBlockSize = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelMinFileSize = new Dravelin.SharedGui.Forms.InvLabel();
            this.numericBlockSize = new Dravelin.SharedGui.Forms.InvNumericBox();
            this.numericMinFileSize = new Dravelin.SharedGui.Forms.InvNumericBox();
            this.checkEnableDelta = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.groupSetupFolders = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.buttonHelp = new Dravelin.SharedGui.Forms.InvButton();
            this.localizationContainerForSetupFolderGrid = new Dravelin.SharedGui.Forms.InvLocalizationContainer();
            this.buttonRemoveFolder = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonAddFolder = new Dravelin.SharedGui.Forms.InvButton();
            this.tabPageNotifications = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.groupNotificationMethod = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.checkSendMessagesOnIntermediateSynchronizations = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.radioNotificationMethodSmtp = new Dravelin.SharedGui.Forms.InvRadioGroup();
            this.buttonSmtpPreferences = new Dravelin.SharedGui.Forms.InvButton();
            this.radioNotificationMethodMapi = new Dravelin.SharedGui.Forms.InvRadioGroup();
            this.groupEmailNotifyOnConversionFinished = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.checkUseAdvancedReportFormat = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.textEmailToSendOnFinish = new Dravelin.SharedGui.Forms.InvTextBox();
            this.checkEmailAttachSuccededLogs = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.checkEmailAttachFailedLogs = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.labelEmailToSendOnFinish = new Dravelin.SharedGui.Forms.InvLabel();
            this.textEmailSubjForFinish = new Dravelin.SharedGui.Forms.InvTextBox();
            this.checkEmailEnableNotifyOnFinish = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.labelEmailSubjForFinish = new Dravelin.SharedGui.Forms.InvLabel();
            this.groupEmailNotifyOnConversionStarted = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.textEmailToSendOnStart = new Dravelin.SharedGui.Forms.InvTextBox();
            this.labelEmailToSendOnStart = new Dravelin.SharedGui.Forms.InvLabel();
            this.checkEmailEnableNotifyOnStart = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.labelEmailSubjForStart = new Dravelin.SharedGui.Forms.InvLabel();
            this.textEmailSubjForStart = new Dravelin.SharedGui.Forms.InvTextBox();
            this.tabPageServers = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.groupServerInfo = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.localizationContainerForEsxProperties = new Dravelin.SharedGui.Forms.InvLocalizationContainer();
            this.textBoxServerName = new Dravelin.SharedGui.Forms.InvTextBox();
            this.textBoxNonRootPass = new Dravelin.SharedGui.Forms.InvTextBox();
            this.textBoxNonRootPassRep = new Dravelin.SharedGui.Forms.InvTextBox();
            this.textBoxRootPass = new Dravelin.SharedGui.Forms.InvTextBox();
            this.textBoxRootPassRep = new Dravelin.SharedGui.Forms.InvTextBox();
            this.textBoxLogin = new Dravelin.SharedGui.Forms.InvTextBox();
            this.buttonInstallServer = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonInstallingCancel = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonUninstallServer = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonAdvOptions = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonUseEsxVa = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonEsxVaDeployHelp = new Dravelin.SharedGui.Forms.InvButton();
            this.checkBoxUseEsxVa = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.buttonEsxVaHelp = new Dravelin.SharedGui.Forms.InvButton();
            this.checkCreateUser = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.buttonVzBoostHelp = new Dravelin.SharedGui.Forms.InvButton();
            this.labelLogin = new Dravelin.SharedGui.Forms.InvLabel();
            this.checkBoxEnableVZBoost = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.labelRootPassRep = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelRootPass = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelNonRootPassRep = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelNonRootPass = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelServerName = new Dravelin.SharedGui.Forms.InvLabel();
            this.groupServers = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.localizationContainerForEsxGrid = new Dravelin.SharedGui.Forms.InvLocalizationContainer();
            this.buttonAddServer = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonEditServer = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonDeleteServer = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonTest = new Dravelin.SharedGui.Forms.InvButton();
            this.tabPageXenServers = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.groupXenServerInfo = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.localizationContainerForXenProperties = new Dravelin.SharedGui.Forms.InvLocalizationContainer();
            this.textboxXenServerName = new Dravelin.SharedGui.Forms.InvTextBox();
            this.textBoxNonRootXenPass = new Dravelin.SharedGui.Forms.InvTextBox();
            this.textBoxNonRootXenPassRep = new Dravelin.SharedGui.Forms.InvTextBox();
            this.textBoxRootXenPass = new Dravelin.SharedGui.Forms.InvTextBox();
            this.textBoxRootXenPassRep = new Dravelin.SharedGui.Forms.InvTextBox();
            this.textBoxXenLogin = new Dravelin.SharedGui.Forms.InvTextBox();
            this.buttonUseXenVa = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonInstallingXenCancel = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonInstallXenServer = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonXenAdvOptions = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonUninstallXenServer = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonXenVaDeployHelp = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonXenVaHelp = new Dravelin.SharedGui.Forms.InvButton();
            this.checkBoxUseXenVa = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.labelXenLogin = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelXenRootPassRep = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelXenRootPass = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelXenNonRootPassRep = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelXenNonRootPass = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelXenServerName = new Dravelin.SharedGui.Forms.InvLabel();
            this.groupXenServers = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.localizationContainerForXenGrid = new Dravelin.SharedGui.Forms.InvLocalizationContainer();
            this.buttonXenTestConnection = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonEditXenServer = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonAddXenServer = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonDeleteXenServer = new Dravelin.SharedGui.Forms.InvButton();
            this.tabUserProfile = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.userProfilesSettingsPage = new Dravelin.SharedGui.Forms.Specialized.Preferences.UserProfilesSettingsPage();
            this.tabPageTaskProfiles = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.groupBoxTaskProfiles = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.localizationContainerForTaskProfileName = new Dravelin.SharedGui.Forms.InvLocalizationContainer();
            this.labelDefaultTaskProfileName = new Dravelin.SharedGui.Forms.InvLabel();
            this.textBoxDefaultTaskProfileName = new Dravelin.SharedGui.Forms.InvTextBox();
            this.localizationContainerForTaskProfileGrid = new Dravelin.SharedGui.Forms.InvLocalizationContainer();
            this.buttonAddTaskProfile = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonEditTaskProfile = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonDeleteTaskProfile = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonUnsetDefaultTaskProfile = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonSetDefaultTaskProfile = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonCancel = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonOK = new Dravelin.SharedGui.Forms.InvButton();
            this.tabControl = new Dravelin.SharedGui.Forms.InvTabControl();
            this.tabSharedControlsPage = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.ultraTabControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.setupFoldersGridControl = new SetupFoldersGridControl();
            this.serversListGridControl = new ServersListGridControl();
            this.serversListGridControlXen = new ServersListGridControl();
            this.taskProfileListGridControl = new TaskProfileListGridControl();
            this.tabPageMigrationOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupTips)).BeginInit();
            this.groupTips.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupPXEService)).BeginInit();
            this.groupPXEService.SuspendLayout();
            this.invLocalizationContainer1.Panel1.SuspendLayout();
            this.invLocalizationContainer1.Panel2.SuspendLayout();
            this.invLocalizationContainer1.SuspendLayout();
            this.invLocalizationContainer2.Panel1.SuspendLayout();
            this.invLocalizationContainer2.Panel2.SuspendLayout();
            this.invLocalizationContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureWarningPXE)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupNaming)).BeginInit();
            this.groupNaming.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroupNaming)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBatchMode)).BeginInit();
            this.groupBatchMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericMaxTasksUsingSameServer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericMaxTasks)).BeginInit();
            this.tabPageSetupFolders.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupRCCTimeoutCountdown)).BeginInit();
            this.groupRCCTimeoutCountdown.SuspendLayout();
            this.invLocalizationContainer.Panel1.SuspendLayout();
            this.invLocalizationContainer.Panel2.SuspendLayout();
            this.invLocalizationContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericTimeoutValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupDeltaCapture)).BeginInit();
            this.groupDeltaCapture.SuspendLayout();
            this.localizationContainerGroupDeltaCapture.Panel1.SuspendLayout();
            this.localizationContainerGroupDeltaCapture.Panel2.SuspendLayout();
            this.localizationContainerGroupDeltaCapture.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericBlockSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericMinFileSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupSetupFolders)).BeginInit();
            this.groupSetupFolders.SuspendLayout();
            this.localizationContainerForSetupFolderGrid.Panel1.SuspendLayout();
            this.localizationContainerForSetupFolderGrid.Panel2.SuspendLayout();
            this.localizationContainerForSetupFolderGrid.SuspendLayout();
            this.tabPageNotifications.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupNotificationMethod)).BeginInit();
            this.groupNotificationMethod.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radioNotificationMethodSmtp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioNotificationMethodMapi)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupEmailNotifyOnConversionFinished)).BeginInit();
            this.groupEmailNotifyOnConversionFinished.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEmailToSendOnFinish)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEmailSubjForFinish)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupEmailNotifyOnConversionStarted)).BeginInit();
            this.groupEmailNotifyOnConversionStarted.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEmailToSendOnStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEmailSubjForStart)).BeginInit();
            this.tabPageServers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupServerInfo)).BeginInit();
            this.groupServerInfo.SuspendLayout();
            this.localizationContainerForEsxProperties.Panel1.SuspendLayout();
            this.localizationContainerForEsxProperties.Panel2.SuspendLayout();
            this.localizationContainerForEsxProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxServerName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxNonRootPass)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxNonRootPassRep)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxRootPass)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxRootPassRep)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxLogin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupServers)).BeginInit();
            this.groupServers.SuspendLayout();
            this.localizationContainerForEsxGrid.Panel1.SuspendLayout();
            this.localizationContainerForEsxGrid.Panel2.SuspendLayout();
            this.localizationContainerForEsxGrid.SuspendLayout();
            this.tabPageXenServers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupXenServerInfo)).BeginInit();
            this.groupXenServerInfo.SuspendLayout();
            this.localizationContainerForXenProperties.Panel1.SuspendLayout();
            this.localizationContainerForXenProperties.Panel2.SuspendLayout();
            this.localizationContainerForXenProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textboxXenServerName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxNonRootXenPass)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxNonRootXenPassRep)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxRootXenPass)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxRootXenPassRep)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxXenLogin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupXenServers)).BeginInit();
            this.groupXenServers.SuspendLayout();
            this.localizationContainerForXenGrid.Panel1.SuspendLayout();
            this.localizationContainerForXenGrid.Panel2.SuspendLayout();
            this.localizationContainerForXenGrid.SuspendLayout();
            this.tabUserProfile.SuspendLayout();
            this.tabPageTaskProfiles.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxTaskProfiles)).BeginInit();
            this.groupBoxTaskProfiles.SuspendLayout();
            this.localizationContainerForTaskProfileName.Panel1.SuspendLayout();
            this.localizationContainerForTaskProfileName.Panel2.SuspendLayout();
            this.localizationContainerForTaskProfileName.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxDefaultTaskProfileName)).BeginInit();
            this.localizationContainerForTaskProfileGrid.Panel1.SuspendLayout();
            this.localizationContainerForTaskProfileGrid.Panel2.SuspendLayout();
            this.localizationContainerForTaskProfileGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabSharedControlsPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.setupFoldersGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.serversListGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.serversListGridControlXen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.taskProfileListGridControl)).BeginInit();
            this.SuspendLayout();
            // 
            // tabPageMigrationOptions
            // 
            this.tabPageMigrationOptions.Controls.Add(this.groupTips);
            this.tabPageMigrationOptions.Controls.Add(this.groupPXEService);
            this.tabPageMigrationOptions.Controls.Add(this.groupNaming);
            this.tabPageMigrationOptions.Controls.Add(this.groupBatchMode);
            this.tabPageMigrationOptions.Location = new System.Drawing.Point(1, 20);
            this.tabPageMigrationOptions.Name = "tabPageMigrationOptions";
            this.tabPageMigrationOptions.Size = new System.Drawing.Size(566, 436);
            // 
            // groupTips
            // 
            this.groupTips.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupTips.Controls.Add(this.checkShowTips);
            this.groupTips.Controls.Add(this.checkShowBalloonTips);
            this.groupTips.Location = new System.Drawing.Point(11, 314);
            this.groupTips.Name = "groupTips";
            this.groupTips.Size = new System.Drawing.Size(544, 72);
            this.groupTips.SupportThemes = false;
            this.groupTips.TabIndex = 4;
            this.groupTips.Text = "groupTips";
            // 
            // checkShowTips
            // 
            this.checkShowTips.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkShowTips.Location = new System.Drawing.Point(12, 19);
            this.checkShowTips.Name = "checkShowTips";
            this.checkShowTips.Size = new System.Drawing.Size(520, 20);
            this.checkShowTips.TabIndex = 0;
            this.checkShowTips.Text = "checkShowTips";
            // 
            // checkShowBalloonTips
            // 
            this.checkShowBalloonTips.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkShowBalloonTips.Location = new System.Drawing.Point(12, 43);
            this.checkShowBalloonTips.Name = "checkShowBalloonTips";
            this.checkShowBalloonTips.Size = new System.Drawing.Size(520, 20);
            this.checkShowBalloonTips.TabIndex = 1;
            this.checkShowBalloonTips.Text = "checkShowBalloonTips";
            this.checkShowBalloonTips.Visible = false;
            // 
            // groupPXEService
            // 
            this.groupPXEService.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPXEService.Controls.Add(this.invLocalizationContainer1);
            this.groupPXEService.Controls.Add(this.labelPXESevice);
            this.groupPXEService.Location = new System.Drawing.Point(11, 222);
            this.groupPXEService.Name = "groupPXEService";
            this.groupPXEService.Size = new System.Drawing.Size(544, 86);
            this.groupPXEService.SupportThemes = false;
            this.groupPXEService.TabIndex = 3;
            this.groupPXEService.Text = "groupPXEService";
            // 
            // invLocalizationContainer1
            // 
            this.invLocalizationContainer1.AutoSizePanel = Dravelin.SharedGui.Forms.PanelType.Panel1;
            this.invLocalizationContainer1.Location = new System.Drawing.Point(12, 48);
            this.invLocalizationContainer1.Name = "invLocalizationContainer1";
            // 
            // invLocalizationContainer1.Panel1
            // 
            this.invLocalizationContainer1.Panel1.Controls.Add(this.buttonPXEService);
            // 
            // invLocalizationContainer1.Panel2
            // 
            this.invLocalizationContainer1.Panel2.Controls.Add(this.invLocalizationContainer2);
            this.invLocalizationContainer1.Size = new System.Drawing.Size(520, 32);
            this.invLocalizationContainer1.SplitterDistance = 106;
            this.invLocalizationContainer1.TabIndex = 22;
            // 
            // buttonPXEService
            // 
            this.buttonPXEService.Location = new System.Drawing.Point(0, 0);
            this.buttonPXEService.Name = "buttonPXEService";
            this.buttonPXEService.Size = new System.Drawing.Size(103, 23);
            this.buttonPXEService.TabIndex = 18;
            this.buttonPXEService.Text = "buttonPXEService";
            // 
            // invLocalizationContainer2
            // 
            this.invLocalizationContainer2.AutoSizePanel = Dravelin.SharedGui.Forms.PanelType.Panel1;
            this.invLocalizationContainer2.Location = new System.Drawing.Point(3, 0);
            this.invLocalizationContainer2.MinAutoSizePanelWidth = 17;
            this.invLocalizationContainer2.MinInvariablePanelWidth = 0;
            this.invLocalizationContainer2.Name = "invLocalizationContainer2";
            // 
            // invLocalizationContainer2.Panel1
            // 
            this.invLocalizationContainer2.Panel1.Controls.Add(this.pictureWarningPXE);
            // 
            // invLocalizationContainer2.Panel2
            // 
            this.invLocalizationContainer2.Panel2.Controls.Add(this.labelPXEServiceNotInstalled);
            this.invLocalizationContainer2.Size = new System.Drawing.Size(407, 32);
            this.invLocalizationContainer2.SplitterDistance = 25;
            this.invLocalizationContainer2.TabIndex = 32;
            // 
            // pictureWarningPXE
            // 
            this.pictureWarningPXE.Image = global::Dravelin.Valmezo.Client.Properties.Resources.warning_yelllow;
            this.pictureWarningPXE.Location = new System.Drawing.Point(0, 5);
            this.pictureWarningPXE.Name = "pictureWarningPXE";
            this.pictureWarningPXE.Size = new System.Drawing.Size(22, 14);
            this.pictureWarningPXE.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureWarningPXE.TabIndex = 21;
            this.pictureWarningPXE.TabStop = false;
            // 
            // labelPXEServiceNotInstalled
            // 
            this.labelPXEServiceNotInstalled.Location = new System.Drawing.Point(3, 5);
            this.labelPXEServiceNotInstalled.Name = "labelPXEServiceNotInstalled";
            this.labelPXEServiceNotInstalled.Size = new System.Drawing.Size(375, 27);
            this.labelPXEServiceNotInstalled.TabIndex = 20;
            this.labelPXEServiceNotInstalled.Text = "labelPXEServiceNotInstalled";
            // 
            // labelPXESevice
            // 
            this.labelPXESevice.Location = new System.Drawing.Point(10, 24);
            this.labelPXESevice.Name = "labelPXESevice";
            this.labelPXESevice.Size = new System.Drawing.Size(301, 18);
            this.labelPXESevice.TabIndex = 19;
            this.labelPXESevice.Text = "labelPXESevice";
            // 
            // groupNaming
            // 
            this.groupNaming.Controls.Add(this.buttonNamingHelp);
            this.groupNaming.Controls.Add(this.radioGroupNaming);
            this.groupNaming.Location = new System.Drawing.Point(11, 119);
            this.groupNaming.Name = "groupNaming";
            this.groupNaming.Size = new System.Drawing.Size(544, 97);
            this.groupNaming.SupportThemes = false;
            this.groupNaming.TabIndex = 2;
            this.groupNaming.Text = "groupNaming";
            // 
            // buttonNamingHelp
            // 
            this.buttonNamingHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonNamingHelp.Location = new System.Drawing.Point(498, 24);
            this.buttonNamingHelp.Name = "buttonNamingHelp";
            this.buttonNamingHelp.Size = new System.Drawing.Size(22, 22);
            this.buttonNamingHelp.TabIndex = 31;
            this.buttonNamingHelp.Text = "?";
            // 
            // radioGroupNaming
            // 
            this.radioGroupNaming.ItemAppearance = appearance20;
            this.radioGroupNaming.ItemSpacingHorizontal = 10;
            this.radioGroupNaming.ItemSpacingVertical = 10;
            this.radioGroupNaming.Location = new System.Drawing.Point(24, 24);
            this.radioGroupNaming.Name = "radioGroupNaming";
            this.radioGroupNaming.Size = new System.Drawing.Size(254, 56);
            this.radioGroupNaming.TabIndex = 30;
            // 
            // groupBatchMode
            // 
            this.groupBatchMode.Controls.Add(this.labelLimitRunningTasks);
            this.groupBatchMode.Controls.Add(this.checkLimitTasksUsingSameServer);
            this.groupBatchMode.Controls.Add(this.numericMaxTasksUsingSameServer);
            this.groupBatchMode.Controls.Add(this.checkLimitTasks);
            this.groupBatchMode.Controls.Add(this.numericMaxTasks);
            this.groupBatchMode.Location = new System.Drawing.Point(11, 3);
            this.groupBatchMode.Name = "groupBatchMode";
            this.groupBatchMode.Size = new System.Drawing.Size(544, 110);
            this.groupBatchMode.SupportThemes = false;
            this.groupBatchMode.TabIndex = 1;
            this.groupBatchMode.Text = "groupBatchMode";
            // 
            // labelLimitRunningTasks
            // 
            this.labelLimitRunningTasks.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLimitRunningTasks.Location = new System.Drawing.Point(12, 19);
            this.labelLimitRunningTasks.Name = "labelLimitRunningTasks";
            this.labelLimitRunningTasks.Size = new System.Drawing.Size(520, 15);
            this.labelLimitRunningTasks.TabIndex = 0;
            this.labelLimitRunningTasks.Text = "labelLimitRunningTasks";
            // 
            // checkLimitTasksUsingSameServer
            // 
            this.checkLimitTasksUsingSameServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkLimitTasksUsingSameServer.Location = new System.Drawing.Point(24, 63);
            this.checkLimitTasksUsingSameServer.Name = "checkLimitTasksUsingSameServer";
            this.checkLimitTasksUsingSameServer.Size = new System.Drawing.Size(390, 30);
            this.checkLimitTasksUsingSameServer.TabIndex = 2;
            this.checkLimitTasksUsingSameServer.Text = "checkLimitTasksUsingSameServer";
            // 
            // numericMaxTasksUsingSameServer
            // 
            this.numericMaxTasksUsingSameServer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericMaxTasksUsingSameServer.Location = new System.Drawing.Point(420, 67);
            this.numericMaxTasksUsingSameServer.Name = "numericMaxTasksUsingSameServer";
            this.numericMaxTasksUsingSameServer.Size = new System.Drawing.Size(100, 21);
            this.numericMaxTasksUsingSameServer.TabIndex = 3;
            // 
            // checkLimitTasks
            // 
            this.checkLimitTasks.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkLimitTasks.Location = new System.Drawing.Point(24, 35);
            this.checkLimitTasks.Name = "checkLimitTasks";
            this.checkLimitTasks.Size = new System.Drawing.Size(390, 30);
            this.checkLimitTasks.TabIndex = 1;
            this.checkLimitTasks.Text = "checkLimitTasks";
            // 
            // numericMaxTasks
            // 
            this.numericMaxTasks.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericMaxTasks.Location = new System.Drawing.Point(420, 40);
            this.numericMaxTasks.Name = "numericMaxTasks";
            this.numericMaxTasks.Size = new System.Drawing.Size(100, 21);
            this.numericMaxTasks.TabIndex = 1;
            // 
            // tabPageSetupFolders
            // 
            this.tabPageSetupFolders.Controls.Add(this.groupRCCTimeoutCountdown);
            this.tabPageSetupFolders.Controls.Add(this.groupDeltaCapture);
            this.tabPageSetupFolders.Controls.Add(this.groupSetupFolders);
            this.tabPageSetupFolders.Location = new System.Drawing.Point(-10000, -10000);
            this.tabPageSetupFolders.Name = "tabPageSetupFolders";
            this.tabPageSetupFolders.Size = new System.Drawing.Size(566, 436);
            // 
            // groupRCCTimeoutCountdown
            // 
            this.groupRCCTimeoutCountdown.Controls.Add(this.invLocalizationContainer);
            this.groupRCCTimeoutCountdown.Controls.Add(this.checkWaitInfinite);
            this.groupRCCTimeoutCountdown.Location = new System.Drawing.Point(286, 277);
            this.groupRCCTimeoutCountdown.Name = "groupRCCTimeoutCountdown";
            this.groupRCCTimeoutCountdown.Size = new System.Drawing.Size(269, 119);
            this.groupRCCTimeoutCountdown.SupportThemes = false;
            this.groupRCCTimeoutCountdown.TabIndex = 9;
            this.groupRCCTimeoutCountdown.Text = "groupRCCTimeoutCountdown";
            // 
            // invLocalizationContainer
            // 
            this.invLocalizationContainer.AutoSizePanel = Dravelin.SharedGui.Forms.PanelType.Panel1;
            this.invLocalizationContainer.Location = new System.Drawing.Point(28, 63);
            this.invLocalizationContainer.MinInvariablePanelWidth = 40;
            this.invLocalizationContainer.Name = "invLocalizationContainer";
            // 
            // invLocalizationContainer.Panel1
            // 
            this.invLocalizationContainer.Panel1.Controls.Add(this.labelTimeoutValue);
            // 
            // invLocalizationContainer.Panel2
            // 
            this.invLocalizationContainer.Panel2.Controls.Add(this.numericTimeoutValue);
            this.invLocalizationContainer.Size = new System.Drawing.Size(235, 21);
            this.invLocalizationContainer.SplitterDistance = 161;
            this.invLocalizationContainer.TabIndex = 8;
            // 
            // labelTimeoutValue
            // 
            this.labelTimeoutValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTimeoutValue.Location = new System.Drawing.Point(0, 3);
            this.labelTimeoutValue.Name = "labelTimeoutValue";
            this.labelTimeoutValue.Size = new System.Drawing.Size(103, 15);
            this.labelTimeoutValue.TabIndex = 2;
            this.labelTimeoutValue.Text = "labelTimeoutValue";
            // 
            // numericTimeoutValue
            // 
            this.numericTimeoutValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericTimeoutValue.Location = new System.Drawing.Point(3, 0);
            this.numericTimeoutValue.MaxValue = 9999999;
            this.numericTimeoutValue.MinValue = 1;
            this.numericTimeoutValue.Name = "numericTimeoutValue";
            this.numericTimeoutValue.Size = new System.Drawing.Size(122, 21);
            this.numericTimeoutValue.TabIndex = 8;
            this.numericTimeoutValue.Value = 15;
            // 
            // checkWaitInfinite
            // 
            this.checkWaitInfinite.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkWaitInfinite.Location = new System.Drawing.Point(6, 32);
            this.checkWaitInfinite.Name = "checkWaitInfinite";
            this.checkWaitInfinite.Size = new System.Drawing.Size(253, 25);
            this.checkWaitInfinite.TabIndex = 7;
            this.checkWaitInfinite.Text = "checkWaitInfinite";
            // 
            // groupDeltaCapture
            // 
            this.groupDeltaCapture.Controls.Add(this.localizationContainerGroupDeltaCapture);
            this.groupDeltaCapture.Controls.Add(this.checkEnableDelta);
            this.groupDeltaCapture.Location = new System.Drawing.Point(11, 277);
            this.groupDeltaCapture.Name = "groupDeltaCapture";
            this.groupDeltaCapture.Size = new System.Drawing.Size(269, 119);
            this.groupDeltaCapture.SupportThemes = false;
            this.groupDeltaCapture.TabIndex = 5;
            this.groupDeltaCapture.Text = "groupDeltaCapture";
            // 
            // localizationContainerGroupDeltaCapture
            // 
            this.localizationContainerGroupDeltaCapture.AutoSizePanel = Dravelin.SharedGui.Forms.PanelType.Panel1;
            this.localizationContainerGroupDeltaCapture.Location = new System.Drawing.Point(28, 63);
            this.localizationContainerGroupDeltaCapture.MinInvariablePanelWidth = 40;
            this.localizationContainerGroupDeltaCapture.Name = "localizationContainerGroupDeltaCapture";
            // 
            // localizationContainerGroupDeltaCapture.Panel1
            // 
            this.localizationContainerGroupDeltaCapture.Panel1.Controls.Add(this.labelBlockSize);
            this.localizationContainerGroupDeltaCapture.Panel1.Controls.Add(this.labelMinFileSize);
            // 
            // localizationContainerGroupDeltaCapture.Panel2
            // 
            this.localizationContainerGroupDeltaCapture.Panel2.Controls.Add(this.numericBlockSize);
            this.localizationContainerGroupDeltaCapture.Panel2.Controls.Add(this.numericMinFileSize);
            this.localizationContainerGroupDeltaCapture.Size = new System.Drawing.Size(235, 50);
            this.localizationContainerGroupDeltaCapture.SplitterDistance = 142;
            this.localizationContainerGroupDeltaCapture.TabIndex = 8;
            // 
            // labelBlockSize
            // 
            this.labelBlockSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelBlockSize.Location = new System.Drawing.Point(0, 3);
            this.labelBlockSize.Name = "labelBlockSize";
            this.labelBlockSize.Size = new System.Drawing.Size(91, 15);
            this.labelBlockSize.TabIndex = 2;
            this.labelBlockSize.Text = "labelBlockSize";
            // 
            // labelMinFileSize
            // 
            this.labelMinFileSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelMinFileSize.Location = new System.Drawing.Point(0, 31);
            this.labelMinFileSize.Name = "labelMinFileSize";
            this.labelMinFileSize.Size = new System.Drawing.Size(91, 15);
            this.labelMinFileSize.TabIndex = 4;
            this.labelMinFileSize.Text = "labelMinFileSize";
            // 
            // numericBlockSize
            // 
            this.numericBlockSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericBlockSize.Location = new System.Drawing.Point(3, 0);
            this.numericBlockSize.MaxValue = 9999999;
            this.numericBlockSize.MinValue = 1;
            this.numericBlockSize.Name = "numericBlockSize";
            this.numericBlockSize.Size = new System.Drawing.Size(134, 21);
            this.numericBlockSize.TabIndex = 5;
            // 
            // numericMinFileSize
            // 
            this.numericMinFileSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericMinFileSize.Location = new System.Drawing.Point(3, 27);
            this.numericMinFileSize.MaxValue = 9999999;
            this.numericMinFileSize.MinValue = 1;
            this.numericMinFileSize.Name = "numericMinFileSize";
            this.numericMinFileSize.Size = new System.Drawing.Size(134, 21);
            this.numericMinFileSize.TabIndex = 6;
            // 
            // checkEnableDelta
            // 
            this.checkEnableDelta.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkEnableDelta.Location = new System.Drawing.Point(6, 32);
            this.checkEnableDelta.Name = "checkEnableDelta";
            this.checkEnableDelta.Size = new System.Drawing.Size(253, 25);
            this.checkEnableDelta.TabIndex = 4;
            this.checkEnableDelta.Text = "checkEnableDelta";
            // 
            // groupSetupFolders
            // 
            this.groupSetupFolders.Controls.Add(this.buttonHelp);
            this.groupSetupFolders.Controls.Add(this.localizationContainerForSetupFolderGrid);
            this.groupSetupFolders.Location = new System.Drawing.Point(11, 3);
            this.groupSetupFolders.Name = "groupSetupFolders";
            this.groupSetupFolders.Size = new System.Drawing.Size(544, 268);
            this.groupSetupFolders.SupportThemes = false;
            this.groupSetupFolders.TabIndex = 4;
            this.groupSetupFolders.Text = "groupSetupFolders";
            // 
            // buttonHelp
            // 
            this.buttonHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonHelp.Location = new System.Drawing.Point(516, 75);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(22, 22);
            this.buttonHelp.TabIndex = 4;
            this.buttonHelp.Text = "?";
            // 
            // localizationContainerForSetupFolderGrid
            // 
            this.localizationContainerForSetupFolderGrid.Location = new System.Drawing.Point(6, 19);
            this.localizationContainerForSetupFolderGrid.Name = "localizationContainerForSetupFolderGrid";
            // 
            // localizationContainerForSetupFolderGrid.Panel1
            // 
            this.localizationContainerForSetupFolderGrid.Panel1.Controls.Add(this.setupFoldersGridControl);
            // 
            // localizationContainerForSetupFolderGrid.Panel2
            // 
            this.localizationContainerForSetupFolderGrid.Panel2.Controls.Add(this.buttonRemoveFolder);
            this.localizationContainerForSetupFolderGrid.Panel2.Controls.Add(this.buttonAddFolder);
            this.localizationContainerForSetupFolderGrid.Size = new System.Drawing.Size(532, 243);
            this.localizationContainerForSetupFolderGrid.SplitterDistance = 420;
            this.localizationContainerForSetupFolderGrid.TabIndex = 0;
            // 
            // buttonRemoveFolder
            // 
            this.buttonRemoveFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRemoveFolder.Location = new System.Drawing.Point(3, 28);
            this.buttonRemoveFolder.Name = "buttonRemoveFolder";
            this.buttonRemoveFolder.Size = new System.Drawing.Size(115, 22);
            this.buttonRemoveFolder.TabIndex = 3;
            this.buttonRemoveFolder.Text = "buttonRemoveFolder";
            // 
            // buttonAddFolder
            // 
            this.buttonAddFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAddFolder.Location = new System.Drawing.Point(3, 0);
            this.buttonAddFolder.Name = "buttonAddFolder";
            this.buttonAddFolder.Size = new System.Drawing.Size(115, 22);
            this.buttonAddFolder.TabIndex = 2;
            this.buttonAddFolder.Text = "buttonAddFolder";
            // 
            // tabPageNotifications
            // 
            this.tabPageNotifications.Controls.Add(this.groupNotificationMethod);
            this.tabPageNotifications.Controls.Add(this.groupEmailNotifyOnConversionFinished);
            this.tabPageNotifications.Controls.Add(this.groupEmailNotifyOnConversionStarted);
            this.tabPageNotifications.Location = new System.Drawing.Point(-10000, -10000);
            this.tabPageNotifications.Name = "tabPageNotifications";
            this.tabPageNotifications.Size = new System.Drawing.Size(566, 436);
            // 
            // groupNotificationMethod
            // 
            this.groupNotificationMethod.Controls.Add(this.checkSendMessagesOnIntermediateSynchronizations);
            this.groupNotificationMethod.Controls.Add(this.radioNotificationMethodSmtp);
            this.groupNotificationMethod.Controls.Add(this.buttonSmtpPreferences);
            this.groupNotificationMethod.Controls.Add(this.radioNotificationMethodMapi);
            this.groupNotificationMethod.Location = new System.Drawing.Point(11, 301);
            this.groupNotificationMethod.Name = "groupNotificationMethod";
            this.groupNotificationMethod.Size = new System.Drawing.Size(544, 89);
            this.groupNotificationMethod.SupportThemes = false;
            this.groupNotificationMethod.TabIndex = 2;
            this.groupNotificationMethod.Text = "groupNotificationMethod";
            // 
            // checkSendMessagesOnIntermediateSynchronizations
            // 
            this.checkSendMessagesOnIntermediateSynchronizations.Location = new System.Drawing.Point(232, 19);
            this.checkSendMessagesOnIntermediateSynchronizations.Name = "checkSendMessagesOnIntermediateSynchronizations";
            this.checkSendMessagesOnIntermediateSynchronizations.Size = new System.Drawing.Size(300, 39);
            this.checkSendMessagesOnIntermediateSynchronizations.TabIndex = 10;
            this.checkSendMessagesOnIntermediateSynchronizations.Text = "checkSendMessagesOnIntermediateSynchronizations";
            // 
            // radioNotificationMethodSmtp
            // 
            this.radioNotificationMethodSmtp.ItemAppearance = appearance26;
            this.radioNotificationMethodSmtp.ItemSpacingVertical = 4;
            this.radioNotificationMethodSmtp.Location = new System.Drawing.Point(12, 39);
            this.radioNotificationMethodSmtp.Name = "radioNotificationMethodSmtp";
            this.radioNotificationMethodSmtp.Size = new System.Drawing.Size(215, 19);
            this.radioNotificationMethodSmtp.TabIndex = 9;
            // 
            // buttonSmtpPreferences
            // 
            this.buttonSmtpPreferences.Location = new System.Drawing.Point(38, 62);
            this.buttonSmtpPreferences.Name = "buttonSmtpPreferences";
            this.buttonSmtpPreferences.Size = new System.Drawing.Size(100, 22);
            this.buttonSmtpPreferences.TabIndex = 11;
            this.buttonSmtpPreferences.Text = "buttonSmtpPreferences";
            // 
            // radioNotificationMethodMapi
            // 
            this.radioNotificationMethodMapi.ItemAppearance = appearance22;
            this.radioNotificationMethodMapi.ItemSpacingVertical = 4;
            this.radioNotificationMethodMapi.Location = new System.Drawing.Point(12, 18);
            this.radioNotificationMethodMapi.Name = "radioNotificationMethodMapi";
            this.radioNotificationMethodMapi.Size = new System.Drawing.Size(215, 19);
            this.radioNotificationMethodMapi.TabIndex = 8;
            // 
            // groupEmailNotifyOnConversionFinished
            // 
            this.groupEmailNotifyOnConversionFinished.Controls.Add(this.checkUseAdvancedReportFormat);
            this.groupEmailNotifyOnConversionFinished.Controls.Add(this.textEmailToSendOnFinish);
            this.groupEmailNotifyOnConversionFinished.Controls.Add(this.checkEmailAttachSuccededLogs);
            this.groupEmailNotifyOnConversionFinished.Controls.Add(this.checkEmailAttachFailedLogs);
            this.groupEmailNotifyOnConversionFinished.Controls.Add(this.labelEmailToSendOnFinish);
            this.groupEmailNotifyOnConversionFinished.Controls.Add(this.textEmailSubjForFinish);
            this.groupEmailNotifyOnConversionFinished.Controls.Add(this.checkEmailEnableNotifyOnFinish);
            this.groupEmailNotifyOnConversionFinished.Controls.Add(this.labelEmailSubjForFinish);
            this.groupEmailNotifyOnConversionFinished.Location = new System.Drawing.Point(11, 3);
            this.groupEmailNotifyOnConversionFinished.Name = "groupEmailNotifyOnConversionFinished";
            this.groupEmailNotifyOnConversionFinished.Size = new System.Drawing.Size(544, 172);
            this.groupEmailNotifyOnConversionFinished.SupportThemes = false;
            this.groupEmailNotifyOnConversionFinished.TabIndex = 0;
            this.groupEmailNotifyOnConversionFinished.Text = "groupEmailNotifyOnConversionFinished";
            // 
            // checkUseAdvancedReportFormat
            // 
            this.checkUseAdvancedReportFormat.Location = new System.Drawing.Point(232, 147);
            this.checkUseAdvancedReportFormat.Name = "checkUseAdvancedReportFormat";
            this.checkUseAdvancedReportFormat.Size = new System.Drawing.Size(300, 20);
            this.checkUseAdvancedReportFormat.TabIndex = 12;
            this.checkUseAdvancedReportFormat.Text = "checkUseAdvancedReportFormat";
            // 
            // textEmailToSendOnFinish
            // 
            this.textEmailToSendOnFinish.AcceptsReturn = true;
            this.textEmailToSendOnFinish.Location = new System.Drawing.Point(232, 33);
            this.textEmailToSendOnFinish.Multiline = true;
            this.textEmailToSendOnFinish.Name = "textEmailToSendOnFinish";
            this.textEmailToSendOnFinish.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this.textEmailToSendOnFinish.Size = new System.Drawing.Size(300, 42);
            this.textEmailToSendOnFinish.TabIndex = 1;
            this.textEmailToSendOnFinish.Text = "textEmailToSendOnFinish";
            // 
            // checkEmailAttachSuccededLogs
            // 
            this.checkEmailAttachSuccededLogs.Location = new System.Drawing.Point(232, 108);
            this.checkEmailAttachSuccededLogs.Name = "checkEmailAttachSuccededLogs";
            this.checkEmailAttachSuccededLogs.Size = new System.Drawing.Size(300, 15);
            this.checkEmailAttachSuccededLogs.TabIndex = 3;
            this.checkEmailAttachSuccededLogs.Text = "checkEmailAttachSuccededLogs";
            // 
            // checkEmailAttachFailedLogs
            // 
            this.checkEmailAttachFailedLogs.Location = new System.Drawing.Point(232, 129);
            this.checkEmailAttachFailedLogs.Name = "checkEmailAttachFailedLogs";
            this.checkEmailAttachFailedLogs.Size = new System.Drawing.Size(300, 15);
            this.checkEmailAttachFailedLogs.TabIndex = 4;
            this.checkEmailAttachFailedLogs.Text = "checkEmailAttachFailedLogs";
            // 
            // labelEmailToSendOnFinish
            // 
            this.labelEmailToSendOnFinish.Location = new System.Drawing.Point(38, 41);
            this.labelEmailToSendOnFinish.Name = "labelEmailToSendOnFinish";
            this.labelEmailToSendOnFinish.Size = new System.Drawing.Size(188, 17);
            this.labelEmailToSendOnFinish.TabIndex = 1;
            this.labelEmailToSendOnFinish.Text = "labelEmailToSendOnFinish";
            // 
            // textEmailSubjForFinish
            // 
            this.textEmailSubjForFinish.Location = new System.Drawing.Point(232, 81);
            this.textEmailSubjForFinish.Name = "textEmailSubjForFinish";
            this.textEmailSubjForFinish.Size = new System.Drawing.Size(300, 21);
            this.textEmailSubjForFinish.TabIndex = 2;
            this.textEmailSubjForFinish.Text = "textEmailSubjForFinish";
            // 
            // checkEmailEnableNotifyOnFinish
            // 
            this.checkEmailEnableNotifyOnFinish.Location = new System.Drawing.Point(12, 20);
            this.checkEmailEnableNotifyOnFinish.Name = "checkEmailEnableNotifyOnFinish";
            this.checkEmailEnableNotifyOnFinish.Size = new System.Drawing.Size(214, 15);
            this.checkEmailEnableNotifyOnFinish.TabIndex = 0;
            this.checkEmailEnableNotifyOnFinish.Text = "checkEmailEnableNotifyOnFinish";
            // 
            // labelEmailSubjForFinish
            // 
            this.labelEmailSubjForFinish.Location = new System.Drawing.Point(38, 84);
            this.labelEmailSubjForFinish.Name = "labelEmailSubjForFinish";
            this.labelEmailSubjForFinish.Size = new System.Drawing.Size(188, 17);
            this.labelEmailSubjForFinish.TabIndex = 3;
            this.labelEmailSubjForFinish.Text = "labelEmailSubjForFinish";
            // 
            // groupEmailNotifyOnConversionStarted
            // 
            this.groupEmailNotifyOnConversionStarted.Controls.Add(this.textEmailToSendOnStart);
            this.groupEmailNotifyOnConversionStarted.Controls.Add(this.labelEmailToSendOnStart);
            this.groupEmailNotifyOnConversionStarted.Controls.Add(this.checkEmailEnableNotifyOnStart);
            this.groupEmailNotifyOnConversionStarted.Controls.Add(this.labelEmailSubjForStart);
            this.groupEmailNotifyOnConversionStarted.Controls.Add(this.textEmailSubjForStart);
            this.groupEmailNotifyOnConversionStarted.Location = new System.Drawing.Point(11, 181);
            this.groupEmailNotifyOnConversionStarted.Name = "groupEmailNotifyOnConversionStarted";
            this.groupEmailNotifyOnConversionStarted.Size = new System.Drawing.Size(544, 115);
            this.groupEmailNotifyOnConversionStarted.SupportThemes = false;
            this.groupEmailNotifyOnConversionStarted.TabIndex = 1;
            this.groupEmailNotifyOnConversionStarted.Text = "groupEmailNotifyOnConversionStarted";
            // 
            // textEmailToSendOnStart
            // 
            this.textEmailToSendOnStart.AcceptsReturn = true;
            this.textEmailToSendOnStart.Location = new System.Drawing.Point(232, 33);
            this.textEmailToSendOnStart.Multiline = true;
            this.textEmailToSendOnStart.Name = "textEmailToSendOnStart";
            this.textEmailToSendOnStart.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this.textEmailToSendOnStart.Size = new System.Drawing.Size(300, 42);
            this.textEmailToSendOnStart.TabIndex = 6;
            this.textEmailToSendOnStart.Text = "textEmailToSendOnStart";
            // 
            // labelEmailToSendOnStart
            // 
            this.labelEmailToSendOnStart.Location = new System.Drawing.Point(38, 41);
            this.labelEmailToSendOnStart.Name = "labelEmailToSendOnStart";
            this.labelEmailToSendOnStart.Size = new System.Drawing.Size(188, 17);
            this.labelEmailToSendOnStart.TabIndex = 1;
            this.labelEmailToSendOnStart.Text = "labelEmailToSendOnStart";
            // 
            // checkEmailEnableNotifyOnStart
            // 
            this.checkEmailEnableNotifyOnStart.Location = new System.Drawing.Point(12, 20);
            this.checkEmailEnableNotifyOnStart.Name = "checkEmailEnableNotifyOnStart";
            this.checkEmailEnableNotifyOnStart.Size = new System.Drawing.Size(214, 13);
            this.checkEmailEnableNotifyOnStart.TabIndex = 5;
            this.checkEmailEnableNotifyOnStart.Text = "checkEmailEnableNotifyOnStart";
            // 
            // labelEmailSubjForStart
            // 
            this.labelEmailSubjForStart.Location = new System.Drawing.Point(38, 84);
            this.labelEmailSubjForStart.Name = "labelEmailSubjForStart";
            this.labelEmailSubjForStart.Size = new System.Drawing.Size(188, 17);
            this.labelEmailSubjForStart.TabIndex = 3;
            this.labelEmailSubjForStart.Text = "labelEmailSubjForStart";
            // 
            // textEmailSubjForStart
            // 
            this.textEmailSubjForStart.Location = new System.Drawing.Point(232, 81);
            this.textEmailSubjForStart.Name = "textEmailSubjForStart";
            this.textEmailSubjForStart.Size = new System.Drawing.Size(300, 21);
            this.textEmailSubjForStart.TabIndex = 7;
            this.textEmailSubjForStart.Text = "textEmailSubjForStart";
            // 
            // tabPageServers
            // 
            this.tabPageServers.Controls.Add(this.groupServerInfo);
            this.tabPageServers.Controls.Add(this.groupServers);
            this.tabPageServers.Location = new System.Drawing.Point(-10000, -10000);
            this.tabPageServers.Name = "tabPageServers";
            this.tabPageServers.Size = new System.Drawing.Size(566, 436);
            // 
            // groupServerInfo
            // 
            this.groupServerInfo.Controls.Add(this.localizationContainerForEsxProperties);
            this.groupServerInfo.Controls.Add(this.buttonEsxVaDeployHelp);
            this.groupServerInfo.Controls.Add(this.checkBoxUseEsxVa);
            this.groupServerInfo.Controls.Add(this.buttonEsxVaHelp);
            this.groupServerInfo.Controls.Add(this.checkCreateUser);
            this.groupServerInfo.Controls.Add(this.buttonVzBoostHelp);
            this.groupServerInfo.Controls.Add(this.labelLogin);
            this.groupServerInfo.Controls.Add(this.checkBoxEnableVZBoost);
            this.groupServerInfo.Controls.Add(this.labelRootPassRep);
            this.groupServerInfo.Controls.Add(this.labelRootPass);
            this.groupServerInfo.Controls.Add(this.labelNonRootPassRep);
            this.groupServerInfo.Controls.Add(this.labelNonRootPass);
            this.groupServerInfo.Controls.Add(this.labelServerName);
            this.groupServerInfo.Location = new System.Drawing.Point(13, 149);
            this.groupServerInfo.Name = "groupServerInfo";
            this.groupServerInfo.Size = new System.Drawing.Size(471, 237);
            this.groupServerInfo.SupportThemes = false;
            this.groupServerInfo.TabIndex = 1;
            this.groupServerInfo.Text = "groupServerInfo";
            // 
            // localizationContainerForEsxProperties
            // 
            this.localizationContainerForEsxProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.localizationContainerForEsxProperties.Location = new System.Drawing.Point(128, 19);
            this.localizationContainerForEsxProperties.Name = "localizationContainerForEsxProperties";
            // 
            // localizationContainerForEsxProperties.Panel1
            // 
            this.localizationContainerForEsxProperties.Panel1.Controls.Add(this.textBoxServerName);
            this.localizationContainerForEsxProperties.Panel1.Controls.Add(this.textBoxNonRootPass);
            this.localizationContainerForEsxProperties.Panel1.Controls.Add(this.textBoxNonRootPassRep);
            this.localizationContainerForEsxProperties.Panel1.Controls.Add(this.textBoxRootPass);
            this.localizationContainerForEsxProperties.Panel1.Controls.Add(this.textBoxRootPassRep);
            this.localizationContainerForEsxProperties.Panel1.Controls.Add(this.textBoxLogin);
            // 
            // localizationContainerForEsxProperties.Panel2
            // 
            this.localizationContainerForEsxProperties.Panel2.Controls.Add(this.buttonInstallServer);
            this.localizationContainerForEsxProperties.Panel2.Controls.Add(this.buttonInstallingCancel);
            this.localizationContainerForEsxProperties.Panel2.Controls.Add(this.buttonUninstallServer);
            this.localizationContainerForEsxProperties.Panel2.Controls.Add(this.buttonAdvOptions);
            this.localizationContainerForEsxProperties.Panel2.Controls.Add(this.buttonUseEsxVa);
            this.localizationContainerForEsxProperties.Size = new System.Drawing.Size(305, 158);
            this.localizationContainerForEsxProperties.SplitterDistance = 188;
            this.localizationContainerForEsxProperties.TabIndex = 0;
            // 
            // textBoxServerName
            // 
            this.textBoxServerName.Location = new System.Drawing.Point(0, 0);
            this.textBoxServerName.Name = "textBoxServerName";
            this.textBoxServerName.Size = new System.Drawing.Size(175, 21);
            this.textBoxServerName.TabIndex = 5;
            // 
            // textBoxNonRootPass
            // 
            this.textBoxNonRootPass.Enabled = false;
            this.textBoxNonRootPass.Location = new System.Drawing.Point(0, 54);
            this.textBoxNonRootPass.Name = "textBoxNonRootPass";
            this.textBoxNonRootPass.PasswordChar = '*';
            this.textBoxNonRootPass.Size = new System.Drawing.Size(175, 21);
            this.textBoxNonRootPass.TabIndex = 7;
            // 
            // textBoxNonRootPassRep
            // 
            this.textBoxNonRootPassRep.Enabled = false;
            this.textBoxNonRootPassRep.Location = new System.Drawing.Point(0, 81);
            this.textBoxNonRootPassRep.Name = "textBoxNonRootPassRep";
            this.textBoxNonRootPassRep.PasswordChar = '*';
            this.textBoxNonRootPassRep.Size = new System.Drawing.Size(175, 21);
            this.textBoxNonRootPassRep.TabIndex = 8;
            // 
            // textBoxRootPass
            // 
            this.textBoxRootPass.Location = new System.Drawing.Point(0, 108);
            this.textBoxRootPass.Name = "textBoxRootPass";
            this.textBoxRootPass.PasswordChar = '*';
            this.textBoxRootPass.Size = new System.Drawing.Size(175, 21);
            this.textBoxRootPass.TabIndex = 9;
            // 
            // textBoxRootPassRep
            // 
            this.textBoxRootPassRep.Location = new System.Drawing.Point(0, 135);
            this.textBoxRootPassRep.Name = "textBoxRootPassRep";
            this.textBoxRootPassRep.PasswordChar = '*';
            this.textBoxRootPassRep.Size = new System.Drawing.Size(175, 21);
            this.textBoxRootPassRep.TabIndex = 10;
            // 
            // textBoxLogin
            // 
            this.textBoxLogin.Location = new System.Drawing.Point(0, 27);
            this.textBoxLogin.Name = "textBoxLogin";
            this.textBoxLogin.Size = new System.Drawing.Size(175, 21);
            this.textBoxLogin.TabIndex = 6;
            this.textBoxLogin.Text = "vConverter";
            // 
            // buttonInstallServer
            // 
            this.buttonInstallServer.Location = new System.Drawing.Point(3, 0);
            this.buttonInstallServer.Name = "buttonInstallServer";
            this.buttonInstallServer.Size = new System.Drawing.Size(120, 22);
            this.buttonInstallServer.TabIndex = 11;
            this.buttonInstallServer.Text = "buttonInstallServer";
            // 
            // buttonInstallingCancel
            // 
            this.buttonInstallingCancel.Location = new System.Drawing.Point(3, 56);
            this.buttonInstallingCancel.Name = "buttonInstallingCancel";
            this.buttonInstallingCancel.Size = new System.Drawing.Size(120, 22);
            this.buttonInstallingCancel.TabIndex = 13;
            this.buttonInstallingCancel.Text = "buttonInstallingCancel";
            // 
            // buttonUninstallServer
            // 
            this.buttonUninstallServer.Location = new System.Drawing.Point(3, 28);
            this.buttonUninstallServer.Name = "buttonUninstallServer";
            this.buttonUninstallServer.Size = new System.Drawing.Size(120, 22);
            this.buttonUninstallServer.TabIndex = 12;
            this.buttonUninstallServer.Text = "buttonUninstallServer";
            // 
            // buttonAdvOptions
            // 
            this.buttonAdvOptions.Location = new System.Drawing.Point(3, 106);
            this.buttonAdvOptions.Name = "buttonAdvOptions";
            this.buttonAdvOptions.Size = new System.Drawing.Size(120, 22);
            this.buttonAdvOptions.TabIndex = 14;
            this.buttonAdvOptions.Text = "buttonAdvOptions";
            // 
            // buttonUseEsxVa
            // 
            this.buttonUseEsxVa.Location = new System.Drawing.Point(3, 134);
            this.buttonUseEsxVa.Name = "buttonUseEsxVa";
            this.buttonUseEsxVa.Size = new System.Drawing.Size(120, 22);
            this.buttonUseEsxVa.TabIndex = 15;
            this.buttonUseEsxVa.Text = "buttonUseVa";
            // 
            // buttonEsxVaDeployHelp
            // 
            this.buttonEsxVaDeployHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonEsxVaDeployHelp.Location = new System.Drawing.Point(439, 19);
            this.buttonEsxVaDeployHelp.Name = "buttonEsxVaDeployHelp";
            this.buttonEsxVaDeployHelp.Size = new System.Drawing.Size(22, 22);
            this.buttonEsxVaDeployHelp.TabIndex = 16;
            this.buttonEsxVaDeployHelp.Text = "?";
            // 
            // checkBoxUseEsxVa
            // 
            this.checkBoxUseEsxVa.Checked = true;
            this.checkBoxUseEsxVa.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUseEsxVa.Location = new System.Drawing.Point(128, 212);
            this.checkBoxUseEsxVa.Name = "checkBoxUseEsxVa";
            this.checkBoxUseEsxVa.Size = new System.Drawing.Size(305, 17);
            this.checkBoxUseEsxVa.TabIndex = 20;
            this.checkBoxUseEsxVa.Text = "checkBoxUseEsxVa";
            // 
            // buttonEsxVaHelp
            // 
            this.buttonEsxVaHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonEsxVaHelp.Location = new System.Drawing.Point(439, 208);
            this.buttonEsxVaHelp.Name = "buttonEsxVaHelp";
            this.buttonEsxVaHelp.Size = new System.Drawing.Size(22, 22);
            this.buttonEsxVaHelp.TabIndex = 21;
            this.buttonEsxVaHelp.Text = "?";
            // 
            // checkCreateUser
            // 
            this.checkCreateUser.Checked = true;
            this.checkCreateUser.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkCreateUser.Location = new System.Drawing.Point(128, 194);
            this.checkCreateUser.Name = "checkCreateUser";
            this.checkCreateUser.Size = new System.Drawing.Size(305, 17);
            this.checkCreateUser.TabIndex = 19;
            this.checkCreateUser.Text = "checkCreateUser";
            // 
            // buttonVzBoostHelp
            // 
            this.buttonVzBoostHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonVzBoostHelp.Location = new System.Drawing.Point(439, 172);
            this.buttonVzBoostHelp.Name = "buttonVzBoostHelp";
            this.buttonVzBoostHelp.Size = new System.Drawing.Size(22, 22);
            this.buttonVzBoostHelp.TabIndex = 18;
            this.buttonVzBoostHelp.Text = "?";
            // 
            // labelLogin
            // 
            this.labelLogin.Location = new System.Drawing.Point(6, 49);
            this.labelLogin.Name = "labelLogin";
            this.labelLogin.Size = new System.Drawing.Size(114, 14);
            this.labelLogin.TabIndex = 2;
            this.labelLogin.Text = "labelLogin";
            // 
            // checkBoxEnableVZBoost
            // 
            this.checkBoxEnableVZBoost.Checked = true;
            this.checkBoxEnableVZBoost.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxEnableVZBoost.Location = new System.Drawing.Point(128, 176);
            this.checkBoxEnableVZBoost.Name = "checkBoxEnableVZBoost";
            this.checkBoxEnableVZBoost.Size = new System.Drawing.Size(305, 17);
            this.checkBoxEnableVZBoost.TabIndex = 17;
            this.checkBoxEnableVZBoost.Text = "checkEnableVZBoost";
            // 
            // labelRootPassRep
            // 
            this.labelRootPassRep.Location = new System.Drawing.Point(6, 157);
            this.labelRootPassRep.Name = "labelRootPassRep";
            this.labelRootPassRep.Size = new System.Drawing.Size(114, 14);
            this.labelRootPassRep.TabIndex = 10;
            this.labelRootPassRep.Text = "labelRootPassRep";
            // 
            // labelRootPass
            // 
            this.labelRootPass.Location = new System.Drawing.Point(6, 130);
            this.labelRootPass.Name = "labelRootPass";
            this.labelRootPass.Size = new System.Drawing.Size(114, 14);
            this.labelRootPass.TabIndex = 8;
            this.labelRootPass.Text = "labelRootPass";
            // 
            // labelNonRootPassRep
            // 
            this.labelNonRootPassRep.Location = new System.Drawing.Point(6, 103);
            this.labelNonRootPassRep.Name = "labelNonRootPassRep";
            this.labelNonRootPassRep.Size = new System.Drawing.Size(114, 14);
            this.labelNonRootPassRep.TabIndex = 6;
            this.labelNonRootPassRep.Text = "labelNonRootPassRep";
            // 
            // labelNonRootPass
            // 
            this.labelNonRootPass.Location = new System.Drawing.Point(6, 76);
            this.labelNonRootPass.Name = "labelNonRootPass";
            this.labelNonRootPass.Size = new System.Drawing.Size(114, 14);
            this.labelNonRootPass.TabIndex = 4;
            this.labelNonRootPass.Text = "labelNonRootPass";
            // 
            // labelServerName
            // 
            this.labelServerName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelServerName.Location = new System.Drawing.Point(6, 24);
            this.labelServerName.Name = "labelServerName";
            this.labelServerName.Size = new System.Drawing.Size(114, 14);
            this.labelServerName.TabIndex = 0;
            this.labelServerName.Text = "labelServerName";
            // 
            // groupServers
            // 
            this.groupServers.Controls.Add(this.localizationContainerForEsxGrid);
            this.groupServers.Location = new System.Drawing.Point(11, 3);
            this.groupServers.Name = "groupServers";
            this.groupServers.Size = new System.Drawing.Size(544, 140);
            this.groupServers.SupportThemes = false;
            this.groupServers.TabIndex = 0;
            this.groupServers.Text = "groupServers";
            // 
            // localizationContainerForEsxGrid
            // 
            this.localizationContainerForEsxGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.localizationContainerForEsxGrid.Location = new System.Drawing.Point(6, 19);
            this.localizationContainerForEsxGrid.Name = "localizationContainerForEsxGrid";
            // 
            // localizationContainerForEsxGrid.Panel1
            // 
            this.localizationContainerForEsxGrid.Panel1.Controls.Add(this.serversListGridControl);
            // 
            // localizationContainerForEsxGrid.Panel2
            // 
            this.localizationContainerForEsxGrid.Panel2.Controls.Add(this.buttonAddServer);
            this.localizationContainerForEsxGrid.Panel2.Controls.Add(this.buttonEditServer);
            this.localizationContainerForEsxGrid.Panel2.Controls.Add(this.buttonDeleteServer);
            this.localizationContainerForEsxGrid.Panel2.Controls.Add(this.buttonTest);
            this.localizationContainerForEsxGrid.Size = new System.Drawing.Size(532, 115);
            this.localizationContainerForEsxGrid.SplitterDistance = 427;
            this.localizationContainerForEsxGrid.TabIndex = 28;
            // 
            // buttonAddServer
            // 
            this.buttonAddServer.Location = new System.Drawing.Point(3, 0);
            this.buttonAddServer.Name = "buttonAddServer";
            this.buttonAddServer.Size = new System.Drawing.Size(108, 22);
            this.buttonAddServer.TabIndex = 1;
            this.buttonAddServer.Text = "buttonAddServer";
            this.buttonAddServer.Click += new System.EventHandler(OnAddServerClicked);
            // 
            // buttonEditServer
            // 
            this.buttonEditServer.Location = new System.Drawing.Point(3, 28);
            this.buttonEditServer.Name = "buttonEditServer";
            this.buttonEditServer.Size = new System.Drawing.Size(108, 22);
            this.buttonEditServer.TabIndex = 2;
            this.buttonEditServer.Text = "buttonEditServer";
            // 
            // buttonDeleteServer
            // 
            this.buttonDeleteServer.Location = new System.Drawing.Point(3, 56);
            this.buttonDeleteServer.Name = "buttonDeleteServer";
            this.buttonDeleteServer.Size = new System.Drawing.Size(108, 22);
            this.buttonDeleteServer.TabIndex = 3;
            this.buttonDeleteServer.Text = "buttonDeleteServer";
            this.buttonDeleteServer.Click += new System.EventHandler(OnDeleteServerClicked);
            // 
            // buttonTest
            // 
            this.buttonTest.Location = new System.Drawing.Point(3, 84);
            this.buttonTest.Name = "buttonTest";
            this.buttonTest.Size = new System.Drawing.Size(108, 22);
            this.buttonTest.TabIndex = 4;
            this.buttonTest.Text = "buttonTest";
            // 
            // tabPageXenServers
            // 
            this.tabPageXenServers.Controls.Add(this.groupXenServerInfo);
            this.tabPageXenServers.Controls.Add(this.groupXenServers);
            this.tabPageXenServers.Location = new System.Drawing.Point(-10000, -10000);
            this.tabPageXenServers.Name = "tabPageXenServers";
            this.tabPageXenServers.Size = new System.Drawing.Size(566, 436);
            // 
            // groupXenServerInfo
            // 
            this.groupXenServerInfo.Controls.Add(this.localizationContainerForXenProperties);
            this.groupXenServerInfo.Controls.Add(this.buttonXenVaDeployHelp);
            this.groupXenServerInfo.Controls.Add(this.buttonXenVaHelp);
            this.groupXenServerInfo.Controls.Add(this.checkBoxUseXenVa);
            this.groupXenServerInfo.Controls.Add(this.labelXenLogin);
            this.groupXenServerInfo.Controls.Add(this.labelXenRootPassRep);
            this.groupXenServerInfo.Controls.Add(this.labelXenRootPass);
            this.groupXenServerInfo.Controls.Add(this.labelXenNonRootPassRep);
            this.groupXenServerInfo.Controls.Add(this.labelXenNonRootPass);
            this.groupXenServerInfo.Controls.Add(this.labelXenServerName);
            this.groupXenServerInfo.Location = new System.Drawing.Point(13, 149);
            this.groupXenServerInfo.Name = "groupXenServerInfo";
            this.groupXenServerInfo.Size = new System.Drawing.Size(471, 237);
            this.groupXenServerInfo.SupportThemes = false;
            this.groupXenServerInfo.TabIndex = 1;
            this.groupXenServerInfo.Text = "groupXenServerInfo";
            // 
            // localizationContainerForXenProperties
            // 
            this.localizationContainerForXenProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.localizationContainerForXenProperties.Location = new System.Drawing.Point(128, 19);
            this.localizationContainerForXenProperties.Name = "localizationContainerForXenProperties";
            // 
            // localizationContainerForXenProperties.Panel1
            // 
            this.localizationContainerForXenProperties.Panel1.Controls.Add(this.textboxXenServerName);
            this.localizationContainerForXenProperties.Panel1.Controls.Add(this.textBoxNonRootXenPass);
            this.localizationContainerForXenProperties.Panel1.Controls.Add(this.textBoxNonRootXenPassRep);
            this.localizationContainerForXenProperties.Panel1.Controls.Add(this.textBoxRootXenPass);
            this.localizationContainerForXenProperties.Panel1.Controls.Add(this.textBoxRootXenPassRep);
            this.localizationContainerForXenProperties.Panel1.Controls.Add(this.textBoxXenLogin);
            // 
            // localizationContainerForXenProperties.Panel2
            // 
            this.localizationContainerForXenProperties.Panel2.Controls.Add(this.buttonUseXenVa);
            this.localizationContainerForXenProperties.Panel2.Controls.Add(this.buttonInstallingXenCancel);
            this.localizationContainerForXenProperties.Panel2.Controls.Add(this.buttonInstallXenServer);
            this.localizationContainerForXenProperties.Panel2.Controls.Add(this.buttonXenAdvOptions);
            this.localizationContainerForXenProperties.Panel2.Controls.Add(this.buttonUninstallXenServer);
            this.localizationContainerForXenProperties.Size = new System.Drawing.Size(305, 159);
            this.localizationContainerForXenProperties.SplitterDistance = 169;
            this.localizationContainerForXenProperties.TabIndex = 0;
            // 
            // textboxXenServerName
            // 
            this.textboxXenServerName.Location = new System.Drawing.Point(0, 0);
            this.textboxXenServerName.Name = "textboxXenServerName";
            this.textboxXenServerName.Size = new System.Drawing.Size(156, 21);
            this.textboxXenServerName.TabIndex = 6;
            // 
            // textBoxNonRootXenPass
            // 
            this.textBoxNonRootXenPass.Location = new System.Drawing.Point(0, 54);
            this.textBoxNonRootXenPass.Name = "textBoxNonRootXenPass";
            this.textBoxNonRootXenPass.PasswordChar = '*';
            this.textBoxNonRootXenPass.Size = new System.Drawing.Size(156, 21);
            this.textBoxNonRootXenPass.TabIndex = 8;
            // 
            // textBoxNonRootXenPassRep
            // 
            this.textBoxNonRootXenPassRep.Location = new System.Drawing.Point(0, 81);
            this.textBoxNonRootXenPassRep.Name = "textBoxNonRootXenPassRep";
            this.textBoxNonRootXenPassRep.PasswordChar = '*';
            this.textBoxNonRootXenPassRep.Size = new System.Drawing.Size(156, 21);
            this.textBoxNonRootXenPassRep.TabIndex = 9;
            // 
            // textBoxRootXenPass
            // 
            this.textBoxRootXenPass.Location = new System.Drawing.Point(0, 108);
            this.textBoxRootXenPass.Name = "textBoxRootXenPass";
            this.textBoxRootXenPass.PasswordChar = '*';
            this.textBoxRootXenPass.Size = new System.Drawing.Size(156, 21);
            this.textBoxRootXenPass.TabIndex = 10;
            // 
            // textBoxRootXenPassRep
            // 
            this.textBoxRootXenPassRep.Location = new System.Drawing.Point(0, 135);
            this.textBoxRootXenPassRep.Name = "textBoxRootXenPassRep";
            this.textBoxRootXenPassRep.PasswordChar = '*';
            this.textBoxRootXenPassRep.Size = new System.Drawing.Size(156, 21);
            this.textBoxRootXenPassRep.TabIndex = 11;
            // 
            // textBoxXenLogin
            // 
            this.textBoxXenLogin.Location = new System.Drawing.Point(0, 27);
            this.textBoxXenLogin.Name = "textBoxXenLogin";
            this.textBoxXenLogin.Size = new System.Drawing.Size(156, 21);
            this.textBoxXenLogin.TabIndex = 7;
            this.textBoxXenLogin.Text = "root";
            // 
            // buttonUseXenVa
            // 
            this.buttonUseXenVa.Location = new System.Drawing.Point(3, 134);
            this.buttonUseXenVa.Name = "buttonUseXenVa";
            this.buttonUseXenVa.Size = new System.Drawing.Size(139, 22);
            this.buttonUseXenVa.TabIndex = 16;
            this.buttonUseXenVa.Text = "buttonUseVa";
            // 
            // buttonInstallingXenCancel
            // 
            this.buttonInstallingXenCancel.Location = new System.Drawing.Point(3, 56);
            this.buttonInstallingXenCancel.Name = "buttonInstallingXenCancel";
            this.buttonInstallingXenCancel.Size = new System.Drawing.Size(139, 22);
            this.buttonInstallingXenCancel.TabIndex = 14;
            this.buttonInstallingXenCancel.Text = "buttonInstallingXenCancel";
            // 
            // buttonInstallXenServer
            // 
            this.buttonInstallXenServer.Location = new System.Drawing.Point(3, 0);
            this.buttonInstallXenServer.Name = "buttonInstallXenServer";
            this.buttonInstallXenServer.Size = new System.Drawing.Size(139, 22);
            this.buttonInstallXenServer.TabIndex = 12;
            this.buttonInstallXenServer.Text = "buttonInstallServer";
            // 
            // buttonXenAdvOptions
            // 
            this.buttonXenAdvOptions.Location = new System.Drawing.Point(3, 106);
            this.buttonXenAdvOptions.Name = "buttonXenAdvOptions";
            this.buttonXenAdvOptions.Size = new System.Drawing.Size(139, 22);
            this.buttonXenAdvOptions.TabIndex = 15;
            this.buttonXenAdvOptions.Text = "buttonAdvOptions";
            // 
            // buttonUninstallXenServer
            // 
            this.buttonUninstallXenServer.Location = new System.Drawing.Point(3, 28);
            this.buttonUninstallXenServer.Name = "buttonUninstallXenServer";
            this.buttonUninstallXenServer.Size = new System.Drawing.Size(139, 22);
            this.buttonUninstallXenServer.TabIndex = 13;
            this.buttonUninstallXenServer.Text = "buttonUninstallXenServer";
            // 
            // buttonXenVaDeployHelp
            // 
            this.buttonXenVaDeployHelp.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.buttonXenVaDeployHelp.Location = new System.Drawing.Point(439, 19);
            this.buttonXenVaDeployHelp.Name = "buttonXenVaDeployHelp";
            this.buttonXenVaDeployHelp.Size = new System.Drawing.Size(22, 22);
            this.buttonXenVaDeployHelp.TabIndex = 1;
            this.buttonXenVaDeployHelp.Text = "?";
            // 
            // buttonXenVaHelp
            // 
            this.buttonXenVaHelp.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.buttonXenVaHelp.Location = new System.Drawing.Point(439, 172);
            this.buttonXenVaHelp.Name = "buttonXenVaHelp";
            this.buttonXenVaHelp.Size = new System.Drawing.Size(22, 22);
            this.buttonXenVaHelp.TabIndex = 3;
            this.buttonXenVaHelp.Text = "?";
            // 
            // checkBoxUseXenVa
            // 
            this.checkBoxUseXenVa.Checked = true;
            this.checkBoxUseXenVa.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUseXenVa.Location = new System.Drawing.Point(128, 176);
            this.checkBoxUseXenVa.Name = "checkBoxUseXenVa";
            this.checkBoxUseXenVa.Size = new System.Drawing.Size(305, 17);
            this.checkBoxUseXenVa.TabIndex = 2;
            this.checkBoxUseXenVa.Text = "checkUseXenVa";
            // 
            // labelXenLogin
            // 
            this.labelXenLogin.Location = new System.Drawing.Point(6, 49);
            this.labelXenLogin.Name = "labelXenLogin";
            this.labelXenLogin.Size = new System.Drawing.Size(114, 14);
            this.labelXenLogin.TabIndex = 2;
            this.labelXenLogin.Text = "labelLogin";
            // 
            // labelXenRootPassRep
            // 
            this.labelXenRootPassRep.Location = new System.Drawing.Point(6, 157);
            this.labelXenRootPassRep.Name = "labelXenRootPassRep";
            this.labelXenRootPassRep.Size = new System.Drawing.Size(114, 14);
            this.labelXenRootPassRep.TabIndex = 10;
            this.labelXenRootPassRep.Text = "labelRootPassRep";
            // 
            // labelXenRootPass
            // 
            this.labelXenRootPass.Location = new System.Drawing.Point(6, 130);
            this.labelXenRootPass.Name = "labelXenRootPass";
            this.labelXenRootPass.Size = new System.Drawing.Size(114, 14);
            this.labelXenRootPass.TabIndex = 8;
            this.labelXenRootPass.Text = "labelRootPass";
            // 
            // labelXenNonRootPassRep
            // 
            this.labelXenNonRootPassRep.Location = new System.Drawing.Point(6, 103);
            this.labelXenNonRootPassRep.Name = "labelXenNonRootPassRep";
            this.labelXenNonRootPassRep.Size = new System.Drawing.Size(114, 14);
            this.labelXenNonRootPassRep.TabIndex = 6;
            this.labelXenNonRootPassRep.Text = "labelNonRootPassRep";
            // 
            // labelXenNonRootPass
            // 
            this.labelXenNonRootPass.Location = new System.Drawing.Point(6, 76);
            this.labelXenNonRootPass.Name = "labelXenNonRootPass";
            this.labelXenNonRootPass.Size = new System.Drawing.Size(114, 14);
            this.labelXenNonRootPass.TabIndex = 4;
            this.labelXenNonRootPass.Text = "labelNonRootPass";
            // 
            // labelXenServerName
            // 
            this.labelXenServerName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelXenServerName.Location = new System.Drawing.Point(6, 24);
            this.labelXenServerName.Name = "labelXenServerName";
            this.labelXenServerName.Size = new System.Drawing.Size(114, 14);
            this.labelXenServerName.TabIndex = 0;
            this.labelXenServerName.Text = "labelServerName";
            // 
            // groupXenServers
            // 
            this.groupXenServers.Controls.Add(this.localizationContainerForXenGrid);
            this.groupXenServers.Location = new System.Drawing.Point(11, 3);
            this.groupXenServers.Name = "groupXenServers";
            this.groupXenServers.Size = new System.Drawing.Size(544, 140);
            this.groupXenServers.SupportThemes = false;
            this.groupXenServers.TabIndex = 0;
            this.groupXenServers.Text = "groupXenServers";
            // 
            // localizationContainerForXenGrid
            // 
            this.localizationContainerForXenGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.localizationContainerForXenGrid.Location = new System.Drawing.Point(6, 19);
            this.localizationContainerForXenGrid.Name = "localizationContainerForXenGrid";
            // 
            // localizationContainerForXenGrid.Panel1
            // 
            this.localizationContainerForXenGrid.Panel1.Controls.Add(this.serversListGridControlXen);
            // 
            // localizationContainerForXenGrid.Panel2
            // 
            this.localizationContainerForXenGrid.Panel2.Controls.Add(this.buttonXenTestConnection);
            this.localizationContainerForXenGrid.Panel2.Controls.Add(this.buttonEditXenServer);
            this.localizationContainerForXenGrid.Panel2.Controls.Add(this.buttonAddXenServer);
            this.localizationContainerForXenGrid.Panel2.Controls.Add(this.buttonDeleteXenServer);
            this.localizationContainerForXenGrid.Size = new System.Drawing.Size(532, 115);
            this.localizationContainerForXenGrid.SplitterDistance = 414;
            this.localizationContainerForXenGrid.TabIndex = 0;
            // 
            // buttonXenTestConnection
            // 
            this.buttonXenTestConnection.Location = new System.Drawing.Point(3, 84);
            this.buttonXenTestConnection.Name = "buttonXenTestConnection";
            this.buttonXenTestConnection.Size = new System.Drawing.Size(121, 22);
            this.buttonXenTestConnection.TabIndex = 5;
            this.buttonXenTestConnection.Text = "buttonTestConnection";
            // 
            // buttonEditXenServer
            // 
            this.buttonEditXenServer.Location = new System.Drawing.Point(3, 28);
            this.buttonEditXenServer.Name = "buttonEditXenServer";
            this.buttonEditXenServer.Size = new System.Drawing.Size(121, 22);
            this.buttonEditXenServer.TabIndex = 3;
            this.buttonEditXenServer.Text = "buttonEditXenServer";
            // 
            // buttonAddXenServer
            // 
            this.buttonAddXenServer.Location = new System.Drawing.Point(3, 0);
            this.buttonAddXenServer.Name = "buttonAddXenServer";
            this.buttonAddXenServer.Size = new System.Drawing.Size(121, 22);
            this.buttonAddXenServer.TabIndex = 2;
            this.buttonAddXenServer.Text = "buttonAddServer";
            // 
            // buttonDeleteXenServer
            // 
            this.buttonDeleteXenServer.Location = new System.Drawing.Point(3, 56);
            this.buttonDeleteXenServer.Name = "buttonDeleteXenServer";
            this.buttonDeleteXenServer.Size = new System.Drawing.Size(121, 22);
            this.buttonDeleteXenServer.TabIndex = 4;
            this.buttonDeleteXenServer.Text = "buttonDeleteServer";
            this.buttonDeleteXenServer.Click += new System.EventHandler(this.OnDeleteXenServerClicked);
            // 
            // tabUserProfile
            // 
            this.tabUserProfile.Controls.Add(this.userProfilesSettingsPage);
            this.tabUserProfile.Location = new System.Drawing.Point(-10000, -10000);
            this.tabUserProfile.Name = "tabUserProfile";
            this.tabUserProfile.Size = new System.Drawing.Size(566, 436);
            // 
            // userProfilesSettingsPage
            // 
            this.userProfilesSettingsPage.Location = new System.Drawing.Point(11, 3);
            this.userProfilesSettingsPage.Name = "userProfilesSettingsPage";
            this.userProfilesSettingsPage.Profiles = null;
            this.userProfilesSettingsPage.Size = new System.Drawing.Size(544, 383);
            this.userProfilesSettingsPage.TabIndex = 0;
            // 
            // tabPageTaskProfiles
            // 
            this.tabPageTaskProfiles.Controls.Add(this.groupBoxTaskProfiles);
            this.tabPageTaskProfiles.Location = new System.Drawing.Point(-10000, -10000);
            this.tabPageTaskProfiles.Name = "tabPageTaskProfiles";
            this.tabPageTaskProfiles.Size = new System.Drawing.Size(566, 436);
            // 
            // groupBoxTaskProfiles
            // 
            this.groupBoxTaskProfiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxTaskProfiles.Controls.Add(this.localizationContainerForTaskProfileName);
            this.groupBoxTaskProfiles.Controls.Add(this.localizationContainerForTaskProfileGrid);
            this.groupBoxTaskProfiles.Location = new System.Drawing.Point(11, 3);
            this.groupBoxTaskProfiles.Name = "groupBoxTaskProfiles";
            this.groupBoxTaskProfiles.Size = new System.Drawing.Size(544, 383);
            this.groupBoxTaskProfiles.SupportThemes = false;
            this.groupBoxTaskProfiles.TabIndex = 0;
            this.groupBoxTaskProfiles.Text = "groupBoxTaskProfiles";
            // 
            // localizationContainerForTaskProfileName
            // 
            this.localizationContainerForTaskProfileName.AutoSizePanel = Dravelin.SharedGui.Forms.PanelType.Panel1;
            this.localizationContainerForTaskProfileName.Location = new System.Drawing.Point(6, 337);
            this.localizationContainerForTaskProfileName.Name = "localizationContainerForTaskProfileName";
            // 
            // localizationContainerForTaskProfileName.Panel1
            // 
            this.localizationContainerForTaskProfileName.Panel1.Controls.Add(this.labelDefaultTaskProfileName);
            // 
            // localizationContainerForTaskProfileName.Panel2
            // 
            this.localizationContainerForTaskProfileName.Panel2.Controls.Add(this.textBoxDefaultTaskProfileName);
            this.localizationContainerForTaskProfileName.Size = new System.Drawing.Size(238, 28);
            this.localizationContainerForTaskProfileName.SplitterDistance = 138;
            this.localizationContainerForTaskProfileName.TabIndex = 1;
            // 
            // labelDefaultTaskProfileName
            // 
            this.labelDefaultTaskProfileName.Location = new System.Drawing.Point(0, 3);
            this.labelDefaultTaskProfileName.Name = "labelDefaultTaskProfileName";
            this.labelDefaultTaskProfileName.Size = new System.Drawing.Size(135, 21);
            this.labelDefaultTaskProfileName.TabIndex = 20;
            this.labelDefaultTaskProfileName.Text = "labelDefaultTaskProfileName";
            // 
            // textBoxDefaultTaskProfileName
            // 
            this.textBoxDefaultTaskProfileName.Enabled = false;
            this.textBoxDefaultTaskProfileName.Location = new System.Drawing.Point(3, 3);
            this.textBoxDefaultTaskProfileName.Name = "textBoxDefaultTaskProfileName";
            this.textBoxDefaultTaskProfileName.Size = new System.Drawing.Size(93, 21);
            this.textBoxDefaultTaskProfileName.TabIndex = 6;
            this.textBoxDefaultTaskProfileName.TabStop = false;
            // 
            // localizationContainerForTaskProfileGrid
            // 
            this.localizationContainerForTaskProfileGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.localizationContainerForTaskProfileGrid.Location = new System.Drawing.Point(6, 19);
            this.localizationContainerForTaskProfileGrid.Name = "localizationContainerForTaskProfileGrid";
            // 
            // localizationContainerForTaskProfileGrid.Panel1
            // 
            this.localizationContainerForTaskProfileGrid.Panel1.Controls.Add(this.taskProfileListGridControl);
            // 
            // localizationContainerForTaskProfileGrid.Panel2
            // 
            this.localizationContainerForTaskProfileGrid.Panel2.Controls.Add(this.buttonAddTaskProfile);
            this.localizationContainerForTaskProfileGrid.Panel2.Controls.Add(this.buttonEditTaskProfile);
            this.localizationContainerForTaskProfileGrid.Panel2.Controls.Add(this.buttonDeleteTaskProfile);
            this.localizationContainerForTaskProfileGrid.Panel2.Controls.Add(this.buttonUnsetDefaultTaskProfile);
            this.localizationContainerForTaskProfileGrid.Panel2.Controls.Add(this.buttonSetDefaultTaskProfile);
            this.localizationContainerForTaskProfileGrid.Size = new System.Drawing.Size(532, 312);
            this.localizationContainerForTaskProfileGrid.SplitterDistance = 368;
            this.localizationContainerForTaskProfileGrid.TabIndex = 0;
            // 
            // buttonAddTaskProfile
            // 
            this.buttonAddTaskProfile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAddTaskProfile.Location = new System.Drawing.Point(3, 0);
            this.buttonAddTaskProfile.Name = "buttonAddTaskProfile";
            this.buttonAddTaskProfile.Size = new System.Drawing.Size(161, 22);
            this.buttonAddTaskProfile.TabIndex = 1;
            this.buttonAddTaskProfile.Text = "buttonAddTaskProfile";
            // 
            // buttonEditTaskProfile
            // 
            this.buttonEditTaskProfile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonEditTaskProfile.Location = new System.Drawing.Point(3, 28);
            this.buttonEditTaskProfile.Name = "buttonEditTaskProfile";
            this.buttonEditTaskProfile.Size = new System.Drawing.Size(161, 22);
            this.buttonEditTaskProfile.TabIndex = 2;
            this.buttonEditTaskProfile.Text = "buttonEditTaskProfile";
            // 
            // buttonDeleteTaskProfile
            // 
            this.buttonDeleteTaskProfile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDeleteTaskProfile.Location = new System.Drawing.Point(3, 56);
            this.buttonDeleteTaskProfile.Name = "buttonDeleteTaskProfile";
            this.buttonDeleteTaskProfile.Size = new System.Drawing.Size(161, 22);
            this.buttonDeleteTaskProfile.TabIndex = 3;
            this.buttonDeleteTaskProfile.Text = "buttonDeleteTaskProfile";
            // 
            // buttonUnsetDefaultTaskProfile
            // 
            this.buttonUnsetDefaultTaskProfile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonUnsetDefaultTaskProfile.Location = new System.Drawing.Point(3, 290);
            this.buttonUnsetDefaultTaskProfile.Name = "buttonUnsetDefaultTaskProfile";
            this.buttonUnsetDefaultTaskProfile.Size = new System.Drawing.Size(161, 22);
            this.buttonUnsetDefaultTaskProfile.TabIndex = 5;
            this.buttonUnsetDefaultTaskProfile.Text = "buttonUnsetDefaultTaskProfile";
            // 
            // buttonSetDefaultTaskProfile
            // 
            this.buttonSetDefaultTaskProfile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSetDefaultTaskProfile.Location = new System.Drawing.Point(3, 262);
            this.buttonSetDefaultTaskProfile.Name = "buttonSetDefaultTaskProfile";
            this.buttonSetDefaultTaskProfile.Size = new System.Drawing.Size(161, 22);
            this.buttonSetDefaultTaskProfile.TabIndex = 4;
            this.buttonSetDefaultTaskProfile.Text = "buttonSetDefaultTaskProfile";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(481, 404);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 22);
            this.buttonCancel.TabIndex = 9;
            this.buttonCancel.Text = "buttonCancel";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(400, 404);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 22);
            this.buttonOK.TabIndex = 8;
            this.buttonOK.Text = "buttonOK";
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabSharedControlsPage);
            this.tabControl.Controls.Add(this.tabPageSetupFolders);
            this.tabControl.Controls.Add(this.tabPageNotifications);
            this.tabControl.Controls.Add(this.tabPageMigrationOptions);
            this.tabControl.Controls.Add(this.tabPageServers);
            this.tabControl.Controls.Add(this.tabPageXenServers);
            this.tabControl.Controls.Add(this.tabUserProfile);
            this.tabControl.Controls.Add(this.tabPageTaskProfiles);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SharedControlsPage = this.tabSharedControlsPage;
            this.tabControl.Size = new System.Drawing.Size(568, 457);
            this.tabControl.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.WindowsXP;
            this.tabControl.TabIndex = 0;
            ultraTab1.TabPage = this.tabPageMigrationOptions;
            ultraTab1.Text = "tabPageMigrationOptions";
            ultraTab2.TabPage = this.tabPageSetupFolders;
            ultraTab2.Text = "tabPageSetupFolders";
            ultraTab3.TabPage = this.tabPageNotifications;
            ultraTab3.Text = "tabPageNotifications";
            ultraTab4.TabPage = this.tabPageServers;
            ultraTab4.Text = "tabPageServers";
            ultraTab5.TabPage = this.tabPageXenServers;
            ultraTab5.Text = "tabPageXenServers";
            ultraTab6.TabPage = this.tabUserProfile;
            ultraTab6.Text = "&User Profiles";
            ultraTab7.TabPage = this.tabPageTaskProfiles;
            ultraTab7.Text = "tabTaskProfiles";
            this.tabControl.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1,
            ultraTab2,
            ultraTab3,
            ultraTab4,
            ultraTab5,
            ultraTab6,
            ultraTab7});
            // 
            // tabSharedControlsPage
            // 
            this.tabSharedControlsPage.Controls.Add(this.buttonCancel);
            this.tabSharedControlsPage.Controls.Add(this.buttonOK);
            this.tabSharedControlsPage.Location = new System.Drawing.Point(-10000, -10000);
            this.tabSharedControlsPage.Name = "tabSharedControlsPage";
            this.tabSharedControlsPage.Size = new System.Drawing.Size(566, 436);
            // 
            // ultraTabControl1
            // 
            this.ultraTabControl1.Location = new System.Drawing.Point(0, 0);
            this.ultraTabControl1.Name = "ultraTabControl1";
            this.ultraTabControl1.SharedControlsPage = null;
            this.ultraTabControl1.Size = new System.Drawing.Size(200, 100);
            this.ultraTabControl1.TabIndex = 0;
            // 
            // setupFoldersGridControl
            // 
            appearance1.TextHAlign = Infragistics.Win.HAlign.Center;
            this.setupFoldersGridControl.DisplayLayout.CaptionAppearance = appearance1;
            this.setupFoldersGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.setupFoldersGridControl.Location = new System.Drawing.Point(0, 0);
            this.setupFoldersGridControl.Name = "setupFoldersGridControl";
            this.setupFoldersGridControl.Size = new System.Drawing.Size(420, 243);
            this.setupFoldersGridControl.TabIndex = 1;
            // 
            // serversListGridControl
            // 
            appearance2.BackColor = System.Drawing.Color.FromArgb(242, 242, 242);
            appearance2.BorderColor = System.Drawing.Color.FromArgb(53, 158, 0);
            this.serversListGridControl.DisplayLayout.Appearance = appearance2;
            this.serversListGridControl.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            this.serversListGridControl.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.serversListGridControl.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.serversListGridControl.DisplayLayout.GroupByBox.Hidden = true;
            this.serversListGridControl.DisplayLayout.MaxColScrollRegions = 1;
            this.serversListGridControl.DisplayLayout.MaxRowScrollRegions = 1;
            this.serversListGridControl.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.None;
            appearance3.BorderColor = System.Drawing.Color.FromArgb(193, 193, 193);
            appearance3.FontData.BoldAsString = "False";
            appearance3.FontData.ItalicAsString = "False";
            appearance3.FontData.Name = "Tahoma";
            appearance3.FontData.SizeInPoints = 8.25F;
            appearance3.FontData.StrikeoutAsString = "False";
            appearance3.FontData.UnderlineAsString = "False";
            appearance3.ForeColor = System.Drawing.Color.FromArgb(0, 81, 150);
            appearance3.ForeColorDisabled = System.Drawing.Color.FromArgb(128, 128, 128);
            appearance3.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            appearance3.TextHAlign = Infragistics.Win.HAlign.Left;
            appearance3.TextVAlign = Infragistics.Win.VAlign.Middle;
            this.serversListGridControl.DisplayLayout.Override.CellAppearance = appearance3;
            this.serversListGridControl.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            appearance4.FontData.BoldAsString = "True";
            appearance4.FontData.ItalicAsString = "False";
            appearance4.FontData.Name = "Tahoma";
            appearance4.FontData.SizeInPoints = 8.25F;
            appearance4.FontData.StrikeoutAsString = "False";
            appearance4.FontData.UnderlineAsString = "False";
            appearance4.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            appearance4.ForeColorDisabled = System.Drawing.Color.FromArgb(128, 128, 128);
            appearance4.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            appearance4.TextHAlign = Infragistics.Win.HAlign.Left;
            appearance4.TextVAlign = Infragistics.Win.VAlign.Middle;
            this.serversListGridControl.DisplayLayout.Override.HeaderAppearance = appearance4;
            this.serversListGridControl.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.Select;
            this.serversListGridControl.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.Standard;
            appearance5.BorderColor = System.Drawing.Color.FromArgb(193, 193, 193);
            this.serversListGridControl.DisplayLayout.Override.RowAppearance = appearance5;
            this.serversListGridControl.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance6.ForeColor = System.Drawing.Color.FromArgb(0, 81, 150);
            this.serversListGridControl.DisplayLayout.Override.SelectedRowAppearance = appearance6;
            this.serversListGridControl.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.serversListGridControl.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.serversListGridControl.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.serversListGridControl.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.serversListGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.serversListGridControl.FlatMode = true;
            this.serversListGridControl.Location = new System.Drawing.Point(0, 0);
            this.serversListGridControl.MaxRowsCount = 4;
            this.serversListGridControl.Name = "serversListGridControl";
            this.serversListGridControl.PrefForm = null;
            this.serversListGridControl.Size = new System.Drawing.Size(427, 115);
            this.serversListGridControl.SupportThemes = false;
            this.serversListGridControl.TabIndex = 0;
            this.serversListGridControl.XenSupport = false;
            // 
            // serversListGridControlXen
            // 
            appearance7.BackColor = System.Drawing.Color.FromArgb(242, 242, 242);
            appearance7.BorderColor = System.Drawing.Color.FromArgb(53, 158, 0);
            this.serversListGridControlXen.DisplayLayout.Appearance = appearance7;
            this.serversListGridControlXen.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            this.serversListGridControlXen.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.serversListGridControlXen.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.serversListGridControlXen.DisplayLayout.GroupByBox.Hidden = true;
            this.serversListGridControlXen.DisplayLayout.MaxColScrollRegions = 1;
            this.serversListGridControlXen.DisplayLayout.MaxRowScrollRegions = 1;
            this.serversListGridControlXen.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.None;
            appearance8.BorderColor = System.Drawing.Color.FromArgb(193, 193, 193);
            appearance8.FontData.BoldAsString = "False";
            appearance8.FontData.ItalicAsString = "False";
            appearance8.FontData.Name = "Tahoma";
            appearance8.FontData.SizeInPoints = 8.25F;
            appearance8.FontData.StrikeoutAsString = "False";
            appearance8.FontData.UnderlineAsString = "False";
            appearance8.ForeColor = System.Drawing.Color.FromArgb(0, 81, 150);
            appearance8.ForeColorDisabled = System.Drawing.Color.FromArgb(128, 128, 128);
            appearance8.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            appearance8.TextHAlign = Infragistics.Win.HAlign.Left;
            appearance8.TextVAlign = Infragistics.Win.VAlign.Middle;
            this.serversListGridControlXen.DisplayLayout.Override.CellAppearance = appearance8;
            this.serversListGridControlXen.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            appearance9.FontData.BoldAsString = "True";
            appearance9.FontData.ItalicAsString = "False";
            appearance9.FontData.Name = "Tahoma";
            appearance9.FontData.SizeInPoints = 8.25F;
            appearance9.FontData.StrikeoutAsString = "False";
            appearance9.FontData.UnderlineAsString = "False";
            appearance9.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            appearance9.ForeColorDisabled = System.Drawing.Color.FromArgb(128, 128, 128);
            appearance9.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            appearance9.TextHAlign = Infragistics.Win.HAlign.Left;
            appearance9.TextVAlign = Infragistics.Win.VAlign.Middle;
            this.serversListGridControlXen.DisplayLayout.Override.HeaderAppearance = appearance9;
            this.serversListGridControlXen.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.Select;
            this.serversListGridControlXen.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.Standard;
            appearance10.BorderColor = System.Drawing.Color.FromArgb(193, 193, 193);
            this.serversListGridControlXen.DisplayLayout.Override.RowAppearance = appearance10;
            this.serversListGridControlXen.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance11.ForeColor = System.Drawing.Color.FromArgb(0, 81, 150);
            this.serversListGridControlXen.DisplayLayout.Override.SelectedRowAppearance = appearance11;
            this.serversListGridControlXen.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.serversListGridControlXen.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.serversListGridControlXen.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.serversListGridControlXen.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.serversListGridControlXen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.serversListGridControlXen.FlatMode = true;
            this.serversListGridControlXen.Location = new System.Drawing.Point(0, 0);
            this.serversListGridControlXen.MaxRowsCount = 4;
            this.serversListGridControlXen.Name = "serversListGridControlXen";
            this.serversListGridControlXen.PrefForm = null;
            this.serversListGridControlXen.Size = new System.Drawing.Size(414, 115);
            this.serversListGridControlXen.TabIndex = 1;
            this.serversListGridControlXen.XenSupport = false;
            // 
            // taskProfileListGridControl
            // 
            appearance12.BackColor = System.Drawing.Color.FromArgb(242, 242, 242);
            appearance12.BorderColor = System.Drawing.Color.FromArgb(53, 158, 0);
            this.taskProfileListGridControl.DisplayLayout.Appearance = appearance12;
            this.taskProfileListGridControl.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            this.taskProfileListGridControl.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.taskProfileListGridControl.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.taskProfileListGridControl.DisplayLayout.GroupByBox.Hidden = true;
            this.taskProfileListGridControl.DisplayLayout.MaxColScrollRegions = 1;
            this.taskProfileListGridControl.DisplayLayout.MaxRowScrollRegions = 1;
            this.taskProfileListGridControl.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.None;
            appearance13.BorderColor = System.Drawing.Color.FromArgb(193, 193, 193);
            appearance13.FontData.BoldAsString = "False";
            appearance13.FontData.ItalicAsString = "False";
            appearance13.FontData.Name = "Tahoma";
            appearance13.FontData.SizeInPoints = 8.25F;
            appearance13.FontData.StrikeoutAsString = "False";
            appearance13.FontData.UnderlineAsString = "False";
            appearance13.ForeColor = System.Drawing.Color.FromArgb(0, 81, 150);
            appearance13.ForeColorDisabled = System.Drawing.Color.FromArgb(128, 128, 128);
            appearance13.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            appearance13.TextHAlign = Infragistics.Win.HAlign.Left;
            appearance13.TextVAlign = Infragistics.Win.VAlign.Middle;
            this.taskProfileListGridControl.DisplayLayout.Override.CellAppearance = appearance13;
            this.taskProfileListGridControl.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            appearance14.FontData.BoldAsString = "True";
            appearance14.FontData.ItalicAsString = "False";
            appearance14.FontData.Name = "Tahoma";
            appearance14.FontData.SizeInPoints = 8.25F;
            appearance14.FontData.StrikeoutAsString = "False";
            appearance14.FontData.UnderlineAsString = "False";
            appearance14.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            appearance14.ForeColorDisabled = System.Drawing.Color.FromArgb(128, 128, 128);
            appearance14.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            appearance14.TextHAlign = Infragistics.Win.HAlign.Left;
            appearance14.TextVAlign = Infragistics.Win.VAlign.Middle;
            this.taskProfileListGridControl.DisplayLayout.Override.HeaderAppearance = appearance14;
            this.taskProfileListGridControl.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.Select;
            this.taskProfileListGridControl.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.Standard;
            appearance15.BorderColor = System.Drawing.Color.FromArgb(193, 193, 193);
            this.taskProfileListGridControl.DisplayLayout.Override.RowAppearance = appearance15;
            this.taskProfileListGridControl.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance16.ForeColor = System.Drawing.Color.FromArgb(0, 81, 150);
            this.taskProfileListGridControl.DisplayLayout.Override.SelectedRowAppearance = appearance16;
            this.taskProfileListGridControl.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.taskProfileListGridControl.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.taskProfileListGridControl.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.taskProfileListGridControl.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.taskProfileListGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.taskProfileListGridControl.FlatMode = true;
            this.taskProfileListGridControl.Location = new System.Drawing.Point(0, 0);
            this.taskProfileListGridControl.Name = "taskProfileListGridControl";
            this.taskProfileListGridControl.Size = new System.Drawing.Size(368, 312);
            this.taskProfileListGridControl.SupportThemes = false;
            this.taskProfileListGridControl.TabIndex = 0;
            // 
            // PreferencesForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(568, 457);
            this.Controls.Add(this.tabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreferencesForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "PreferencesForm";
            this.tabPageMigrationOptions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupTips)).EndInit();
            this.groupTips.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupPXEService)).EndInit();
            this.groupPXEService.ResumeLayout(false);
            this.invLocalizationContainer1.Panel1.ResumeLayout(false);
            this.invLocalizationContainer1.Panel2.ResumeLayout(false);
            this.invLocalizationContainer1.ResumeLayout(false);
            this.invLocalizationContainer2.Panel1.ResumeLayout(false);
            this.invLocalizationContainer2.Panel1.PerformLayout();
            this.invLocalizationContainer2.Panel2.ResumeLayout(false);
            this.invLocalizationContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureWarningPXE)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupNaming)).EndInit();
            this.groupNaming.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radioGroupNaming)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBatchMode)).EndInit();
            this.groupBatchMode.ResumeLayout(false);
            this.groupBatchMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericMaxTasksUsingSameServer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericMaxTasks)).EndInit();
            this.tabPageSetupFolders.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupRCCTimeoutCountdown)).EndInit();
            this.groupRCCTimeoutCountdown.ResumeLayout(false);
            this.invLocalizationContainer.Panel1.ResumeLayout(false);
            this.invLocalizationContainer.Panel2.ResumeLayout(false);
            this.invLocalizationContainer.Panel2.PerformLayout();
            this.invLocalizationContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericTimeoutValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupDeltaCapture)).EndInit();
            this.groupDeltaCapture.ResumeLayout(false);
            this.localizationContainerGroupDeltaCapture.Panel1.ResumeLayout(false);
            this.localizationContainerGroupDeltaCapture.Panel2.ResumeLayout(false);
            this.localizationContainerGroupDeltaCapture.Panel2.PerformLayout();
            this.localizationContainerGroupDeltaCapture.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericBlockSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericMinFileSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupSetupFolders)).EndInit();
            this.groupSetupFolders.ResumeLayout(false);
            this.localizationContainerForSetupFolderGrid.Panel1.ResumeLayout(false);
            this.localizationContainerForSetupFolderGrid.Panel2.ResumeLayout(false);
            this.localizationContainerForSetupFolderGrid.ResumeLayout(false);
            this.tabPageNotifications.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupNotificationMethod)).EndInit();
            this.groupNotificationMethod.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radioNotificationMethodSmtp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioNotificationMethodMapi)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupEmailNotifyOnConversionFinished)).EndInit();
            this.groupEmailNotifyOnConversionFinished.ResumeLayout(false);
            this.groupEmailNotifyOnConversionFinished.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEmailToSendOnFinish)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEmailSubjForFinish)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupEmailNotifyOnConversionStarted)).EndInit();
            this.groupEmailNotifyOnConversionStarted.ResumeLayout(false);
            this.groupEmailNotifyOnConversionStarted.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEmailToSendOnStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEmailSubjForStart)).EndInit();
            this.tabPageServers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupServerInfo)).EndInit();
            this.groupServerInfo.ResumeLayout(false);
            this.localizationContainerForEsxProperties.Panel1.ResumeLayout(false);
            this.localizationContainerForEsxProperties.Panel1.PerformLayout();
            this.localizationContainerForEsxProperties.Panel2.ResumeLayout(false);
            this.localizationContainerForEsxProperties.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textBoxServerName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxNonRootPass)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxNonRootPassRep)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxRootPass)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxRootPassRep)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxLogin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupServers)).EndInit();
            this.groupServers.ResumeLayout(false);
            this.localizationContainerForEsxGrid.Panel1.ResumeLayout(false);
            this.localizationContainerForEsxGrid.Panel2.ResumeLayout(false);
            this.localizationContainerForEsxGrid.ResumeLayout(false);
            this.tabPageXenServers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupXenServerInfo)).EndInit();
            this.groupXenServerInfo.ResumeLayout(false);
            this.localizationContainerForXenProperties.Panel1.ResumeLayout(false);
            this.localizationContainerForXenProperties.Panel1.PerformLayout();
            this.localizationContainerForXenProperties.Panel2.ResumeLayout(false);
            this.localizationContainerForXenProperties.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textboxXenServerName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxNonRootXenPass)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxNonRootXenPassRep)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxRootXenPass)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxRootXenPassRep)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxXenLogin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupXenServers)).EndInit();
            this.groupXenServers.ResumeLayout(false);
            this.localizationContainerForXenGrid.Panel1.ResumeLayout(false);
            this.localizationContainerForXenGrid.Panel2.ResumeLayout(false);
            this.localizationContainerForXenGrid.ResumeLayout(false);
            this.tabUserProfile.ResumeLayout(false);
            this.tabPageTaskProfiles.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxTaskProfiles)).EndInit();
            this.groupBoxTaskProfiles.ResumeLayout(false);
            this.localizationContainerForTaskProfileName.Panel1.ResumeLayout(false);
            this.localizationContainerForTaskProfileName.Panel2.ResumeLayout(false);
            this.localizationContainerForTaskProfileName.Panel2.PerformLayout();
            this.localizationContainerForTaskProfileName.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textBoxDefaultTaskProfileName)).EndInit();
            this.localizationContainerForTaskProfileGrid.Panel1.ResumeLayout(false);
            this.localizationContainerForTaskProfileGrid.Panel2.ResumeLayout(false);
            this.localizationContainerForTaskProfileGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabSharedControlsPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.setupFoldersGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.serversListGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.serversListGridControlXen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.taskProfileListGridControl)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
