/*
 * Event handlers for the preferences dialog, covering ESX and Xen server lists, setup folders,
 * task profiles, task limits, e-mail notifications, delta transfer and tip settings. Most handlers
 * only switch controls on or off, or open a modal helper form and copy its result back into
 * ServerInformation or XenServerInformation when it closes with OK. Nothing reaches UserSettings
 * until the dialog closes with OK. At that point OnClosing validates the fields, copies every
 * control into UserSettings.Current, asks each grid and page to save itself, and then saves and
 * reloads the settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Dravelin.SharedCore.Esx;
using Dravelin.Valmezo.Client.Gui.Common.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Application;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Forms.Specialized.Tips;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Forms.Specialized;
using Dravelin.Valmezo.Client.Common.Objects.ESX;
using Dravelin.SharedCore.Tools.Implementation.Migration.Process;
using Dravelin.Valmezo.Client.Common.Objects.Xen;
using Dravelin.SharedCore.Xen;

namespace Dravelin.Valmezo.Client.Gui.Main.Preferences
{
    partial class PreferencesForm : InvForm
    {
        /// <summary>
        /// Runs for every close, whether OK or not. A close with OK either commits all settings or,
        /// when VerifyFilledData fails, sets e.Cancel so the dialog stays open with its edits
        /// intact.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                if (VerifyFilledData())
                {
                    // The previous limits are captured before they are overwritten, so the
                    // comparison further down can tell whether either limit was raised.
                    int oldValueMaxTasks = UserSettings.Current.MaxRunningTasks;
                    int oldValueMaxTasksUsingSameServer = UserSettings.Current.MaxRunningTasksUsingSameServer;

                    UserSettings.Current.LimitRunningTasks = checkLimitTasks.Checked;
                    UserSettings.Current.CreateEsxUser = checkCreateUser.Checked;
                    UserSettings.Current.NamingConvention = radioGroupNaming.CheckedIndex;

                    // When limiting is turned off, MaxRunningTasks keeps its stored number instead
                    // of taking the spinner's value; the same applies to the same-server limit
                    // below.
                    if (UserSettings.Current.LimitRunningTasks)
                        UserSettings.Current.MaxRunningTasks = (int)numericMaxTasks.Value;

                    UserSettings.Current.LimitRunningTasksUsingSameServer = checkLimitTasksUsingSameServer.Checked;

                    if (UserSettings.Current.LimitRunningTasksUsingSameServer)
                        UserSettings.Current.MaxRunningTasksUsingSameServer = (int)numericMaxTasksUsingSameServer.Value;

                    // MigrationTasksCountLocker is signalled only when a limit rises, for example
                    // from 2 to 4. Lowering a limit, or leaving it unchanged, sends no signal.
                    if (UserSettings.Current.MaxRunningTasks > oldValueMaxTasks || UserSettings.Current.MaxRunningTasksUsingSameServer > oldValueMaxTasksUsingSameServer)
                        MigrationTasksCountLocker.PulseAll();

                    // The setup folder grid, both server grids, the task profile grid and the user
                    // profiles page each persist their own data here.
                    setupFoldersGridControl.SaveSetupFolders();
                    serversListGridControl.SaveServersList();
                    serversListGridControlXen.SaveServersList();
                    taskProfileListGridControl.SaveTaskProfileList();
                    userProfilesSettingsPage.ApplySettings();

                    // An indeterminate checkbox leaves the current tip settings untouched. A
                    // checked or unchecked box resets InvisibleTips to null and sets ShowTips to
                    // match the box.
                    if (checkShowTips.CheckState != CheckState.Indeterminate)
                    {
                        UserSettings.Current.InvisibleTips = null;
                        UserSettings.Current.ShowTips = checkShowTips.Checked;
                    }
                    UserSettings.Current.ShowBalloonTips = checkShowBalloonTips.Checked;

                    UserSettings.Current.EmailEnableNotyfyOnStart = checkEmailEnableNotifyOnStart.Checked;
                    UserSettings.Current.EmailEnableNotyfyOnFinish = checkEmailEnableNotifyOnFinish.Checked;

                    // Each address and subject box is compared with its localized placeholder
                    // text. A box that still shows the placeholder leaves the stored value
                    // unchanged, so the placeholder is never saved as a real address or subject.
                    if (!textEmailToSendOnStart.Text.Equals(Translator.GetString(GetType(), "textEmailToSend")))
                        UserSettings.Current.EmailToSendOnStart = textEmailToSendOnStart.Text;
                    if (!textEmailToSendOnFinish.Text.Equals(Translator.GetString(GetType(), "textEmailToSend")))
                        UserSettings.Current.EmailToSendOnFinish = textEmailToSendOnFinish.Text;

                    if (!textEmailSubjForStart.Text.Equals(Translator.GetString(GetType(), "textEmailSubj")))
                        UserSettings.Current.EmailSubjForStart = textEmailSubjForStart.Text;
                    if (!textEmailSubjForFinish.Text.Equals(Translator.GetString(GetType(), "textEmailSubj")))
                        UserSettings.Current.EmailSubjForFinish = textEmailSubjForFinish.Text;

                    UserSettings.Current.EmailAttachSuccededLogs = checkEmailAttachSuccededLogs.Checked;
                    UserSettings.Current.EmailAttachFailedLogs = checkEmailAttachFailedLogs.Checked;
                    UserSettings.Current.EmailUseAdvancedReportMessageFormat = checkUseAdvancedReportFormat.Checked;

                    // Radio index 0 maps to method 0, and every other index maps to method 1.
                    UserSettings.Current.NotificationMethod = radioNotificationMethodMapi.CheckedIndex == 0 ? 0 : 1;

                    UserSettings.Current.DeltaBlockSize = (int)numericBlockSize.Value;
                    UserSettings.Current.DeltaMinFileSize = (int)numericMinFileSize.Value;
                    UserSettings.Current.DeltaEnable = checkEnableDelta.Checked;

                    UserSettings.Current.RCCWaitInfinite = checkWaitInfinite.Checked;
                    UserSettings.Current.RCCTimeoutValue = (int)numericTimeoutValue.Value;

                    UserSettings.Current.SendIntermediateMessages = checkSendMessagesOnIntermediateSynchronizations.Checked;

                    // The settings are saved first and then loaded again, so UserSettings.Current
                    // is refreshed from what was just written.
                    UserSettings.Current.Save();

                    UserSettings.Current.Load();
                }
                else
                    e.Cancel = true;
            }
            // User profiles are saved on every close, including Cancel and a close that failed
            // validation.
            MainForm.UserProfiles.Save(true);

            base.OnClosing(e);
        }

        /// <summary>
        /// Builds a ServerInfo from the ESX fields and applies it only after the HmbEsxApply
        /// assistant returns OK.
        /// </summary>
        private void OnApplyServerClicked(object sender, EventArgs e)
        {
            // When the login is root (in any letter case) and the user answers Yes to the non-root
            // user question, the handler returns without applying anything.
            if (textBoxLogin.Text.ToLower().CompareTo("root") == 0 && InvMessageBox.ShowQuestion(this, Translator.GetString("MW_CreateNonRootUser")) == DialogResult.Yes)
                return;
            ServerInfo serverInfo = GetServerInfo();
            // A null result from GetServerInfo ends the handler before the assistant opens.
            if (serverInfo == null)
                return;
            HmbEsxApply assistantForm = new HmbEsxApply();
            assistantForm.Initialize();
            assistantForm.Active = true;
            assistantForm.ServerInformation = serverInfo;
            if (assistantForm.ShowDialog(this) != DialogResult.OK)
                return;
            ApplyServerInformation(serverInfo);
        }

        /// <summary>
        /// Clears the ESX fields, switches the panel into entry state and attaches a new, empty
        /// ServerInfo for the server being added.
        /// </summary>
        private void OnAddServerClicked(object sender, EventArgs e)
        {
            ClearCurrent(false);
            SetCurrentEnabledEsx(false, true);
            textBoxServerName.Focus();
            ServerInformation = new ServerInfo();
        }

        /// <summary>
        /// Unlike the add handler, this one keeps the current ServerInformation and only sets
        /// esxEditMode, so the selected server is edited in place.
        /// </summary>
        private void OnButtonEditServerClick(object sender, EventArgs e)
        {
            esxEditMode = true;
            SetCurrentEnabledEsx(false, true);
            textBoxServerName.Focus();
        }

        /// <summary>
        /// Once the user confirms, the selected row is removed. The last remaining ESX server, if
        /// any, then becomes current; for example, with three left, index 2 is selected and its
        /// fields are shown.
        /// </summary>
        private void OnDeleteServerClicked(object sender, EventArgs e)
        {
            if (InvMessageBox.ShowQuestion(this, Translator.GetString("MW_DoYouWantToDeleteEsx")) == DialogResult.No)
                return;
            serversListGridControl.DeleteSelectedServer();
            // The list is read back from ServerStorageManager after the deletion, so its count
            // already excludes the removed server.
            List<ServerInfo> lsi = ServerStorageManager.ServerStorage.ServersByType(typeof(ServerInfo));

            if (lsi.Count > 0)
            {
                int currentServerIndex = lsi.Count - 1;
                ServerInformation = lsi[currentServerIndex];
                UpdateFields();
                serversListGridControl.SelectServer(ServerInformation);
            }
            else
            {
                // With no ESX servers left, the fields are cleared and the panel is left in its
                // disabled state.
                ClearCurrent(true);
                SetCurrentEnabledEsx(false, false);
            }
        }

        /// <summary>
        /// Servers configured to use a VA are refused with an error. Any other server is
        /// uninstalled after confirmation.
        /// </summary>
        private void OnUninstallClicked(object sender, EventArgs e)
        {
            if (ServerInformation.UseVa)
            {
                InvMessageBox.ShowError(this, Translator.GetString("UninstallDaemonOnVA"));
                return;
            }
            if (ServerInformation != null && InvMessageBox.ShowQuestion(this, Translator.GetString("UninstallEsxDaemon")) == DialogResult.Yes)
            {
                // The uninstaller runs inside a modal background-task form owned by the main
                // window. A false Result is only logged as a warning, and the user sees no
                // message.
                EsxUnInstaller unInstaller = new EsxUnInstaller(ServerInformation);
                InvBackgroundTaskForm invProgressForm;
                invProgressForm = new InvBackgroundTaskForm(unInstaller);
                invProgressForm.Initialize();
                invProgressForm.ShowDialog(Program.mainForm);
                if (!unInstaller.Result)
                    Log.Warn("Uninstall ESX failed.");
            }
        }

        /// <summary>
        /// Abandons an add or edit: the stored server is reselected in the grid, the panel returns
        /// to its normal state, and edit mode is cleared.
        /// </summary>
        private void OnButtonInstallingCancelClick(object sender, EventArgs e)
        {
            serversListGridControl.SelectServer(ServerInformation);
            SetCurrentEnabledEsx(true, false);
            esxEditMode = false;
        }

        /// <summary>
        /// The non-root password boxes are enabled only while the add button is disabled and the
        /// login is not root, compared without regard to case.
        /// </summary>
        private void OnLoginChange(object sender, EventArgs e)
        {
            bool enabled = false;
            if (!buttonAddServer.Enabled && !textBoxLogin.Text.Equals("root", StringComparison.CurrentCultureIgnoreCase))
                enabled = true;
            textBoxNonRootPass.Enabled = enabled;
            textBoxNonRootPassRep.Enabled = enabled;
        }

        /// <summary>
        /// Opens the VA options for the current ESX server. ServerInformation is replaced only when
        /// the form returns OK.
        /// </summary>
        private void OnUseEsxVaClicked(object sender, EventArgs e)
        {
            HmbVaOptions optionsForm = new HmbVaOptions();
            optionsForm.Initialize();
            optionsForm.Active = true;
            optionsForm.ServerInformation = ServerInformation;
            optionsForm.TemporaryHeader = textBoxServerName.Text;
            if (optionsForm.ShowDialog(this) == DialogResult.OK)
                ServerInformation = optionsForm.ServerInformation;
            // The VA details are logged whenever a server is present, even when the dialog was
            // cancelled and nothing changed.
            if (ServerInformation != null)
            {
                Log.Info("Added VA Information: ");
                Log.InfoFormat(string.Format("Esx VA Name: {0} ", ServerInformation.VaVmName));
                Log.InfoFormat(string.Format("Esx VA Address: {0} ", ServerInformation.VaAddress));
                Log.InfoFormat(string.Format("Esx VA Disks Count: {0} ", ServerInformation.DisksCount));
            }
        }

        /// <summary>
        /// Opens the advanced options for the current ESX server and keeps the edited copy only
        /// when the form returns OK.
        /// </summary>
        private void OnAdvOptionClicked(object sender, EventArgs e)
        {
            HmbAdvEsxOptions optionsForm = new HmbAdvEsxOptions();
            optionsForm.Initialize();
            optionsForm.Active = true;
            optionsForm.ServerInformation = ServerInformation;
            if (optionsForm.ShowDialog(this) == DialogResult.OK)
                ServerInformation = optionsForm.ServerInformation;
        }

        /// <summary>
        /// This is the Xen counterpart of OnApplyServerClicked. It has no root-login check, and it
        /// applies the server only after HmbXenApply returns OK.
        /// </summary>
        private void OnApplyXenServerClicked(object sender, EventArgs e)
        {
            XenServerInfo newXenServerInfo = GetXenServerInfo();
            if (newXenServerInfo == null)
                return;
            HmbXenApply assistantForm = new HmbXenApply();
            assistantForm.Initialize();
            assistantForm.Active = true;
            assistantForm.ServerInformation = newXenServerInfo;
            if (assistantForm.ShowDialog(this) != DialogResult.OK)
                return;
            ApplyXenServerInformation(newXenServerInfo);
        }

        /// <summary>
        /// Clears the Xen fields, switches them into entry state and attaches a new XenServerInfo
        /// for the server being added.
        /// </summary>
        private void OnAddXenServerClicked(object sender, EventArgs e)
        {
            ClearCurrentXen(false);
            SetCurrentEnabledXen(false, true);
            textboxXenServerName.Focus();
            XenServerInformation = new XenServerInfo();
        }

        /// <summary>
        /// Sets xenEditMode and keeps the current XenServerInformation, so the selected Xen server
        /// is edited in place.
        /// </summary>
        private void OnButtonEditXenServerClick(object sender, EventArgs e)
        {
            xenEditMode = true;
            SetCurrentEnabledXen(false, true);
            textboxXenServerName.Focus();
        }

        /// <summary>
        /// After confirmation and deletion, the last remaining Xen server becomes current. The
        /// stored list holds ServerInfo items, so the entry is cast to XenServerInfo.
        /// </summary>
        private void OnDeleteXenServerClicked(object sender, EventArgs e)
        {
            if (InvMessageBox.ShowQuestion(this, Translator.GetString("MW_DoYouWantToDeleteXen")) == DialogResult.No)
                return;
            serversListGridControlXen.DeleteSelectedServer();
            List<ServerInfo> lsi = ServerStorageManager.ServerStorage.ServersByType(typeof(XenServerInfo));

            if (lsi.Count > 0)
            {
                int currentServerIndex = lsi.Count - 1;
                XenServerInformation = (XenServerInfo)lsi[currentServerIndex];
                UpdateXenFields();
                serversListGridControlXen.SelectServer(XenServerInformation);
            }
            else
            {
                // With no Xen servers left, the Xen fields are cleared and left disabled.
                ClearCurrentXen(true);
                SetCurrentEnabledXen(false, false);
            }
        }

        /// <summary>
        /// Xen servers configured to use a VA are refused with an error. Any other Xen server is
        /// uninstalled through XenUnInstaller after confirmation.
        /// </summary>
        private void OnUninstallXenClicked(object sender, EventArgs e)
        {
            if (XenServerInformation.UseVa)
            {
                InvMessageBox.ShowError(this, Translator.GetString("UninstallDaemonOnVA"));
                return;
            }
            if (XenServerInformation != null && InvMessageBox.ShowQuestion(this, Translator.GetString("UninstallEsxDaemon")) == DialogResult.Yes)
            {
                XenUnInstaller unInstaller = new XenUnInstaller(XenServerInformation);
                InvBackgroundTaskForm invProgressForm;
                invProgressForm = new InvBackgroundTaskForm(unInstaller);
                invProgressForm.Initialize();
                invProgressForm.ShowDialog(Program.mainForm);
                // Like the ESX path, a failed uninstall is only logged as a warning.
                if (!unInstaller.Result)
                    Log.Warn("Uninstall XEN failed.");
            }
        }

        /// <summary>
        /// Abandons a Xen add or edit: the stored server is reselected and xenEditMode is cleared.
        /// </summary>
        private void OnButtonInstallingXenCancelClick(object sender, EventArgs e)
        {
            serversListGridControlXen.SelectServer(XenServerInformation);
            SetCurrentEnabledXen(true, false);
            xenEditMode = false;
        }

        /// <summary>
        /// Unlike the ESX handler, this check is case-sensitive: only the exact text root disables
        /// the non-root password boxes, while Root leaves them enabled.
        /// </summary>
        private void OnXenLoginChange(object sender, EventArgs e)
        {
            bool enabled = true;
            if (textBoxXenLogin.Text.CompareTo("root") == 0)
                enabled = false;
            textBoxNonRootXenPass.Enabled = enabled;
            textBoxNonRootXenPassRep.Enabled = enabled;

            // When the boxes are enabled, both are refilled with the stored password, so any text
            // typed in them is replaced on every login change.
            if (enabled)
            {
                textBoxNonRootXenPass.Text = XenServerInformation.EsxPassword;
                textBoxNonRootXenPassRep.Text = XenServerInformation.EsxPassword;
            }
        }

        /// <summary>
        /// Opens the VA options for the current Xen server. The result is taken with an as-cast, so
        /// a form result that is not a XenServerInfo sets XenServerInformation to null and skips
        /// the logging below.
        /// </summary>
        private void OnUseXenVaClicked(object sender, EventArgs e)
        {
            HmbVaOptions optionsForm = new HmbVaOptions();
            optionsForm.Initialize();
            optionsForm.Active = true;
            optionsForm.ServerInformation = XenServerInformation;
            optionsForm.TemporaryHeader = textboxXenServerName.Text;
            if (optionsForm.ShowDialog(this) == DialogResult.OK)
                XenServerInformation = optionsForm.ServerInformation as XenServerInfo;
            if (XenServerInformation != null)
            {
                Log.Info("Added VA Information: ");
                Log.InfoFormat(string.Format("Xen VA Name: {0} ", XenServerInformation.VaVmName));
                Log.InfoFormat(string.Format("Xen VA Address: {0} ", XenServerInformation.VaAddress));
                Log.InfoFormat(string.Format("Xen VA Disks Count: {0} ", XenServerInformation.DisksCount));
            }
        }

        /// <summary>
        /// Reuses the ESX advanced options form for Xen, with the same as-cast on the returned
        /// server.
        /// </summary>
        private void OnAdvXenOptionClicked(object sender, EventArgs e)
        {
            HmbAdvEsxOptions optionsForm = new HmbAdvEsxOptions();
            optionsForm.Initialize();
            optionsForm.Active = true;
            optionsForm.ServerInformation = XenServerInformation;
            if (optionsForm.ShowDialog(this) == DialogResult.OK)
                XenServerInformation = optionsForm.ServerInformation as XenServerInfo;
        }

        private void OnSetupFoldersGridControlAfterRowActivate(object sender, EventArgs e)
        {
            UpdateSetupFoldersUI();
        }

        /// <summary>
        /// The maximum-tasks spinner can be edited only while limiting is turned on.
        /// </summary>
        private void OnLimitTasksCheckedChanged(object sender, EventArgs e)
        {
            numericMaxTasks.Enabled = checkLimitTasks.Checked;
        }

        /// <summary>
        /// Enables the same-server spinner to match its checkbox. A LimitConcurrentTasks balloon is
        /// shown when limiting is turned off, or when it is turned on with a value above 3; for
        /// example, 4 shows the balloon and 3 does not.
        /// </summary>
        private void OnLimitTasksUsingSameServerCheckedChanged(object sender, EventArgs e)
        {
            numericMaxTasksUsingSameServer.Enabled = checkLimitTasksUsingSameServer.Checked;

            if ((int.Parse(numericMaxTasksUsingSameServer.Value.ToString()) > 3 && checkLimitTasksUsingSameServer.Checked) || !checkLimitTasksUsingSameServer.Checked)
            {
                BalloonTip limitTasksUsingSameServerBalloonTip = new BalloonTip(numericMaxTasksUsingSameServer, "LimitConcurrentTasks");
                limitTasksUsingSameServerBalloonTip.Show();
            }
        }

        /// <summary>
        /// Both delta labels and both delta spinners follow the enable-delta checkbox together.
        /// </summary>
        private void OnCheckEnableDeltaChanged(object sender, EventArgs e)
        {
            labelBlockSize.Enabled = labelMinFileSize.Enabled = checkEnableDelta.Checked;
            numericBlockSize.Enabled = numericMinFileSize.Enabled = checkEnableDelta.Checked;
        }

        /// <summary>
        /// Uses the same condition as OnLimitTasksUsingSameServerCheckedChanged, so changing the
        /// value to 4 or more while limiting is on also shows the balloon.
        /// </summary>
        private void OnMaxTasksUsingSameServerChanged(object sender, EventArgs e)
        {
            if (int.Parse(numericMaxTasksUsingSameServer.Value.ToString()) > 3 && checkLimitTasksUsingSameServer.Checked || !checkLimitTasksUsingSameServer.Checked)
            {
                BalloonTip limitTasksUsingSameServerBalloonTip = new BalloonTip(numericMaxTasksUsingSameServer, "LimitConcurrentTasks");
                limitTasksUsingSameServerBalloonTip.Show();
            }
        }

        /// <summary>
        /// With an infinite wait selected, the timeout label and spinner are disabled, because the
        /// timeout value is not in use.
        /// </summary>
        private void OnCheckWaitInfiniteCheckedChanged(object sender, EventArgs e)
        {
            labelTimeoutValue.Enabled = !checkWaitInfinite.Checked;
            numericTimeoutValue.Enabled = !checkWaitInfinite.Checked;
        }

        private void OnAddFolderClicked(object sender, EventArgs e)
        {
            setupFoldersGridControl.AddRow();
        }

        /// <summary>
        /// After the active row is removed, the last remaining row is activated if any rows are
        /// left, and the folder buttons are refreshed.
        /// </summary>
        private void OnRemoveFolderClicked(object sender, EventArgs e)
        {
            setupFoldersGridControl.RemoveActiveRow();
            if (setupFoldersGridControl.Rows.Count > 0)
                setupFoldersGridControl.ActiveRow = setupFoldersGridControl.Rows[setupFoldersGridControl.Rows.Count - 1];
            UpdateSetupFoldersUI();
        }

        /// <summary>
        /// Shows the setup-folders help balloon anchored to the help button, passing true to Show.
        /// </summary>
        private void OnHelpClicked(object sender, EventArgs e)
        {
            BalloonTip tip = new BalloonTip(buttonHelp, "SetupFoldersInSettings");
            tip.Show(true);
        }

        /// <summary>
        /// Widens the VZBoost balloon to 400 before showing it on hover.
        /// </summary>
        private void OnEnableVZBoostHover(object sender, EventArgs e)
        {
            BalloonTip tip = new BalloonTip(checkBoxEnableVZBoost, "vzBoost");
            tip.MaxWidth = 400;
            tip.Show(true);
        }

        /// <summary>
        /// The naming help balloon is anchored to the naming radio group and allows a width of 500.
        /// </summary>
        private void OnNamingHelpButtonClicked(object sender, EventArgs e)
        {
            BalloonTip tip = new BalloonTip(this.radioGroupNaming, "Naming");
            tip.MaxWidth = 500;
            tip.Show(true);
        }

        /// <summary>
        /// Tests the server selected in the ESX grid rather than the one being edited. When no row
        /// is selected, a warning is shown and no test runs.
        /// </summary>
        private void OnTestServerClicked(object sender, EventArgs e)
        {
            ServerInfo currentSelected = serversListGridControl.GetSelectedServer();

            if (currentSelected == null)
            {
                InvMessageBox.ShowWarning(this, Translator.GetString("MW_SelectServerFromList"));
                return;
            }

            var testForm = new CheckConnectionForm();
            testForm.Initialize();
            testForm.Active = true;
            testForm.ServerInformation = currentSelected;
            testForm.ShowDialog(this);
        }

        /// <summary>
        /// This is the Xen variant of the connection test. XenSupport is set before the server is
        /// assigned and the dialog opens.
        /// </summary>
        private void OnTestXenServerClicked(object sender, EventArgs e)
        {
            ServerInfo currentSelected = serversListGridControlXen.GetSelectedServer();

            if (currentSelected == null)
            {
                InvMessageBox.ShowWarning(this, Translator.GetString("MW_SelectServerFromList"));
                return;
            }

            var testForm = new CheckConnectionForm();
            testForm.Initialize();
            
            testForm.XenSupport = true;
            testForm.Active = true;
            testForm.ServerInformation = currentSelected;
            testForm.ShowDialog(this);
        }

        /// <summary>
        /// Opens the profile editor (constructed with false) on a new TaskProfile. The dialog has
        /// no owner window. The profile is added only on OK, and the profile buttons are then
        /// enabled.
        /// </summary>
        private void OnAddTaskProfile(object sender, EventArgs e)
        {
            TaskProfilePropertiesForm taskProfileProperties = new TaskProfilePropertiesForm(false);
            taskProfileProperties.Initialize();
            taskProfileProperties.Active = this.Active;
            taskProfileProperties.SetData(new TaskProfile());
            if (taskProfileProperties.ShowDialog() == DialogResult.OK)
            {
                taskProfileListGridControl.AddTaskProfile(taskProfileProperties.GetData());
                SetTaskProfileButtonsEnabled(true);
            }
        }

        /// <summary>
        /// Opens the editor (constructed with true) on the selected profile and writes its data
        /// back only on OK. Nothing happens when no profile is selected.
        /// </summary>
        private void OnEditTaskProfile(object sender, EventArgs e)
        {
            TaskProfile selectedTaskProfile = taskProfileListGridControl.GetSelectedTaskProfile();
            if (selectedTaskProfile != null)
            {
                TaskProfilePropertiesForm taskProfileProperties = new TaskProfilePropertiesForm(true);
                taskProfileProperties.Initialize();
                taskProfileProperties.Active = this.Active;
                taskProfileProperties.SetData(selectedTaskProfile);
                if (taskProfileProperties.ShowDialog() == DialogResult.OK)
                    taskProfileListGridControl.EditSelectedTaskProfile(taskProfileProperties.GetData());
            }
        }

        /// <summary>
        /// When removal leaves the grid empty, the profile buttons are disabled.
        /// </summary>
        private void OnRemoveTaskProfile(object sender, EventArgs e)
        {
            taskProfileListGridControl.RemoveSelectedTaskProfile();
            if (taskProfileListGridControl.Rows.Count <= 0)
                SetTaskProfileButtonsEnabled(false);
        }

        /// <summary>
        /// Setting a profile as default passes false to SetDefaultTaskProfileButtonsEnabled and
        /// unsetting it passes true, matching what OnSelectTaskProfile chooses for a default or
        /// non-default row.
        /// </summary>
        private void OnSetDefaultTaskProfile(object sender, EventArgs e)
        {
            taskProfileListGridControl.SetDefaultSelectedTaskProfile();
            SetDefaultTaskProfileButtonsEnabled(false);
        }

        private void OnUnsetDefaultTaskProfile(object sender, EventArgs e)
        {
            taskProfileListGridControl.UnsetDefaultSelectedTaskProfile();
            SetDefaultTaskProfileButtonsEnabled(true);
        }

        private void OnSelectTaskProfile(object sender, EventArgs e)
        {
            if (taskProfileListGridControl.IsDefaultSelectedTaskProfile())
                SetDefaultTaskProfileButtonsEnabled(false);
            else
                SetDefaultTaskProfileButtonsEnabled(true);
        }

        /// <summary>
        /// Receives a profile name instead of event arguments and shows it in the default-profile
        /// box.
        /// </summary>
        private void OnSetTextBoxDefaultTaskProfile(string taskProfileName)
        {
            textBoxDefaultTaskProfileName.Text = taskProfileName;
        }

        /// <summary>
        /// Enables the start address and subject boxes to match the checkbox, then refreshes the
        /// intermediate-messages option through updateCheckSendIntermediateMessages.
        /// </summary>
        private void OnEmailEnableNotifyOnStartCheckedChanged(object sender, EventArgs e)
        {
            textEmailToSendOnStart.Enabled = checkEmailEnableNotifyOnStart.Checked;
            textEmailSubjForStart.Enabled = checkEmailEnableNotifyOnStart.Checked;
            updateCheckSendIntermediateMessages();
        }
    }
}
