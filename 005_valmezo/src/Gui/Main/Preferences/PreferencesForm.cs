/*
 * Settings dialog for the product's preferences: migration task limits, setup folders, ESX and Xen
 * server lists, task profiles, user profiles, e-mail notification, delta capture and timeout
 * options, each on its own tab. The constructor builds the controls. InitChildControls hides the
 * ESX or Xen tab when the licence activator reports that platform as disabled, links and
 * initializes the grid controls, and starts the edit fields, install buttons and e-mail fields
 * disabled. InitEventHandlers then wires control events to handlers of this partial class, and
 * ApplyStyle gives the help button its font. ServerInformation and XenServerInformation carry the
 * selected server data across these members, alongside the two edit-mode flags.
 */
namespace Dravelin.Valmezo.Client.Gui.Main.Preferences
{
    using System.Windows.Forms;

    using Dravelin.SharedCore.Esx;
    using Dravelin.SharedCore.Xen;
    using Dravelin.SharedGui.Forms;
    using Dravelin.SharedGui.Forms.Specialized.Preferences;
    using Dravelin.SharedCore.Application;
    using Microsoft.Win32;
    using Infragistics.Win.UltraWinTabControl;
    using Ultra = Infragistics.Win.UltraWinEditors;

    internal partial class PreferencesForm : InvForm
    {
        private const int maxTasksToServer = 3;

        //flag that used to open active server in edit mode , esxEditMode is a flag for esx edition
        private bool esxEditMode;
        //flag that used to open active server in edit mode,  xenEditMode is a flag for xen edition
        private bool xenEditMode;

        #region для хранения данных про сервер
        /// <summary>
        /// Backing field for ServerInformation; it holds ESX server data and starts as null.
        /// </summary>
        private ServerInfo serverInformation;

        /// <summary>
        /// Plain read/write access with no checks, so null or any instance is stored as given.
        /// </summary>
        public ServerInfo ServerInformation
        {
            get { return serverInformation; }
            set { serverInformation = value; }
        }

        /// <summary>
        /// Backing field for XenServerInformation; it holds the Xen counterpart of
        /// serverInformation and also starts as null.
        /// </summary>
        private XenServerInfo xenServerInformation;

        /// <summary>
        /// Plain read/write access with no checks, the Xen counterpart of ServerInformation.
        /// </summary>
        public XenServerInfo XenServerInformation
        {
            get { return xenServerInformation; }
            set { xenServerInformation = value; }
        }
#endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Root tab control; each settings area below is an UltraTabPageControl page placed on it.
        /// </summary>
        private InvTabControl tabControl;
        private UltraTabSharedControlsPage tabSharedControlsPage;
        private UltraTabPageControl tabPageSetupFolders;
        private UltraTabPageControl tabPageNotifications;
        private InvButton buttonCancel;
        private InvButton buttonOK;
        private SetupFoldersGridControl setupFoldersGridControl;
        private InvButton buttonRemoveFolder;
        private InvButton buttonAddFolder;
        private InvButton buttonHelp;
        private UltraTabPageControl tabPageMigrationOptions;
        private InvCheckBox checkLimitTasks;
        private InvNumericBox numericMaxTasks;
        private InvNumericBox numericMaxTasksUsingSameServer;
        private InvCheckBox checkLimitTasksUsingSameServer;
        private InvGroupBox groupBatchMode;
        private InvLabel labelLimitRunningTasks;
        private UltraTabPageControl tabPageServers;
        private UltraTabControl ultraTabControl1;
        private InvButton buttonAddServer;
        private InvButton buttonDeleteServer;
        private InvButton buttonInstallServer;
        private InvButton buttonUninstallServer;
        private InvGroupBox groupServers;
        private ServersListGridControl serversListGridControl;
        private InvGroupBox groupServerInfo;
        private InvLabel labelServerName;
        private InvTextBox textBoxServerName;
        private InvTextBox textBoxNonRootPass;
        private InvLabel labelNonRootPass;
        private InvTextBox textBoxNonRootPassRep;
        private InvLabel labelNonRootPassRep;
        private InvLabel labelRootPassRep;
        private InvLabel labelRootPass;
        private InvTextBox textBoxRootPassRep;
        private InvTextBox textBoxRootPass;
        private InvButton buttonAdvOptions;
        private InvCheckBox checkBoxEnableVZBoost;
        private InvLabel labelLogin;
        private InvTextBox textBoxLogin;
        private InvButton buttonVzBoostHelp;
        private UltraTabPageControl tabPageXenServers;
        private InvGroupBox groupXenServerInfo;
        private InvLabel labelXenLogin;
        private InvTextBox textBoxXenLogin;
        private InvButton buttonXenAdvOptions;
        private InvLabel labelXenRootPassRep;
        private InvLabel labelXenRootPass;
        private InvTextBox textBoxRootXenPassRep;
        private InvTextBox textBoxRootXenPass;
        private InvTextBox textBoxNonRootXenPassRep;
        private InvLabel labelXenNonRootPassRep;
        private InvTextBox textBoxNonRootXenPass;
        private InvLabel labelXenNonRootPass;
        private InvButton buttonInstallXenServer;
        private InvTextBox textboxXenServerName;
        private InvLabel labelXenServerName;
        private InvButton buttonXenTestConnection;
        private InvGroupBox groupXenServers;
        private InvButton buttonDeleteXenServer;
        private InvButton buttonAddXenServer;
        /// <summary>
        /// Second ServersListGridControl instance, set to Xen mode in InitChildControls through
        /// XenSupport.
        /// </summary>
        private ServersListGridControl serversListGridControlXen;
        private InvButton buttonTest;
        private UltraTabPageControl tabUserProfile;
        private InvCheckBox checkCreateUser;
        private UserProfilesSettingsPage userProfilesSettingsPage;
        private InvButton buttonUninstallXenServer;
        private InvGroupBox groupNaming;
        private InvRadioGroup radioGroupNaming;
        private InvButton buttonNamingHelp;
        private InvButton buttonUseXenVa;
        private InvCheckBox checkBoxUseXenVa;
        private InvButton buttonXenVaHelp;
        private InvButton buttonUseEsxVa;
        private InvButton buttonEsxVaHelp;
        private InvCheckBox checkBoxUseEsxVa;
        private UltraTabPageControl tabPageTaskProfiles;
        private InvButton buttonAddTaskProfile;
        private InvGroupBox groupBoxTaskProfiles;
        private InvButton buttonDeleteTaskProfile;
        private InvButton buttonEditTaskProfile;
        private TaskProfileListGridControl taskProfileListGridControl;
        private InvButton buttonEsxVaDeployHelp;
        private InvButton buttonXenVaDeployHelp;
        private InvGroupBox groupEmailNotifyOnConversionStarted;
        private InvCheckBox checkEmailEnableNotifyOnStart;
        private InvLabel labelEmailSubjForFinish;
        private InvTextBox textEmailSubjForFinish;
        private InvLabel labelEmailSubjForStart;
        private InvTextBox textEmailSubjForStart;
        private InvCheckBox checkEmailEnableNotifyOnFinish;
        private InvCheckBox checkEmailAttachSuccededLogs;
        private InvLabel labelEmailToSendOnStart;
        private InvCheckBox checkEmailAttachFailedLogs;
        private InvGroupBox groupEmailNotifyOnConversionFinished;
        private InvLabel labelEmailToSendOnFinish;
        private InvTextBox textEmailToSendOnStart;
        private InvTextBox textEmailToSendOnFinish;
        private InvButton buttonUnsetDefaultTaskProfile;
        private InvButton buttonSetDefaultTaskProfile;
        private InvLabel labelDefaultTaskProfileName;
        private InvTextBox textBoxDefaultTaskProfileName;
        private InvGroupBox groupPXEService;
        private InvLabel labelPXESevice;
        private InvButton buttonPXEService;
        private InvGroupBox groupTips;
        private InvCheckBox checkShowTips;
        private InvCheckBox checkShowBalloonTips;
        private InvGroupBox groupNotificationMethod;
        private InvRadioGroup radioNotificationMethodMapi;
        private InvButton buttonSmtpPreferences;
        private InvRadioGroup radioNotificationMethodSmtp;
        private InvGroupBox groupSetupFolders;
        private InvLabel labelPXEServiceNotInstalled;
        private InvPictureBox pictureWarningPXE;
        private InvButton buttonEditServer;
        private InvButton buttonInstallingCancel;
        private InvButton buttonInstallingXenCancel;
        private InvButton buttonEditXenServer;
        private InvGroupBox groupDeltaCapture;
        private InvLabel labelBlockSize;
        private InvNumericBox numericMinFileSize;
        private InvNumericBox numericBlockSize;
        private InvLabel labelMinFileSize;
        private InvCheckBox checkEnableDelta;
        /// <summary>
        /// Localization containers group controls for localization; each one is named after the
        /// area of the dialog it covers.
        /// </summary>
        private InvLocalizationContainer localizationContainerForXenProperties;
        private InvLocalizationContainer localizationContainerForXenGrid;
        private InvLocalizationContainer localizationContainerForEsxGrid;
        private InvLocalizationContainer localizationContainerForEsxProperties;
        private InvLocalizationContainer localizationContainerForSetupFolderGrid;
        private InvLocalizationContainer localizationContainerForTaskProfileGrid;
        private InvLocalizationContainer localizationContainerForTaskProfileName;
        private InvCheckBox checkSendMessagesOnIntermediateSynchronizations;
        private InvLocalizationContainer localizationContainerGroupDeltaCapture;
        private InvGroupBox groupRCCTimeoutCountdown;
        private InvLocalizationContainer invLocalizationContainer;
        private InvLabel labelTimeoutValue;
        private InvNumericBox numericTimeoutValue;
        private InvCheckBox checkWaitInfinite;
        private InvCheckBox checkUseAdvancedReportFormat;
        private InvLocalizationContainer invLocalizationContainer1;
        private InvLocalizationContainer invLocalizationContainer2;

        /// <summary>
        /// Creates and places every control field through InitializeComponent, so all the fields
        /// above are null until this call returns.
        /// </summary>
        public PreferencesForm()
        {
            this.InitializeComponent();
        }

        protected override void InitChildControls()
        {
            // ProductActivator is cast directly to ValmezoActivator, so an activator of any other
            // type throws InvalidCastException here rather than hiding anything.
            if (!((Dravelin.Valmezo.Client.Tools.Implements.License.ValmezoActivator)Dravelin.SharedCore.Application.InvApplication.ProductActivator).EsxEnabled)
            {
                //hide external ESX
                this.tabPageServers.Tab.Visible = false;
                // Both the tab header and the page itself are hidden, so neither the tab nor its
                // content can be reached.
                this.tabPageServers.Visible = false;
            }
            
            if (!((Dravelin.Valmezo.Client.Tools.Implements.License.ValmezoActivator)Dravelin.SharedCore.Application.InvApplication.ProductActivator).XenEnabled)
            {
                //hide external XEN
                this.tabPageXenServers.Tab.Visible = false;
                // The Xen tab is hidden the same way as the ESX tab, and independently of it, so
                // either one, both or neither may remain.
                this.tabPageXenServers.Visible = false;
            }


            // A minimum of 1 keeps the overall task limit from being set to zero.
            this.numericMaxTasks.MinValue = 1;

            // The grid gets a back-reference to this form before Initialize runs, so the reference
            // is already in place during initialization.
            this.serversListGridControl.PrefForm = this;
            this.serversListGridControl.Initialize();

            // The Xen grid is the same control type as the ESX grid; XenSupport is set to true
            // before Initialize so the grid starts out in Xen mode.
            this.serversListGridControlXen.PrefForm = this;
            this.serversListGridControlXen.XenSupport = true;
            this.serversListGridControlXen.Initialize();

            // The task profile grid takes no form reference and is initialized here on its own.
            this.taskProfileListGridControl.Initialize();

            //never available to edit
            this.SetCurrentEnabledEsx(false, false);
            // Both arguments are false for ESX and Xen alike, so the server detail fields start in
            // the same state for both platforms.
            this.SetCurrentEnabledXen(false, false);

            //do not active by default
            this.buttonInstallServer.Enabled = false;
            // These buttons are the ones wired to OnApplyServerClicked and
            // OnApplyXenServerClicked, so neither apply handler can fire until something enables
            // them.
            this.buttonInstallXenServer.Enabled = false;

            this.setupFoldersGridControl.Initialize();

            //mail notify
            this.textEmailToSendOnStart.Enabled = false;
            // These fields start disabled regardless of saved values; the start and finish enable
            // checkboxes get CheckedChanged handlers in InitEventHandlers.
            this.textEmailToSendOnFinish.Enabled = false;
            this.textEmailSubjForStart.Enabled = false;
            this.textEmailSubjForFinish.Enabled = false;
            this.checkEmailAttachSuccededLogs.Enabled = false;
            this.checkEmailAttachFailedLogs.Enabled = false;
            // The advanced report format option starts disabled together with the e-mail fields
            // above it.
            this.checkUseAdvancedReportFormat.Enabled = false;

            // Profiles are loaded into MainForm.UserProfiles first; the page is then initialized,
            // and only after that are its Profiles assigned from MainForm.GetUserProfiles().
            MainForm.UserProfiles.Load();
            this.userProfilesSettingsPage.Initialize();
            this.userProfilesSettingsPage.Profiles = MainForm.GetUserProfiles();

            // Runs last, after setupFoldersGridControl.Initialize, so the folder grid is already
            // initialized when the folder UI is updated.
            this.UpdateSetupFoldersUI();
        }

        // delegates initialization
        protected override void InitEventHandlers()
        {
            // migration option events
            this.checkLimitTasks.CheckedChanged += OnLimitTasksCheckedChanged;
            // Handlers are attached with +=, so calling InitEventHandlers a second time would
            // attach each one again and run it twice per event.
            this.checkLimitTasksUsingSameServer.CheckedChanged += OnLimitTasksUsingSameServerCheckedChanged;

            // setup folders events
            this.buttonAddFolder.Click += OnAddFolderClicked;
            // Add and remove both act on the setup folders grid; row activation in that grid is
            // handled separately, by OnSetupFoldersGridControlAfterRowActivate.
            this.buttonRemoveFolder.Click += OnRemoveFolderClicked;

            this.buttonHelp.Click += OnHelpClicked;

            // esx server events
            this.buttonEditServer.Click += this.OnButtonEditServerClick;
            // The install button runs OnApplyServerClicked; it starts disabled in
            // InitChildControls.
            this.buttonInstallServer.Click += this.OnApplyServerClicked;
            this.buttonUninstallServer.Click += this.OnUninstallClicked;
            // Cancel during installation has its own button and handler, separate from uninstall.
            this.buttonInstallingCancel.Click += this.OnButtonInstallingCancelClick;
            // The Xen uninstall button is wired here among the ESX server events; its handler is
            // OnUninstallXenClicked.
            this.buttonUninstallXenServer.Click += this.OnUninstallXenClicked;
            this.buttonTest.Click += this.OnTestServerClicked;
            this.buttonAdvOptions.Click += this.OnAdvOptionClicked;
            //login/password
            //login related events
            this.textBoxLogin.TextChanged += this.OnLoginChange;
            // Both login boxes react on every TextChanged, so their handlers run once for each
            // edit of the text.
            this.textBoxXenLogin.TextChanged += this.OnXenLoginChange;

            // The PXE service button shares its group with labelPXEServiceNotInstalled and
            // pictureWarningPXE.
            this.buttonPXEService.Click += OnButtonPXEServiceClicked;

            // xen server events
            this.buttonInstallXenServer.Click += this.OnApplyXenServerClicked;
            this.buttonInstallingXenCancel.Click += this.OnButtonInstallingXenCancelClick;
            this.buttonEditXenServer.Click += this.OnButtonEditXenServerClick;
            this.buttonXenTestConnection.Click += this.OnTestXenServerClicked;
            // The Xen list has an add-button handler here; buttonAddServer on the ESX side gets no
            // handler in this method.
            this.buttonAddXenServer.Click += this.OnAddXenServerClicked;

            //use va events
            this.buttonXenVaHelp.Click += OnBaloonUseXenVaClicked;
            this.buttonEsxVaHelp.Click += OnBaloonUseEsxVaClicked;

            //VA deploy events
            this.buttonEsxVaDeployHelp.Click += OnBaloonEsxVaDeployClicked;
            // Each virtual appliance help button has its own handler, one per platform and topic.
            this.buttonXenVaDeployHelp.Click += OnBaloonXenVaDeployClicked;

            //xen advanced options
            this.buttonXenAdvOptions.Click += this.OnAdvXenOptionClicked;

            this.buttonUseXenVa.Click += this.OnUseXenVaClicked;
            // The use-VA buttons are separate from the matching help buttons wired above and run
            // their own handlers.
            this.buttonUseEsxVa.Click += this.OnUseEsxVaClicked;

            //advanced options about ESX / Converting options
            this.buttonVzBoostHelp.Click += OnEnableVZBoostHover;

            //naming help
            this.buttonNamingHelp.Click += OnNamingHelpButtonClicked;
            //task profile
            this.buttonAddTaskProfile.Click += OnAddTaskProfile;
            // Add, edit, delete, set default and unset default each map to their own handler on
            // the task profile grid.
            this.buttonEditTaskProfile.Click += OnEditTaskProfile;
            this.buttonDeleteTaskProfile.Click += OnRemoveTaskProfile;
            this.buttonSetDefaultTaskProfile.Click +=OnSetDefaultTaskProfile;
            this.buttonUnsetDefaultTaskProfile.Click += OnUnsetDefaultTaskProfile;
            // Selection changes in the task profile grid go to OnSelectTaskProfile.
            this.taskProfileListGridControl.AfterSelectChange += OnSelectTaskProfile;
            // The grid raises DefaultProfileChanged, which keeps textBoxDefaultTaskProfileName in
            // step with the default profile.
            this.taskProfileListGridControl.DefaultProfileChanged += OnSetTextBoxDefaultTaskProfile;

            //email notify settings    
            this.checkEmailEnableNotifyOnStart.CheckedChanged += OnEmailEnableNotifyOnStartCheckedChanged;
            // The start and finish checkboxes each have their own handler, matching the two e-mail
            // groups.
            this.checkEmailEnableNotifyOnFinish.CheckedChanged += OnEmailEnableNotifyOnFinishCheckedChanged;
            //MAPI method
            this.radioNotificationMethodMapi.ValueChanged += OnRadioNotificationMethodMapiValueChanged;
            //SMTP method
            this.radioNotificationMethodSmtp.ValueChanged += OnRadioNotificationMethodSmtpValueChanged;
            // The SMTP settings button is wired next to the SMTP radio group; its handler opens
            // SMTP preferences through OnButtonSmtpPreferencesClick.
            this.buttonSmtpPreferences.Click += OnButtonSmtpPreferencesClick;


            // Activating a row in the setup folders grid runs
            // OnSetupFoldersGridControlAfterRowActivate.
            this.setupFoldersGridControl.AfterRowActivate += OnSetupFoldersGridControlAfterRowActivate;

            // The delta capture checkbox sits in the same group as the block size and minimum file
            // size boxes.
            this.checkEnableDelta.CheckedChanged += OnCheckEnableDeltaChanged;

            //Waiting time
            this.checkWaitInfinite.CheckedChanged += OnCheckWaitInfiniteCheckedChanged;
            // The same-server limit has handlers on both its checkbox and its numeric value, so
            // changing either one triggers a handler.
            this.numericMaxTasksUsingSameServer.ValueChanged += OnMaxTasksUsingSameServerChanged;
        }

        /// <summary>
        /// base.ApplyStyle runs first, so the font set on buttonHelp afterwards is the one that
        /// stays, whatever the base style assigns.
        /// </summary>
        public override void ApplyStyle()
        {
            base.ApplyStyle();

            this.buttonHelp.Font = Dravelin.Valmezo.Client.Gui.Utils.GuiResources.HmbFont.BoldBig;
        }
    }
}
