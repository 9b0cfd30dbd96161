/*
 * Fills the preferences form's captions from the translator and, when the form loads, copies the
 * current user settings into its controls. Translate looks up most texts by key under the form's
 * type and takes shared button captions from GuiCommonStrings. OnLoad runs the base load first and
 * then fills the setup folder, server, Xen server and task profile grids. It then sets each
 * control from UserSettings.Current and calls the change handlers directly, so that dependent
 * controls match the loaded values.
 */
using System;
using Infragistics.Win.UltraWinTabControl;
using Dravelin.SharedGui.Forms;
using Infragistics.Win.UltraWinEditors;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Utils;
using Dravelin.SharedCore.Application;
using Dravelin.Valmezo.Client.Gui.Utils;

namespace Dravelin.Valmezo.Client.Gui.Main.Preferences
{
	internal partial class PreferencesForm : InvForm
	{
		/// <summary>
		/// Each control's text is assigned outright. The radio editors, however, get their items
		/// through Items.Add, and OnLoad later selects those items by index.
		/// </summary>
		public override void Translate()
		{
			// The key "Title" under the form's type gives the window caption.
			Text = Translator.GetString(GetType(), "Title");

			tabPageMigrationOptions.Tab.Text = Translator.GetString(GetType(), "tabPageMigrationOptions");
			tabPageSetupFolders.Tab.Text = Translator.GetString(GetType(), "tabPageSetupFolders");
			tabPageNotifications.Tab.Text = Translator.GetString(GetType(), "tabPageNotifications");
			tabPageServers.Tab.Text = Translator.GetString(GetType(), "tabPageServers");
			tabPageXenServers.Tab.Text = Translator.GetString(GetType(), "tabPageXenServers");
			tabUserProfile.Tab.Text = Translator.GetString(GetType(), "tabUserProfile");

			groupBatchMode.Text = Translator.GetString(GetType(), "groupBatchMode");
			labelLimitRunningTasks.Text = Translator.GetString(GetType(), "labelLimitRunningTasks");
			checkLimitTasks.Text = Translator.GetString(GetType(), "checkLimitTasks");
			checkLimitTasksUsingSameServer.Text = Translator.GetString(GetType(), "checkLimitTasksUsingSameServer");

			groupSetupFolders.Text = Translator.GetString(GetType(), "groupSetupFolders");

			buttonAddFolder.Text = Translator.GetString(GetType(), "buttonAddFolder");
			buttonRemoveFolder.Text = Translator.GetString(GetType(), "buttonRemoveFolder");

			groupDeltaCapture.Text = Translator.GetString(GetType(), "groupDeltaCapture");
			labelBlockSize.Text = Translator.GetString(GetType(), "labelBlockSize");
			labelMinFileSize.Text = Translator.GetString(GetType(), "labelMinFileSize");
			checkEnableDelta.Text = Translator.GetString(GetType(), "checkEnableDelta");

			// GetType() returns the runtime type, so these three lookups use the same type as the
			// others only while the form is not a subclass.
			groupRCCTimeoutCountdown.Text = Translator.GetString(typeof(PreferencesForm), "groupRCCTimeoutCountdown");
			checkWaitInfinite.Text = Translator.GetString(typeof(PreferencesForm), "checkWaitInfinite");
			labelTimeoutValue.Text = Translator.GetString(typeof(PreferencesForm), "labelTimeoutValue");

			//tips and balloon tips
			groupTips.Text = Translator.GetString(GetType(), "groupTips");
			checkShowTips.Text = Translator.GetString(GetType(), "checkShowTips");
			checkShowBalloonTips.Text = Translator.GetString(GetType(), "checkShowBalloonTips");

			//notifications section
			groupEmailNotifyOnConversionStarted.Text = Translator.GetString(GetType(), "groupEmailNotifyOnConversionStarted");
			groupEmailNotifyOnConversionFinished.Text = Translator.GetString(GetType(), "groupEmailNotifyOnConversionFinished");

			// The start and finish groups share their keys, so each pair of controls gets the same
			// caption.
			checkEmailEnableNotifyOnStart.Text = Translator.GetString(GetType(), "checkEmailEnableNotify");
			checkEmailEnableNotifyOnFinish.Text = Translator.GetString(GetType(), "checkEmailEnableNotify");

			labelEmailToSendOnStart.Text = Translator.GetString(GetType(), "labelEmailToSend");
			labelEmailToSendOnFinish.Text = Translator.GetString(GetType(),"labelEmailToSend");

			// These translated texts act as defaults, because OnLoad overwrites the address and
			// subject boxes only when the stored setting is not null.
			textEmailToSendOnStart.Text = Translator.GetString(GetType(), "textEmailToSend");
			textEmailToSendOnFinish.Text = Translator.GetString(GetType(), "textEmailToSend");

			labelEmailSubjForStart.Text = Translator.GetString(GetType(), "labelEmailSubj");
            labelEmailSubjForFinish.Text = Translator.GetString(GetType(),"labelEmailSubj");

			textEmailSubjForStart.Text = Translator.GetString(GetType(), "textEmailSubj");
			textEmailSubjForFinish.Text = Translator.GetString(GetType(), "textEmailSubj");

			checkEmailAttachSuccededLogs.Text = Translator.GetString(GetType(), "checkEmailAttachSuccededLogs");
			checkEmailAttachFailedLogs.Text = Translator.GetString(GetType(), "checkEmailAttachFailedLogs");

			checkSendMessagesOnIntermediateSynchronizations.Text = Translator.GetString(GetType(), "checkSendMessagesOnIntermediateSynchronizations");
            this.checkUseAdvancedReportFormat.Text = Translator.GetString(this.GetType(), "checkUseAdvancedReportFormat");

			groupNotificationMethod.Text = Translator.GetString(GetType(), "groupNotificationMethod");

			// MAPI and SMTP are separate editors with one item each, so index 0 is the only item
			// in either. OnLoad picks the method by setting CheckedIndex 0 on one of them.
			radioNotificationMethodMapi.Items.Add(Translator.GetString(GetType(), "radioItemMapi"));
			radioNotificationMethodSmtp.Items.Add(Translator.GetString(GetType(), "radioItemSmtp"));			

			buttonSmtpPreferences.Text = Translator.GetString(GetType(), "buttonSmtpPreferences");

			//servers tab
			groupServers.Text = Translator.GetString(GetType(), "groupServers");
			// Generic button captions come from GuiCommonStrings rather than from keys under this
			// form.
			buttonAddServer.Text = GuiCommonStrings.GetButtonName("Add");
			buttonEditServer.Text = GuiCommonStrings.GetButtonName("Edit");
            buttonDeleteServer.Text = GuiCommonStrings.GetButtonName("Delete");
			buttonInstallServer.Text = GuiCommonStrings.GetButtonName("Install");
            buttonAdvOptions.Text = GuiCommonStrings.GetButtonName("Advanced");
			// The Xen and ESX "UseVA" buttons share one caption.
			buttonUseXenVa.Text = GuiCommonStrings.GetButtonName("UseVA");
			buttonUseEsxVa.Text = GuiCommonStrings.GetButtonName("UseVA");
            buttonUninstallServer.Text = GuiCommonStrings.GetButtonName("Uninstall");
            buttonInstallingCancel.Text = GuiCommonStrings.GetButtonName("Cancel");
            buttonTest.Text = GuiCommonStrings.GetButtonName("TestConnection");

			//server info
			groupServerInfo.Text = Translator.GetString(GetType(), "groupServerInfo");

			//PXE Service
			groupPXEService.Text = Translator.GetString(GetType(), "groupPXEService");
			labelPXEServiceNotInstalled.Text = Translator.GetString(GetType(), "labelPXEServiceNotInstalled");

			// Bottom buttons
			buttonOK.Text = GuiCommonStrings.GetButtonName("OK");
            buttonCancel.Text = GuiCommonStrings.GetButtonName("Cancel");

			// "labelName" serves the server name label here, while the Xen name label below has
			// its own key.
			labelServerName.Text = Translator.GetString(GetType(), "labelName");
			labelLogin.Text = Translator.GetString(GetType(), "labelLogin");
			labelNonRootPass.Text = Translator.GetString(GetType(), "labelNonRootPass");
			labelNonRootPassRep.Text = Translator.GetString(GetType(), "labelNonRootPassRep");
			labelRootPass.Text = Translator.GetString(GetType(), "labelRootPass");
			labelRootPassRep.Text = Translator.GetString(GetType(), "labelRootPassRep");
			checkBoxEnableVZBoost.Text = Translator.GetString(GetType(), "checkBoxEnableVZBoost");

#region Xen

			//servers tab

			groupXenServers.Text = Translator.GetString(GetType(), "groupXenServers");

			buttonEditXenServer.Text = GuiCommonStrings.GetButtonName("Edit");
			buttonInstallingXenCancel.Text = GuiCommonStrings.GetButtonName("Cancel");
            buttonAddXenServer.Text = GuiCommonStrings.GetButtonName("Add");
            buttonDeleteXenServer.Text = GuiCommonStrings.GetButtonName("Delete");
			buttonInstallXenServer.Text = GuiCommonStrings.GetButtonName("Install");
			buttonXenAdvOptions.Text = GuiCommonStrings.GetButtonName("Advanced");
            buttonXenTestConnection.Text = GuiCommonStrings.GetButtonName("TestConnection");
			buttonUninstallXenServer.Text = GuiCommonStrings.GetButtonName("Uninstall");

			//server info
			groupXenServerInfo.Text = Translator.GetString(GetType(), "groupServerInfo");

			labelXenServerName.Text = Translator.GetString(GetType(), "XenlabelName");
			labelXenLogin.Text = Translator.GetString(GetType(), "labelLogin");
			labelXenNonRootPass.Text = Translator.GetString(GetType(), "labelNonRootPass");
			labelXenNonRootPassRep.Text = Translator.GetString(GetType(), "labelNonRootPassRep");
			labelXenRootPass.Text = Translator.GetString(GetType(), "labelRootPass");
			labelXenRootPassRep.Text = Translator.GetString(GetType(), "labelRootPassRep");
			checkBoxUseXenVa.Text = Translator.GetString(GetType(), "checkBoxUseVa");

			//esx
			checkBoxUseEsxVa.Text = Translator.GetString(GetType(), "checkBoxUseVa");
			checkCreateUser.Text = Translator.GetString(GetType(), "checkCreateUser");

#endregion

            groupNaming.Text = Translator.GetString(GetType(), "groupNaming");
            // The order of these Add calls fixes the indexes: 0 is the Vmware item and 1 the
            // Vconverter item. OnLoad sets CheckedIndex straight from NamingConvention, so a
            // stored 1 selects the second item.
            radioGroupNaming.Items.Add(Translator.GetString(GetType(), "radioGroupNamingVmware"));
            radioGroupNaming.Items.Add(Translator.GetString(GetType(), "radioGroupNamingVconverter"));

			//task profile tab
			tabPageTaskProfiles.Tab.Text = Translator.GetString(GetType(), "tabPageTaskProfiles");

			groupBoxTaskProfiles.Text = Translator.GetString(GetType(), "groupBoxTaskProfiles");
			buttonAddTaskProfile.Text = Translator.GetString(GetType(), "buttonAddTaskProfile");
			buttonEditTaskProfile.Text = Translator.GetString(GetType(), "buttonEditTaskProfile");
            // Delete takes the common caption, while the other task profile buttons use keys under
            // this form.
            buttonDeleteTaskProfile.Text = GuiCommonStrings.GetButtonName("Delete");
			buttonSetDefaultTaskProfile.Text = Translator.GetString(GetType(), "buttonSetDefaultTaskProfile");
			buttonUnsetDefaultTaskProfile.Text = Translator.GetString(GetType(), "buttonUnsetDefaultTaskProfile");
			labelDefaultTaskProfileName.Text = Translator.GetString(GetType(), "labelDefaultTaskProfileName");
		}

		protected override void OnLoad(EventArgs e)
		{
			// The base load runs before any setting is copied into the controls.
			base.OnLoad(e);
			checkLimitTasks.Checked = UserSettings.Current.LimitRunningTasks;
			numericMaxTasks.Value = UserSettings.Current.MaxRunningTasks;
			// Setting Checked to its current value may raise no change event, so the handler is
			// called directly. This makes the controls that depend on the check box reflect the
			// loaded value.
			OnLimitTasksCheckedChanged(this, EventArgs.Empty);

			checkLimitTasksUsingSameServer.Checked = UserSettings.Current.LimitRunningTasksUsingSameServer;
			numericMaxTasksUsingSameServer.Value = UserSettings.Current.MaxRunningTasksUsingSameServer;
			// The per-server limit follows the same pattern: set the check box and numeric value,
			// then run its handler.
			OnLimitTasksUsingSameServerCheckedChanged(this, EventArgs.Empty);

			// Each grid loads its own data. The task profile grid must be loaded before its row
			// count is read below.
			setupFoldersGridControl.LoadSetupFolders();

			serversListGridControl.LoadServersList();

			serversListGridControlXen.LoadServersList();

			//taskProfiles
			taskProfileListGridControl.LoadTaskProfileList();

			// The task profile buttons are enabled only when the list has at least one row. An
			// empty list disables them.
			SetTaskProfileButtonsEnabled(taskProfileListGridControl.Rows.Count > 0);

            radioGroupNaming.CheckedIndex = UserSettings.Current.NamingConvention;
			checkCreateUser.Checked = UserSettings.Current.CreateEsxUser;

			// The PXE group's state is decided by CheckPXEState after the server grids are loaded.
			CheckPXEState();

			// Tips map onto three states. ShowTips false gives Unchecked. ShowTips true with a
			// null or empty InvisibleTips gives Checked. ShowTips true with any hidden tips, for
			// example two entries, gives Indeterminate.
			if (UserSettings.Current.ShowTips)
			{
				if (UserSettings.Current.InvisibleTips == null || UserSettings.Current.InvisibleTips.Count == 0)
				{
					checkShowTips.CheckState = System.Windows.Forms.CheckState.Checked;
				}
				else
				{
					// ThreeState is switched on only in this branch, because Indeterminate is the
					// only state that needs it. The other branches leave the box as the designer
					// set it.
					checkShowTips.ThreeState = true;
					checkShowTips.CheckState = System.Windows.Forms.CheckState.Indeterminate;
				}
			}
			else
			{
				checkShowTips.CheckState = System.Windows.Forms.CheckState.Unchecked;
			}

			checkShowBalloonTips.Checked = UserSettings.Current.ShowBalloonTips;

			//notifications page
			radioNotificationMethodMapi.CheckedIndex = UserSettings.Current.NotificationMethod;

			// When MAPI is not accessible, its editor is disabled and SMTP is selected whatever
			// NotificationMethod holds. Otherwise a NotificationMethod of 0 selects MAPI and any
			// other value selects SMTP.
			if (!MapiHelper.Instance().IsMapiAccessble())
			{
				radioNotificationMethodMapi.Enabled = false;
				radioNotificationMethodSmtp.CheckedIndex = 0;
			}
			else
			{
				if (UserSettings.Current.NotificationMethod == 0)
					radioNotificationMethodMapi.CheckedIndex = 0;
				else
					radioNotificationMethodSmtp.CheckedIndex = 0;
			}

			// The notify check boxes are copied unconditionally. The text boxes below are only
			// overwritten when a value is stored.
			checkEmailEnableNotifyOnStart.Checked = UserSettings.Current.EmailEnableNotyfyOnStart;
			checkEmailEnableNotifyOnFinish.Checked = UserSettings.Current.EmailEnableNotyfyOnFinish;
			// A null setting leaves the translated default text from Translate in place.
			if (UserSettings.Current.EmailToSendOnStart != null)
				textEmailToSendOnStart.Text = UserSettings.Current.EmailToSendOnStart;

			if (UserSettings.Current.EmailToSendOnFinish != null)
				textEmailToSendOnFinish.Text = UserSettings.Current.EmailToSendOnFinish;

			if (UserSettings.Current.EmailSubjForStart != null)
				textEmailSubjForStart.Text = UserSettings.Current.EmailSubjForStart;

			if (UserSettings.Current.EmailSubjForFinish != null)
				textEmailSubjForFinish.Text = UserSettings.Current.EmailSubjForFinish;

			// Log attachment and report format flags are copied as they are.
			checkEmailAttachSuccededLogs.Checked = UserSettings.Current.EmailAttachSuccededLogs;
			checkEmailAttachFailedLogs.Checked = UserSettings.Current.EmailAttachFailedLogs;
            this.checkUseAdvancedReportFormat.Checked = UserSettings.Current.EmailUseAdvancedReportMessageFormat;

			//delta capture
			numericBlockSize.Value = UserSettings.Current.DeltaBlockSize;
			numericMinFileSize.Value = UserSettings.Current.DeltaMinFileSize;
			checkEnableDelta.Checked = UserSettings.Current.DeltaEnable;

			// The RCC wait flag and timeout are loaded together. Which of them takes effect is
			// left to the controls' handlers.
			checkWaitInfinite.Checked = UserSettings.Current.RCCWaitInfinite;
			numericTimeoutValue.Value = UserSettings.Current.RCCTimeoutValue;

			checkSendMessagesOnIntermediateSynchronizations.Checked = UserSettings.Current.SendIntermediateMessages;

			// These two updates run last, after every value they could read has been loaded. The
			// delta handler is called with null arguments rather than EventArgs.Empty.
			OnCheckEnableDeltaChanged(this, null);
			updateCheckSendIntermediateMessages();
		}
	}
}
