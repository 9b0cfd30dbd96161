/*
 * Hosts the main window of the client. It keeps a lazily loaded, static store of user profiles and
 * wires the toolbar, the network browser context menus and the tray icon to handlers. The task
 * buttons (new, remove, edit, save, cancel, start, stop, monitor) are re-raised as static events,
 * so other controls can react without a reference to the form. Depending on the activator's
 * ContinuousProtectionEnabled flag, the batch migration control is placed either in the
 * conversion-task tab or directly in the right split panel, in place of the tab control. OnLoad
 * restores the saved window geometry, loads logins, systems and tasks, and then starts the
 * scheduler; OnClosing saves any task being edited, deals with running tasks and writes the
 * geometry back to UserSettings.
 */
namespace Dravelin.Valmezo.Client.Gui.Main
{
	using System;
	using System.Collections.Generic;
	using Dravelin.Valmezo.Client.Gui.Main.Migration.BatchMode;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;
	using ICSharpCode.SharpZipLib.Zip;
	using Infragistics.Win.UltraWinToolbars;
	using Dravelin.Valmezo.Client.Common.XmlStore;
	using Dravelin.Valmezo.Client.Gui.Main.Help;
	using Dravelin.Valmezo.Client.Gui.Main.Migration;
	using Dravelin.Valmezo.Client.Gui.Main.NetworkBrowser;
	using Dravelin.Valmezo.Client.Gui.Main.Preferences;
	using Dravelin.Valmezo.Client.Gui.Main.Toolbar;
	using Dravelin.Valmezo.Client.Gui.Main.Scheduler;
	using Dravelin.Valmezo.Client.Gui.Utils;
	using Dravelin.Valmezo.Client.Gui.Wizard;
	using Dravelin.Valmezo.Client.Helpers;
	using Dravelin.Valmezo.Client.Common.Exceptions;
	using Dravelin.SharedCore.Application;
	using Dravelin.SharedCore.Common;
	using Dravelin.SharedCore.Esx;
	using Dravelin.SharedCore.Net;
	using Dravelin.SharedCore.Security;
	using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
	using Dravelin.SharedGui.Forms;
	using Dravelin.SharedGui.Forms.Specialized.Activation;
	using Dravelin.SharedGui.Forms.Specialized.Tips;
	using Dravelin.Valmezo.Client.Tools.Implements.License;
	
	
	internal partial class MainForm : InvForm
	{
		#region delegates
		/// <summary>
		/// Used by the EnableButton* methods to re-invoke themselves on the UI thread.
		/// </summary>
		public delegate void EnableButtonDelegate(bool enable);
		/// <summary>
		/// Signature of the static task-button events; handlers receive the toolbar's original
		/// sender and ToolClickEventArgs, typed as EventArgs.
		/// </summary>
		public delegate void ToolButtonClickedDelegate(object sender, EventArgs e);
		#endregion

		#region members
		/// <summary>
		/// Static, so every MainForm instance shares one profile store; it stays null until
		/// UserProfiles is first read.
		/// </summary>
		private static InvUserProfileStorage userProfiles = null;
		/// <summary>
		/// Defaults to construction time. The second constructor overwrites it, and OnLoad passes
		/// it to TaskScheduler.Current.Start.
		/// </summary>
		private readonly DateTime startDateTime = DateTime.Now;
		/// <summary>
		/// When true, OnLoad starts the form minimized with a tray balloon, and OnShown skips the
		/// startup tips until the first tray double-click clears it.
		/// </summary>
		private bool minimizedToTray = false;
		/// <summary>
		/// The control currently shown for tasks; it is assigned only in ChangeMigrationTool, when
		/// the toolbar mode is Batch.
		/// </summary>
		private MigrationToolControl migrationToolControl = null;
		private BatchMigrationToolControl batchMigrationToolControl = null;
		private MenuItem menuAddToSourceNTC;
		private MenuItem menuAddToSourceSCC;
		/// <summary>
		/// The state restored on a tray double-click. OnSizeChanged updates it on every
		/// non-minimized size change, and OnLoad seeds it when starting in the tray.
		/// </summary>
		private FormWindowState lastWindowState;
		#endregion

		//-----------------------------------------------------------------------------------
		// Properties
		//-----------------------------------------------------------------------------------        
		#region properties
		public static InvUserProfileStorage UserProfiles
		{
			get
			{
				// The first read creates the store and loads it; later reads return the same
				// instance.
				if (userProfiles == null)
				{
					InitializeUserProfiles();
				}
				return userProfiles;
			}
		}
		#endregion

		//-----------------------------------------------------------------------------------
		// Static Routines
		//-----------------------------------------------------------------------------------      
		#region static routines
		private static void InitializeUserProfiles()
		{
			if (userProfiles == null)
			{
				// The profiles live in userProfiles.dat under the application's local data path.
				userProfiles = new InvUserProfileStorage(Path.Combine(InvApplication.LocalApplicationDataPath, "userProfiles.dat"));
				userProfiles.Load();
			}
		}

		public static List<InvUserProfile> GetUserProfiles()
		{
			List<InvUserProfile> profiles = new List<InvUserProfile>();
            // When the store has a list, that same list instance is passed to EncryptProfileData
            // and returned; otherwise the caller gets a new empty list.
            if (MainForm.UserProfiles.Profiles != null)
            {
                profiles = MainForm.UserProfiles.Profiles;
                InvUserProfileStorage.EncryptProfileData(profiles);
            }
			return profiles;
		}
		
		public static InvUserProfile GetDefaultUserProfile()
		{
			InvUserProfile defaultUserProfile = null;
			List<InvUserProfile> profiles = GetUserProfiles();
			// The first profile with IsDefault set wins; an empty list or no default yields null.
			foreach (InvUserProfile userProfile in profiles)
			{
				if (userProfile.IsDefault)
				{
					defaultUserProfile = userProfile;
					break;
				}
			}
			return defaultUserProfile;
		}
		#endregion

		#region events
		/// <summary>
		/// Static events, so subscriptions are not tied to a particular MainForm instance; the
		/// On*TaskClicked handlers below forward toolbar clicks to them.
		/// </summary>
		public static event ToolButtonClickedDelegate toolButtonNewTaskClicked;
		public static event ToolButtonClickedDelegate toolButtonRemoveTaskClicked;
		public static event ToolButtonClickedDelegate toolButtonEditTaskClicked;
		public static event ToolButtonClickedDelegate toolButtonSaveTaskClicked;
		public static event ToolButtonClickedDelegate toolButtonCancelTaskClicked;
		public static event ToolButtonClickedDelegate toolButtonStartTaskClicked;
		public static event ToolButtonClickedDelegate toolButtonStopTaskClicked;
		public static event ToolButtonClickedDelegate toolButtonTaskMonitorClicked;
		#endregion
		
		//-----------------------------------------------------------------------------------
		// Operations
		//-----------------------------------------------------------------------------------        
		#region operations
		#region ctors
		public MainForm()
		{
			// The designer controls must exist before Initialize runs, since the InvForm overrides
			// below use toolbar, networkBrowserControl and notifyIcon.
			InitializeComponent();
			Initialize();
		}

		/// <summary>
		/// These fields are set only after this() has finished InitializeComponent and Initialize,
		/// so they are not yet set during setup; OnLoad and OnShown run later and see them.
		/// </summary>
		public MainForm(bool minimizedToTray, DateTime startDateTime) : this()
		{
			this.minimizedToTray = minimizedToTray;
			this.startDateTime = startDateTime;
		}
		#endregion

		#region InvForm
		protected override void InitChildControls()
		{
			toolbar.Initialize();
			networkBrowserControl.Initialize();
			// The batch control is created here, not in the designer; it is placed on screen only
			// when OnLoad calls ChangeMigrationTool.
			batchMigrationToolControl = new BatchMigrationToolControl();
			batchMigrationToolControl.Initialize();
			
			// Set minimum sizes to panels
			try
			{
				// If this assignment throws, the error is logged with the rejected and current
				// values, and the designer's minimum of 100 stays in effect.
				splitContainer.Panel1MinSize = networkBrowserControl.MinimumSize.Width;
			}
			catch (Exception e)
			{
				Log.Error(string.Format("Incorrect value: {0}. Current value: {1}",
				                        networkBrowserControl.MinimumSize.Width, splitContainer.Panel1MinSize), e);
			}
			try
			{
				// For example, a batch control 600 wide makes the right panel's minimum 620.
				splitContainer.Panel2MinSize = batchMigrationToolControl.MinimumSize.Width + 20; // scroll width;
			}
			catch (Exception e)
			{
				Log.Error(string.Format("Incorrect value: {0}. Current value: {1}",
				                        (batchMigrationToolControl.MinimumSize.Width + 20), splitContainer.Panel2MinSize), e);
			}
			
			// Set minimum Form's sizes
			int minWidth = splitContainer.Panel1MinSize + splitContainer.Panel2MinSize + splitContainer.SplitterWidth;
			// Worked example: with panel minimums 100 and 620 and a 4-pixel splitter, minWidth is
			// 724 and the form's minimum width is 732; a 78-high toolbar plus a 500 minimum height
			// gives 578, so the form's minimum height is 613.
			int minHeight = toolbar.Size.Height + batchMigrationToolControl.MinimumSize.Height;
			MinimumSize = new Size(minWidth + 8, minHeight + 35);
		}

		protected override void InitContextMenu()
		{
			// Each tree's context menu gets its own item; both items share
			// OnMenuAddToSourceClicked and are kept in step by OnTreeContextMenuShowing.
			menuAddToSourceNTC = new MenuItem();
			menuAddToSourceSCC = new MenuItem();
			networkBrowserControl.NetworkTreeControl.ContextMenu.MenuItems.Add(menuAddToSourceNTC);
			networkBrowserControl.SystemsToConvertControl.ContextMenu.MenuItems.Add(menuAddToSourceSCC);
		}
		
		/// <summary>
		/// Relies on the menu items created in InitContextMenu being non-null when the Click
		/// handlers are attached here.
		/// </summary>
		protected override void InitEventHandlers()
		{
			toolbar.ToolExit.ToolClick += OnExitClicked;
			toolbar.ToolExportSettings.ToolClick += OnToolExportSettingsClicked;
			toolbar.ToolImportSettings.ToolClick += OnToolImportSettingsClicked;
			toolbar.ToolNetworkBrowser.ToolClick += OnToolNetworkBrowserClicked;
			toolbar.ToolWizard.ToolClick += OnToolWizardClicked;
			toolbar.ToolPreferences.ToolClick += OnToolPreferencesClicked;
			toolbar.ToolReactivate.ToolClick += OnToolReactivateClicked;
			toolbar.ToolSupport.ToolClick += OnToolSupportClicked;
			toolbar.ToolHelp.ToolClick += OnToolHelpClicked;
			toolbar.ToolHelpChm.ToolClick += OnToolHelpChmClicked;
			toolbar.ToolUserManual.ToolClick += OnToolUserManualClicked;
			toolbar.ToolClearLogs.ToolClick += OnToolClearLogsClicked;
			networkBrowserControl.NetworkTreeControl.ContextMenuShowing += OnTreeContextMenuShowing;
			networkBrowserControl.SystemsToConvertControl.ContextMenuShowing += OnTreeContextMenuShowing;
			menuAddToSourceNTC.Click += OnMenuAddToSourceClicked;
			menuAddToSourceSCC.Click += OnMenuAddToSourceClicked;
			
			// toolbar events
			toolbar.ToolNewTask.ToolClick += OnToolNewTaskClicked;
			toolbar.ToolRemoveTask.ToolClick += OnToolRemoveTaskClicked;
			toolbar.ToolEditTask.ToolClick += OnToolEditTaskClicked;
			toolbar.ToolSaveTask.ToolClick += OnToolSaveTaskClicked;
			toolbar.ToolCancelTask.ToolClick += OnToolCancelTaskClicked;

			toolbar.ToolStartTask.ToolClick += OnToolStartTaskClicked;
			toolbar.ToolStopTask.ToolClick += OnToolStopTaskClicked;
			
			toolbar.ToolTaskMonitor.ToolClick += OnToolTaskMonitorClicked;

			// A double-click brings the form back after it has been hidden to the tray.
			notifyIcon.DoubleClick += OnNotifyIconDoubleClicked;
		}

		public override void ApplyStyle()
		{
			base.ApplyStyle();
			// The tray icon image is set here; the designer only makes the icon visible.
			notifyIcon.Icon = GuiResources.HmbIcon.TrayIcon;
		}
		
		public override void Translate()
		{
			Text = Translator.GetString("Name");
			menuAddToSourceNTC.Text = Translator.GetString(GetType(), "menuAddToSource");
			menuAddToSourceSCC.Text = Translator.GetString(GetType(), "menuAddToSource");
			// Tabs 0 and 1 are the information and conversion-task tabs, in the order the designer
			// added them.
			tabControlMain.Tabs[0].Text = Translator.GetString(GetType(), "TabPageInformation");
			tabControlMain.Tabs[1].Text = Translator.GetString(GetType(), "TabPageConversionTask");
			notifyIcon.Text = GuiCommonStrings.ProjectName;
		}
		#endregion

		/// <summary>
		/// When ContinuousProtectionEnabled is false, the tool goes into the conversion-task tab
		/// and the information tab shows HTML from the resources. When it is true, Panel2 is
		/// emptied, which removes tabControlMain, and the tool fills the whole right panel.
		/// </summary>
		private void ChangeMigrationTool()
		{
			if (!(InvApplication.ProductActivator as ValmezoActivator).ContinuousProtectionEnabled)
			{
				// The target container is cleared first, so a second call (for example from
				// OnClosing) does not add the control twice.
				tabPageConversionTask.Controls.Clear();
			}
			else
			{
				splitContainer.Panel2.Controls.Clear();
			}

			// Only Batch assigns a control; in any other mode the previously assigned control is
			// reused.
			if (toolbar.MigrationMode == MigrationMode.Batch)
			{
				migrationToolControl = batchMigrationToolControl;
			}
			migrationToolControl.Dock = DockStyle.Fill;

			if (!(InvApplication.ProductActivator as ValmezoActivator).ContinuousProtectionEnabled)
			{
				tabPageConversionTask.Controls.Add(migrationToolControl);
				// The HTML comes from the vConverter_FreeWare resource.
				string htmlString = (string)Properties.Resources.ResourceManager.GetObject("vConverter_FreeWare");
				webBrowserLicense.DocumentText = htmlString;
			}
			else
			{
				splitContainer.Panel2.Controls.Add(migrationToolControl);
			}
		}
		
		#region handlers
		private void OnExitClicked(object sender, ToolClickEventArgs e)
		{
			Close();
		}
		
		/// <summary>
		/// Writes the user profiles and the server storage to the chosen XML file; a confirmation
		/// appears only when Save returns true.
		/// </summary>
		private void OnToolExportSettingsClicked(object sender, ToolClickEventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = "Xml|*.xml";
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				ExportSettings exportSettings = new ExportSettings(dlg.FileName, UserProfiles, ServerStorageManager.ServerStorage);
				if (exportSettings.Save())
				{
					InvMessageBox.ShowInfo(this, Translator.GetString(GetType(), "exportFinished"));
				}
			}
		}

		private void OnToolImportSettingsClicked(object sender, ToolClickEventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "Xml|*.xml";
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				// Reads the profiles and server storage back from the chosen XML file; a
				// confirmation appears only when Load returns true.
				ImportSettings importSettings = new ImportSettings(dlg.FileName, UserProfiles, ServerStorageManager.ServerStorage);
				if (importSettings.Load())
				{
					InvMessageBox.ShowInfo(this, Translator.GetString(GetType(), "importFinished"));
				}
			}
			// Runs whether or not the dialog was confirmed or the import succeeded.
			networkBrowserControl.SystemsToConvertControl.ListUpdate();
		}

		private void OnToolNetworkBrowserClicked(object sender, ToolClickEventArgs e)
		{
			// The toolbar flag is toggled first, and the left panel's collapsed state then follows
			// the new value.
			toolbar.NetworkBrowserVisible = !toolbar.NetworkBrowserVisible;
			splitContainer.Panel1Collapsed = !toolbar.NetworkBrowserVisible;
		}
		
		private void OnToolWizardClicked(object sender, ToolClickEventArgs e)
		{
            // The tip key includes the mode name, for example "WizardBatch" when the mode is
            // Batch.
            TipForm.ShowTip("Wizard" + toolbar.MigrationMode);

			// A new task cannot be added while another task is being edited; the user is told to
			// save or cancel first.
			if (migrationToolControl is BatchMigrationToolControl)
			{
				if ((migrationToolControl as BatchMigrationToolControl).EditMode)
				{
					InvMessageBox.ShowWarning(this, Translator.GetString("MW_SaveOrCancelBeforeAddTask"));
					return;
				}
			}
			MigrationTask task = WizardManager.ConfigureNewMigrationTask(toolbar.MigrationMode);
			// A null result from the wizard adds nothing.
			if (task != null)
			{
				batchMigrationToolControl.AddTask(task, true);
			}
		}
		
		/// <summary>
		/// Static, and the dialog is shown modally without an owner window.
		/// </summary>
		private static void OnToolPreferencesClicked(object sender, ToolClickEventArgs e)
		{
			PreferencesForm form = new PreferencesForm();
			form.Initialize();
			form.ShowDialog();
		}
		
		private void OnToolReactivateClicked(object sender, ToolClickEventArgs e)
		{
			ActivationWizard wizard = new ActivationWizard(InvApplication.ProductActivator);
			wizard.FormIcon = Icon;
			wizard.Run();
		}
		
		/// <summary>
		/// Public and static with plain EventArgs, so it can be attached to events outside this
		/// form.
		/// </summary>
		public static void OnToolSupportClicked(object sender, System.EventArgs e)
		{
			SupportForm form = new SupportForm();
			form.Initialize();
			form.ShowDialog();
		}

		private static void OnToolHelpClicked(object sender, ToolClickEventArgs e)
		{
			AboutForm form = new AboutForm();
			form.Initialize();
			form.ShowAbout();
		}

		private void OpenHelp(string file)
		{
			// The file name is resolved against the executable's directory, so "..\" names point
			// one level above it; an existing file is started through Process.Start.
			string path = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), file);
			if (File.Exists(path))
			{
				System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(path);
				System.Diagnostics.Process.Start(startInfo);
			}
			else
			{
				InvMessageBox.ShowWarning(this, Translator.GetString(GetType(), "NoHelpFile"));
			}
		}

		private void OnToolHelpChmClicked(object sender, ToolClickEventArgs e)
		{
			try
			{
				// Any exception from starting the file is shown as a warning instead of
				// propagating.
				OpenHelp(@"..\vConverter.chm");
			}
			catch (Exception ex)
			{
				InvMessageBox.ShowWarning(this, ex.Message);
			}
		}

		private void OnToolUserManualClicked(object sender, ToolClickEventArgs e)
		{
			try
			{
				OpenHelp(@"..\Vizioncore vConverter User Manual.pdf");					
			}
			catch (Exception ex)
			{
				InvMessageBox.ShowWarning(this, ex.Message);
			}
		}
		
		private void OnToolClearLogsClicked(object sender, ToolClickEventArgs e)
		{
			// The confirmation appears only when ClearLogs reports success.
			if (LogsManager.ClearLogs())
			{
				InvMessageBox.ShowInfo(this, Translator.GetString("MI_LogsCleared"));
			}
		}

		#region Task tools
		private void OnToolNewTaskClicked(object sender, ToolClickEventArgs e)
		{
			// The null check skips the call when nothing has subscribed; the same pattern repeats
			// for each task button below.
			if (toolButtonNewTaskClicked != null)
			{
				toolButtonNewTaskClicked(sender, e);
			}
		}
		
		private void OnToolRemoveTaskClicked(object sender, ToolClickEventArgs e)
		{
			if (toolButtonRemoveTaskClicked != null)
			{
				toolButtonRemoveTaskClicked(sender, e);
			}
		}

		private void OnToolEditTaskClicked(object sender, ToolClickEventArgs e)
		{
			if (toolButtonEditTaskClicked != null)
			{
				toolButtonEditTaskClicked(sender, e);
			}
		}

		private void OnToolSaveTaskClicked(object sender, ToolClickEventArgs e)
		{
			if (toolButtonSaveTaskClicked != null)
			{
				toolButtonSaveTaskClicked(sender, e);
			}
		}

		private void OnToolCancelTaskClicked(object sender, ToolClickEventArgs e)
		{
			if (toolButtonCancelTaskClicked != null)
			{
				toolButtonCancelTaskClicked(sender, e);
			}
		}

		private void OnToolStartTaskClicked(object sender, ToolClickEventArgs e)
		{
			if (toolButtonStartTaskClicked != null)
			{
				toolButtonStartTaskClicked(sender, e);
			}
		}

		private void OnToolStopTaskClicked(object sender, ToolClickEventArgs e)
		{
			if (toolButtonStopTaskClicked != null)
			{
				toolButtonStopTaskClicked(sender, e);
			}
		}

		private void OnToolTaskMonitorClicked(object sender, ToolClickEventArgs e)
		{
			if (toolButtonTaskMonitorClicked != null)
			{
				toolButtonTaskMonitorClicked(sender, e);
			}
		}
		#endregion

		/// <summary>
		/// The item is visible only when a computer is selected, a task is being edited and that
		/// task is not limited to time edits. It is enabled only when the selected computer is not
		/// already the source, so selecting the current source shows a greyed-out item.
		/// </summary>
		private void OnTreeContextMenuShowing(object sender, EventArgs e)
		{
			InvComputer server = networkBrowserControl.SelectedResource as InvComputer;
			InvComputer sourceServer = batchMigrationToolControl.GetSourceServer();
			MigrationTask task = batchMigrationToolControl.GetEditingTask();

			menuAddToSourceNTC.Visible = (server != null && task != null && !BatchMigrationPropertiesControl.TimeEditOnly(task));
			menuAddToSourceNTC.Enabled = (server != null && !server.Equals(sourceServer));
			// Both trees show the same state, because one handler serves both items.
			menuAddToSourceSCC.Visible = menuAddToSourceNTC.Visible;
			menuAddToSourceSCC.Enabled = menuAddToSourceNTC.Enabled;
		}
		
		private void OnMenuAddToSourceClicked(object sender, EventArgs e)
		{
			InvComputer server = networkBrowserControl.SelectedResource as InvComputer;
			if (server != null)
			{
				// The source is set through the tool currently shown, using the computer selected
				// in the network browser.
				migrationToolControl.SetSourceServer(server);
			}
		}

		private static void ShowStartupTips()
		{
			TipForm.ShowTip("MainForm");
		}
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// When starting in the tray, the saved state goes into lastWindowState instead, so the
			// first tray restore returns to it.
			if (UserSettings.Current.MainWindowPropertiesSaved)
			{
				Location = UserSettings.Current.MainWindowLocation;
				Size = UserSettings.Current.MainWindowSize;
				if (!minimizedToTray)
				{
					WindowState = UserSettings.Current.MainWindowState;
				}
				else
				{
					lastWindowState = UserSettings.Current.MainWindowState;
				}
			}
			// A stored splitter value of 0 is treated as not saved, and the designer's distance of
			// 289 is kept.
			if (UserSettings.Current.MainSplitter != 0)
			{
				splitContainer.SplitterDistance = UserSettings.Current.MainSplitter;
			}
			if (minimizedToTray)
			{
				// Through OnSizeChanged, the minimized state hides the form and removes it from
				// the taskbar.
				WindowState = FormWindowState.Minimized;
				notifyIcon.ShowBalloonTip(5000, GuiCommonStrings.ProjectName, Translator.GetString("TrayTip_TasksStarting"), ToolTipIcon.Info);
			}
			// This places the tool control before tasks are loaded and before OnSizeChanged or the
			// context menu use migrationToolControl.
			ChangeMigrationTool();

			try
			{
                LoginsCache.Current.Load();
				networkBrowserControl.SetSystemsToConvert(UserSettings.Current.SystemsToConvert);
				// Load the tasks
				if (MigrationManager.CheckTasksFormatCompatibility())
				{
					// When the stored tasks have an incompatible format, the user is warned and
					// the stored tasks are deleted instead of loaded.
					MigrationManager.Current.LoadTasks();
				}
				else
				{
					InvMessageBox.ShowWarning(this, Translator.GetString("MW_IncompatibleTasksFormat"));
					MigrationManager.Current.DeleteTasks();
				}
			}
			catch (HmbException ex)
			{
				InvMessageBox.ShowError(this, ex.Message);
			}
			catch (InvException ex)
			{
				InvMessageBox.ShowError(this, ex.Message);
			}
			// Load the server storage list
			ServerStorageManager.ServerStorage = null;
			ServerStorageManager.ServerStorage.Load();
			batchMigrationToolControl.LoadTasks();
			// The scheduler starts only after the tasks are loaded into the manager and the batch
			// control.
			TaskScheduler.Current.Start(startDateTime);
			networkBrowserControl.LoadSplitter();
			batchMigrationToolControl.LoadSplitter();
		}

		protected override void OnShown(EventArgs e)
		{
			// When starting in the tray, the tips are shown later by OnNotifyIconDoubleClicked.
			if (!minimizedToTray)
			{
				ShowStartupTips();
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// A task under edit must be saved first; a Live mode is switched to Batch so the batch
			// control is in place, and a failed SaveTask cancels the close.
			if (batchMigrationToolControl.EditMode)
			{
				if (toolbar.MigrationMode == MigrationMode.Live)
				{
					toolbar.MigrationMode = MigrationMode.Batch;
					ChangeMigrationTool();
				}
				if (!batchMigrationToolControl.SaveTask())
				{
					e.Cancel = true;
					return;
				}
			}

			// With running tasks, Yes stops them and the close continues; any other answer hides
			// the form to the tray and cancels the close.
			if (MigrationManager.Current.HasRunningTasks)
			{
				if (InvMessageBox.ShowQuestion(this, Translator.GetString("MQ_StopAllTasks")) == DialogResult.Yes)
				{
					MigrationManager.Current.StopRunningTasks();
				}
				else
				{
					// set WindowState instead Minimized in InvForm to allow Activate tip showing
					WindowState = FormWindowState.Minimized;
					notifyIcon.ShowBalloonTip(5000, GuiCommonStrings.ProjectName, Translator.GetString("TrayTip_TasksRunning"), ToolTipIcon.Info);
					e.Cancel = true;
					return;
				}	
			}
			
			if (WindowState == FormWindowState.Normal)
			{
				UserSettings.Current.MainWindowLocation = Location;
				UserSettings.Current.MainWindowSize = Size;
			}
			else
			{
				// For a maximized or minimized window, RestoreBounds supplies the normal geometry,
				// so Normal bounds are what get saved.
				UserSettings.Current.MainWindowLocation = RestoreBounds.Location;
				UserSettings.Current.MainWindowSize = RestoreBounds.Size;
			}
			UserSettings.Current.MainSplitter = splitContainer.SplitterDistance;
			// Minimized is saved as Normal, so the next start never opens minimized from this
			// setting.
			UserSettings.Current.MainWindowState = (WindowState == FormWindowState.Minimized) ? FormWindowState.Normal : WindowState;
			UserSettings.Current.Save();
			networkBrowserControl.CloseSplitter();
			// The batch splitter is closed only when a tool control was placed by
			// ChangeMigrationTool.
			if (migrationToolControl != null)
			{
				batchMigrationToolControl.CloseSplitter();
			}
		}
		
		protected override void OnSizeChanged(EventArgs e)
		{
			// Minimizing hides the window so that only the tray icon remains; any other state is
			// remembered for restoring.
			if (WindowState == FormWindowState.Minimized)
			{
				ShowInTaskbar = false;
				Hide();
			}
			else
			{
				lastWindowState = WindowState;
			}
			if (migrationToolControl != null)
			{
				// The tool control is refreshed only once ChangeMigrationTool has placed it.
				migrationToolControl.Refresh();
			}
			base.OnSizeChanged(e);
		}

		private void OnNotifyIconDoubleClicked(object sender, System.EventArgs e)
		{
			// The form is shown again and returned to the remembered state, for example Maximized.
			if (WindowState == FormWindowState.Minimized)
			{
				Show();
				WindowState = lastWindowState;
				ShowInTaskbar = true;
			}
			Activate();
			// The first restore after a tray start shows the startup tips that OnShown skipped,
			// and only once.
			if (minimizedToTray)
			{
				minimizedToTray = false;
				ShowStartupTips();
			}
		}

		protected override void OnClosed(EventArgs e)
		{
			// Hides the tray icon when the form closes.
			notifyIcon.Visible = false;
		}
		#endregion /* handlers */

		#region public methods
		public void EnableButtonNewTask(bool enable)
		{
            // When called from a worker thread, Invoke runs this same method on the UI thread and
            // waits for it, then returns; the other EnableButton* methods below follow the same
            // pattern.
            if (InvokeRequired)
            {
                Invoke(new EnableButtonDelegate(EnableButtonNewTask), new object[] { enable });
                return;
            }
            toolbar.ToolNewTask.SharedProps.Enabled = enable;
		}
		
		public void EnableButtonRemoveTask(bool enable)
		{
            if (InvokeRequired)
            {
                Invoke(new EnableButtonDelegate(EnableButtonRemoveTask), new object[] { enable });
                return;
            }
            toolbar.ToolRemoveTask.SharedProps.Enabled = enable;
		}
		
		public void EnableButtonEditTask(bool enable)
		{
            if (InvokeRequired)
            {
                Invoke(new EnableButtonDelegate(EnableButtonEditTask), new object[] { enable });
                return;
            }
            toolbar.ToolEditTask.SharedProps.Enabled = enable;
		}
		
		public void EnableButtonSaveTask(bool enable)
		{
            if (InvokeRequired)
            {
                Invoke(new EnableButtonDelegate(EnableButtonSaveTask), new object[] { enable });
                return;
            }
            toolbar.ToolSaveTask.SharedProps.Enabled = enable;
		}
		
		public void EnableButtonCancelTask(bool enable)
		{
            if (InvokeRequired)
            {
                Invoke(new EnableButtonDelegate(EnableButtonCancelTask), new object[] { enable });
                return;
            }
            toolbar.ToolCancelTask.SharedProps.Enabled = enable;
		}
		
		public void EnableButtonStartTask(bool enable)
		{
            if (InvokeRequired)
            {
                Invoke(new EnableButtonDelegate(EnableButtonStartTask), new object[] { enable });
                return;
            }
            toolbar.ToolStartTask.SharedProps.Enabled = enable;
		}
		
		public void EnableButtonStopTask(bool enable)
		{
            if (InvokeRequired)
            {
                Invoke(new EnableButtonDelegate(EnableButtonStopTask), new object[] { enable });
                return;
            }
            toolbar.ToolStopTask.SharedProps.Enabled = enable;
		}
		
		public void EnableButtonTaskMonitor(bool enable)
		{
            if (InvokeRequired)
            {
                Invoke(new EnableButtonDelegate(EnableButtonTaskMonitor), new object[] { enable });
                return;
            }
			toolbar.ToolTaskMonitor.SharedProps.Enabled = enable;
		}
		#endregion
		#endregion
		
		#region Accessors
		/// <summary>
		/// Returns the instance created in InitChildControls; it is null before that runs.
		/// </summary>
		public BatchMigrationToolControl GetBatchMigrationToolControl
		{
			get
			{
				return batchMigrationToolControl;
			}
		}
		#endregion
	}		// class MainForm : InvForm
	
}		// namespace Dravelin.Valmezo.Client.Gui.Main
