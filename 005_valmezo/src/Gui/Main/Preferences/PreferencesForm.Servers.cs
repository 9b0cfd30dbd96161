/*
 * Drives the server, notification and PXE parts of the preferences form: event handlers switch
 * related controls on and off, and helper methods move data between the ESX and Xen edit fields
 * and their server records. For each server type, Update…ServerInfo loads a record into the
 * fields, Get…ServerInfo checks the fields and builds an edited copy, and Apply…ServerInformation
 * adds or replaces that copy in the grid and returns to browse mode. The esxEditMode and
 * xenEditMode flags tell the apply step whether to add or replace, and they are cleared once used.
 * CheckPXEState and the PXE button read a local Windows service and start or stop it, and
 * VerifyFilledData checks the notification addresses and setup folders.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Dravelin.Valmezo.Client.Tools.Implements;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Forms.Specialized;
using Dravelin.SharedGui.Forms.Specialized.Tips;
using Dravelin.SharedCore.Xen;
using Dravelin.Valmezo.Client.Gui.Common;


using Dravelin.SharedCore.Services;
using Dravelin.SharedGui.Common.Background.Tasks;


namespace Dravelin.Valmezo.Client.Gui.Main.Preferences
{
	internal partial class PreferencesForm : InvForm
	{
        #region events

		/// <summary>
		/// Turns the recipient, subject, log attachment and report format controls on or off with
		/// the finish checkbox. It then refreshes the intermediate-messages option, which depends
		/// on both this checkbox and the start checkbox.
		/// </summary>
		private void OnEmailEnableNotifyOnFinishCheckedChanged(object sender, EventArgs e)
		{
			textEmailToSendOnFinish.Enabled = checkEmailEnableNotifyOnFinish.Checked;
            textEmailSubjForFinish.Enabled = checkEmailEnableNotifyOnFinish.Checked;
			checkEmailAttachSuccededLogs.Enabled = checkEmailEnableNotifyOnFinish.Checked;
			checkEmailAttachFailedLogs.Enabled = checkEmailEnableNotifyOnFinish.Checked;
			checkUseAdvancedReportFormat.Enabled = checkEmailEnableNotifyOnFinish.Checked;
			this.updateCheckSendIntermediateMessages();
		}

        /// <summary>
        /// The MAPI and SMTP choices are two separate radio controls used as one group. Picking
        /// index 0 here sets the other to -1 (nothing chosen) and turns off the SMTP settings
        /// button, since MAPI has no SMTP settings.
        /// </summary>
        void OnRadioNotificationMethodMapiValueChanged(object sender, EventArgs e)
        {
            if (radioNotificationMethodMapi.CheckedIndex == 0)
            {
                radioNotificationMethodSmtp.CheckedIndex = -1;
                buttonSmtpPreferences.Enabled = false;
            }
        }

        /// <summary>
        /// Mirrors the MAPI handler: choosing SMTP clears the MAPI choice and turns on the SMTP
        /// settings button.
        /// </summary>
        void OnRadioNotificationMethodSmtpValueChanged(object sender, EventArgs e)
        {
            if (radioNotificationMethodSmtp.CheckedIndex == 0)
            {
                radioNotificationMethodMapi.CheckedIndex = -1;
                buttonSmtpPreferences.Enabled = true;
            }
        }


        /// <summary>
        /// Reads the service's current status first. "Stopped" leads to a START request, and any
        /// other status leads to STOP. The button is disabled while the request runs so it can't be
        /// clicked again.
        /// </summary>
        private void OnButtonPXEServiceClicked(object sender, EventArgs e)
        {
            ServicesInfoList serviceManager = new ServicesInfoList(null);
            string serviceStatus = serviceManager.GetServiceCurrentStatus("Zalvitec PXE Service");
            buttonPXEService.Enabled = false;
            ServiceInfo serviceInfo = new ServiceInfo("Zalvitec PXE Service", "Zalvitec PXE Service");
            if (serviceStatus == "Stopped")
            {
                serviceInfo.ServiceState = SERVICE_STATE.START;
            }
            else
            {
                serviceInfo.ServiceState = SERVICE_STATE.STOP;
            }

            // The license check runs after the status query and before any change, so without cold
            // migration nothing is started or stopped.
            if (!((ValmezoActivator)Dravelin.SharedCore.Application.InvApplication.ProductActivator).ColdMigrationEnabled)
            {
                InvMessageBox.ShowWarning(this, Translator.GetString("ColdMigrationLicenseError"));
                return;
            }

            // Execute returns false on failure. In that case an error is shown and the labels keep
            // their old text.
            ChangeServiceControlStateTask task = new ChangeServiceControlStateTask(serviceManager, serviceInfo);
            if (!task.Execute())
            {
                InvMessageBox.ShowError(this, Translator.GetString("ME_PXEFailed"));
            }
            else
            {
                // validate operation immediatelly (without waiting)
                if (serviceStatus == "Stopped")
                {
                    // The labels are flipped from the status read before the change rather than
                    // queried again. For example, "Stopped" before a successful start gives the
                    // Stop caption and the running label.
                    buttonPXEService.Text = Translator.GetString(GetType(), "buttonPXEServiceStop");
                    labelPXESevice.Text = Translator.GetString(GetType(), "labelPXEServiceRunning");
                }
                else
                {
                    buttonPXEService.Text = Translator.GetString(GetType(), "buttonPXEServiceStart");
                    labelPXESevice.Text = Translator.GetString(GetType(), "labelPXEServiceStopped");
                }
            }
            buttonPXEService.Enabled = true;
        }

        /// <summary>
        /// Shows help text keyed "XenVA" in a balloon anchored to the Xen checkbox. The width is
        /// capped at 400 so long text wraps.
        /// </summary>
        void OnBaloonUseXenVaClicked(object sender, EventArgs e)
        {
            BalloonTip tip = new BalloonTip(checkBoxUseXenVa, "XenVA");
            tip.MaxWidth = 400;
            tip.Show(true);
        }

		/// <summary>
		/// Same as the Xen balloon, with the "EsxVA" text anchored to the ESX checkbox.
		/// </summary>
		void OnBaloonUseEsxVaClicked(object sender, EventArgs e)
		{
            BalloonTip tip = new BalloonTip(checkBoxUseEsxVa, "EsxVA");
			tip.MaxWidth = 400;
			tip.Show(true);
		}
        
		
		/// <summary>
		/// Both deploy balloons show the same "VaDeploy" text. Only the anchoring install button
		/// differs.
		/// </summary>
		void OnBaloonEsxVaDeployClicked(object sender, EventArgs e)
		{
            BalloonTip tip = new BalloonTip(buttonInstallServer, "VaDeploy");
			tip.MaxWidth = 400;
			tip.Show(true);
		}
		
		void OnBaloonXenVaDeployClicked(object sender, EventArgs e)
		{
            BalloonTip tip = new BalloonTip(buttonInstallXenServer, "VaDeploy");
			tip.MaxWidth = 400;
			tip.Show(true);
		}

        /// <summary>
        /// Opens the SMTP settings as a modal dialog with no owner. Initialize must run before
        /// ShowDialog, and the dialog result is not used here.
        /// </summary>
        static void OnButtonSmtpPreferencesClick(object sender, EventArgs e)
        {
            SmtpPreferencesForm form = new SmtpPreferencesForm();
            form.Initialize();
            form.ShowDialog();
        }

        #endregion

		/// <summary>
		/// Empties the ESX fields and the VA checkbox. With fullClear false, the login is preset to
		/// a fixed default name instead of left blank.
		/// </summary>
		private void ClearCurrent(bool fullClear)
		{
			textBoxServerName.Text = "";
			textBoxLogin.Text = fullClear ? "" : "vConverter";
			textBoxRootPass.Text = "";
			textBoxRootPassRep.Text = "";
			textBoxNonRootPass.Text = "";
			textBoxNonRootPassRep.Text = "";
			checkBoxUseEsxVa.Checked = false;
		}
         
		/// <summary>
		/// The intermediate-messages option is offered only while start or finish notification is
		/// on. When both are off it is also unchecked, so a hidden choice is not saved.
		/// </summary>
		private void updateCheckSendIntermediateMessages()
		{
			if (checkEmailEnableNotifyOnStart.Checked | checkEmailEnableNotifyOnFinish.Checked)
			{
				checkSendMessagesOnIntermediateSynchronizations.Enabled = true;
			}
			else
			{
				checkSendMessagesOnIntermediateSynchronizations.Checked = false;
				checkSendMessagesOnIntermediateSynchronizations.Enabled = false;
			}
		}


        #region ESX

		/// <summary>
		/// Shows the Name, or the Address when Name is empty. This matches GetServerInfo, which
		/// clears Name when an IP is typed. Assumes ServerInformation and its string fields are not
		/// null.
		/// </summary>
		public void UpdateFields()
		{
			if (ServerInformation.Name.Length == 0)
			{
				textBoxServerName.Text = ServerInformation.Address;
			}
			else
			{
				textBoxServerName.Text = ServerInformation.Name;
			}

			textBoxLogin.Text = ServerInformation.EsxLogin;
			textBoxRootPass.Text = ServerInformation.EsxRootPassword;
			textBoxRootPassRep.Text = ServerInformation.EsxRootPassword;
			// GetServerInfo stores the root password as EsxPassword when the non-root fields are
			// disabled. So a root login (case-insensitive) whose two passwords match is shown with
			// empty non-root fields instead of a copy of the root password.
			if (ServerInformation.EsxLogin.Equals("root", StringComparison.CurrentCultureIgnoreCase) && ServerInformation.EsxRootPassword.Equals(ServerInformation.EsxPassword))
			{
				textBoxNonRootPass.Text = "";
				textBoxNonRootPassRep.Text = "";
			}
			else
			{
				textBoxNonRootPass.Text = ServerInformation.EsxPassword;
				textBoxNonRootPassRep.Text = ServerInformation.EsxPassword;
			}
			checkBoxEnableVZBoost.Checked = ServerInformation.EnableVZBoost;
			
			checkBoxUseEsxVa.Checked = ServerInformation.UseVa;
		}

		/// <summary>
		/// Stores the record that later edits are based on and refreshes the fields from it.
		/// </summary>
		public void UpdateServerInfo(ServerInfo serverInfo)
		{
			ServerInformation = serverInfo;
			UpdateFields();
		}

		/// <summary>
		/// Builds an edited clone and leaves ServerInformation untouched. It returns null with no
		/// record loaded, or after warning about a mismatched password repeat. Callers must treat
		/// null as "stay in edit mode".
		/// </summary>
		private ServerInfo GetServerInfo()
		{
			if (ServerInformation == null)
			{
				return null;
			}
			
			ServerInfo newServerInfo = (ServerInfo)ServerInformation.Clone();
			if (textBoxRootPass.Text.CompareTo(textBoxRootPassRep.Text) != 0)
			{
				InvMessageBox.ShowWarning(this, Translator.GetString("MW_RootEsxPassword"));
				return null;
			}
			if (textBoxNonRootPass.Text.CompareTo(textBoxNonRootPassRep.Text) != 0)
			{
				InvMessageBox.ShowWarning(this, Translator.GetString("MW_NonRootEsxPassword"));
				return null;
			}
			if (CheckForIp(textBoxServerName.Text))
			{
				newServerInfo.Address = textBoxServerName.Text;
				newServerInfo.Name = "";
			}
			else
			{
				newServerInfo.Name = textBoxServerName.Text;
			}
			newServerInfo.EsxLogin = textBoxLogin.Text;
			newServerInfo.EsxRootPassword = textBoxRootPass.Text;
			// Whether the non-root field counts depends on its enabled state, set by
			// SetServerInfoEnabled from the login at that time. A disabled field means the root
			// password is stored for both.
			if (textBoxNonRootPass.Enabled)
			{
				newServerInfo.EsxPassword = textBoxNonRootPass.Text;
			}
			else
			{
				newServerInfo.EsxPassword = textBoxRootPass.Text;
			}
			newServerInfo.EnableVZBoost = checkBoxEnableVZBoost.Checked;
			newServerInfo.UseVa = checkBoxUseEsxVa.Checked;
			return newServerInfo;
		}

        /// <summary>
        /// Adds the record in add mode, or replaces the loaded one in edit mode and ends edit mode.
        /// The form then selects the server and goes back to browse mode with the server operations
        /// enabled.
        /// </summary>
        private void ApplyServerInformation(ServerInfo actualServerInfo)
        {
            if (!esxEditMode)
            {
                serversListGridControl.AddServer(actualServerInfo);
            }
            else
            {
                serversListGridControl.EditServer(ServerInformation, actualServerInfo);
                esxEditMode = false;
            }

            serversListGridControl.SelectServer(ServerInformation);

            SetCurrentEnabledEsx(true, false);
        }


		/// <summary>
		/// The two flags are separate: the first drives the edit, delete, test and uninstall
		/// buttons, and the second switches between editing the fields and browsing the list.
		/// </summary>
		public void SetCurrentEnabledEsx(bool operationEnabled, bool addModeEnabled)
		{
			SetOperationWithServerEnabled(operationEnabled);
			SetServerInfoEnabled(addModeEnabled);
		}

		private void SetOperationWithServerEnabled(bool enabled)
		{
			buttonEditServer.Enabled = enabled;
			buttonDeleteServer.Enabled = enabled;
			buttonTest.Enabled = enabled;
			buttonUninstallServer.Enabled = enabled;
		}

		/// <summary>
		/// The grid and Add button are always the opposite of the edit fields, so the selection
		/// can't change while a server is being edited.
		/// </summary>
		private void SetServerInfoEnabled(bool enabled)
		{
			serversListGridControl.Enabled = !enabled;
			buttonAddServer.Enabled = !enabled;
			
			textBoxLogin.Enabled = enabled;
			textBoxRootPass.Enabled = enabled;
			textBoxRootPassRep.Enabled = enabled;
			textBoxServerName.Enabled = enabled;
			
			buttonInstallServer.Enabled = enabled;
			buttonInstallingCancel.Enabled = enabled;
			buttonAdvOptions.Enabled = enabled;
			buttonUseEsxVa.Enabled = enabled;
			checkBoxUseEsxVa.Enabled = enabled;
			
			// The non-root password fields are offered only while editing with a login that is not
			// exactly "root". This is a case-sensitive comparison, and they are off whenever
			// editing ends.
			if (enabled && textBoxLogin.Text.CompareTo("root") != 0)
			{
				textBoxNonRootPass.Enabled = enabled;
				textBoxNonRootPassRep.Enabled = enabled;
			}
			else
			{
				textBoxNonRootPass.Enabled = false;
				textBoxNonRootPassRep.Enabled = false;
			}
			
			checkCreateUser.Enabled = enabled;
			checkBoxEnableVZBoost.Enabled = enabled;
		}
        #endregion

        #region Xen 

        /// <summary>
        /// Xen version of ClearCurrent. Here the partial clear presets the login to "root".
        /// </summary>
        private void ClearCurrentXen(bool fullClear)
        {
            textboxXenServerName.Text = "";
            textBoxXenLogin.Text = fullClear ? "" : "root";
            textBoxRootXenPass.Text = "";
            textBoxRootXenPassRep.Text = "";
            textBoxNonRootXenPass.Text = "";
            textBoxNonRootXenPassRep.Text = "";
            checkBoxUseXenVa.Checked = false;
        }

        /// <summary>
        /// Loads the Xen record with the same Name/Address fallback and root-password rule as
        /// UpdateFields, but has no VZBoost checkbox to fill.
        /// </summary>
        public void UpdateXenFields()
        {
            if (XenServerInformation.Name.Length == 0)
            {
                textboxXenServerName.Text = XenServerInformation.Address;
            }
            else
            {
                textboxXenServerName.Text = XenServerInformation.Name;
            }

            textBoxXenLogin.Text = XenServerInformation.EsxLogin;
            textBoxRootXenPass.Text = XenServerInformation.EsxRootPassword;
            textBoxRootXenPassRep.Text = XenServerInformation.EsxRootPassword;
            if (XenServerInformation.EsxLogin.Equals("root", StringComparison.CurrentCultureIgnoreCase) && XenServerInformation.EsxRootPassword.Equals(XenServerInformation.EsxPassword))
            {
                textBoxNonRootXenPass.Text = "";
                textBoxNonRootXenPassRep.Text = "";
            }
            else
            {
                textBoxNonRootXenPass.Text = XenServerInformation.EsxPassword;
                textBoxNonRootXenPassRep.Text = XenServerInformation.EsxPassword;
            }

            checkBoxUseXenVa.Checked = XenServerInformation.UseVa;
        }

        public void UpdateXenServerInfo(XenServerInfo xenServerInfo)
        {
            XenServerInformation = xenServerInfo;
            UpdateXenFields();
        }

        /// <summary>
        /// Same checks and result as GetServerInfo, including the warning texts. The Xen record
        /// never enables VZBoost, so it is forced to false.
        /// </summary>
        private XenServerInfo GetXenServerInfo()
        {
            if (XenServerInformation == null)
            {
                return null;
            }

            XenServerInfo newServerInfo = (XenServerInfo)XenServerInformation.Clone();
            if (textBoxRootXenPass.Text.CompareTo(textBoxRootXenPassRep.Text) != 0)
            {
                InvMessageBox.ShowWarning(this, Translator.GetString("MW_RootEsxPassword"));
                return null;
            }
            if (textBoxNonRootXenPass.Text.CompareTo(textBoxNonRootXenPassRep.Text) != 0)
            {
                InvMessageBox.ShowWarning(this, Translator.GetString("MW_NonRootEsxPassword"));
                return null;
            }
            if (CheckForIp(textboxXenServerName.Text))
            {
                newServerInfo.Address = textboxXenServerName.Text;
                newServerInfo.Name = "";
            }
            else
            {
                newServerInfo.Name = textboxXenServerName.Text;
            }
            newServerInfo.EsxLogin = textBoxXenLogin.Text;
            newServerInfo.EsxRootPassword = textBoxRootXenPass.Text;
            if (textBoxNonRootXenPass.Enabled)
            {
                newServerInfo.EsxPassword = textBoxNonRootXenPass.Text;
            }
            else
            {
                newServerInfo.EsxPassword = textBoxRootXenPass.Text;
            }

            newServerInfo.EnableVZBoost = false;

            newServerInfo.UseVa = checkBoxUseXenVa.Checked;
            return newServerInfo;
        }

        /// <summary>
        /// Xen version of ApplyServerInformation, driven by xenEditMode and the Xen grid.
        /// </summary>
        private void ApplyXenServerInformation(XenServerInfo actualServerInfo)
        {
            if (!xenEditMode)
            {
                serversListGridControlXen.AddServer(actualServerInfo);
            }
            else
            {
                serversListGridControlXen.EditServer(XenServerInformation, actualServerInfo);
                xenEditMode = false;
            }

            serversListGridControlXen.SelectServer(XenServerInformation);

            SetCurrentEnabledXen(true, false);
        }


        /// <summary>
        /// SetOperationWithXenServerEnabled runs first, so SetXenServerInfoEnabled can still turn
        /// uninstall back off afterwards.
        /// </summary>
        public void SetCurrentEnabledXen(bool operationEnabled, bool addModeEnabled)
        {
            SetOperationWithXenServerEnabled(operationEnabled);
            SetXenServerInfoEnabled(addModeEnabled);
        }

        private void SetOperationWithXenServerEnabled(bool enabled)
        {
            buttonEditXenServer.Enabled = enabled;
            buttonDeleteXenServer.Enabled = enabled;
            buttonXenTestConnection.Enabled = enabled;
            buttonUninstallXenServer.Enabled = enabled;
        }

        private void SetXenServerInfoEnabled(bool enabled)
        {
            serversListGridControlXen.Enabled = !enabled;
            buttonAddXenServer.Enabled = !enabled;

            textBoxXenLogin.Enabled = enabled;
            textBoxRootXenPass.Enabled = enabled;
            textBoxRootXenPassRep.Enabled = enabled;
            textboxXenServerName.Enabled = enabled;

            buttonInstallXenServer.Enabled = enabled;
            buttonInstallingXenCancel.Enabled = enabled;

            buttonXenAdvOptions.Enabled = enabled;

            // When leaving edit mode with an empty server name, uninstall is turned off even if
            // the operations were just enabled.
            if (!enabled && textboxXenServerName.Text.Length == 0)
            {
                buttonUninstallXenServer.Enabled = enabled;
            }

            buttonUseXenVa.Enabled = enabled;
            checkBoxUseXenVa.Enabled = enabled;

            if (enabled && textBoxXenLogin.Text.CompareTo("root") != 0)
            {
                textBoxNonRootXenPass.Enabled = enabled;
                textBoxNonRootXenPassRep.Enabled = enabled;
            }
            else
            {
                textBoxNonRootXenPass.Enabled = false;
                textBoxNonRootXenPassRep.Enabled = false;
            }
        }
        #endregion


		/// <summary>
		/// Set-default and unset-default are always opposites: a default profile can only be unset,
		/// and others can only be set.
		/// </summary>
		private void SetDefaultTaskProfileButtonsEnabled(bool isDefault)
		{
			buttonSetDefaultTaskProfile.Enabled = isDefault;
			buttonUnsetDefaultTaskProfile.Enabled = !isDefault;
		}

        /// <summary>
        /// Before querying the service, checks that the install path is in the registry and that a
        /// PXE boot file exists under it. A missing path or file throws on purpose, so it goes to
        /// the same "unavailable" state as any failure of the service query.
        /// </summary>
        private void CheckPXEState()
        {
            try
            {
                const string PXE_CHECK_FILE = @"Bin\ISO\PXE\boot\x86\pxeboot.com";

                string installPath = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Zalvitec\vConverter\Setup", "InstallPath", string.Empty);
                if (string.IsNullOrEmpty(installPath) || !File.Exists(Path.Combine(installPath, PXE_CHECK_FILE)))
                    throw new Exception();

                labelPXEServiceNotInstalled.Visible = pictureWarningPXE.Visible = false;

                ServicesInfoList serviceManager = new ServicesInfoList(null);
                string serviceStatus = serviceManager.GetServiceCurrentStatus("Zalvitec PXE Service");
                buttonPXEService.Enabled = true;
                // Only "Stopped" offers Start. Every other status string offers Stop, matching the
                // choice made in the click handler.
                if (serviceStatus == "Stopped")
                {
                    buttonPXEService.Text = Translator.GetString(GetType(), "buttonPXEServiceStart");
                    labelPXESevice.Text = Translator.GetString(GetType(), "labelPXEServiceStopped");
                }
                else
                {
                    buttonPXEService.Text = Translator.GetString(GetType(), "buttonPXEServiceStop");
                    labelPXESevice.Text = Translator.GetString(GetType(), "labelPXEServiceRunning");
                }
            }
            catch (Exception)
            {
                buttonPXEService.Enabled = false;
                buttonPXEService.Text = Translator.GetString(GetType(), "buttonPXEServiceUnavailable");
                labelPXESevice.Text = Translator.GetString(GetType(), "labelPXEServiceUnavailable");
                labelPXEServiceNotInstalled.Visible = pictureWarningPXE.Visible = true;
            }
        }

        static bool CheckForIp(string checkString)
		{
			Regex regexObj = new Regex(@"([0-9]+\.){3}[0-9]+");
			return regexObj.Match(checkString).Success;
		}
       
		/// <summary>
		/// Disabling turns off all four buttons. Enabling brings back edit and delete but leaves
		/// set/unset default as they were, so SetDefaultTaskProfileButtonsEnabled must set them
		/// again.
		/// </summary>
		private void SetTaskProfileButtonsEnabled(bool enabled)
		{
			buttonEditTaskProfile.Enabled = enabled;
			buttonDeleteTaskProfile.Enabled = enabled;
			buttonSetDefaultTaskProfile.Enabled = (enabled && buttonSetDefaultTaskProfile.Enabled);
			buttonUnsetDefaultTaskProfile.Enabled = (enabled && buttonUnsetDefaultTaskProfile.Enabled);
		}

        
		/// <summary>
		/// Trims both addresses and writes them back into the text boxes, so the saved values have
		/// no edge spaces.
		/// </summary>
		private bool VerifyFilledData()
		{
			textEmailToSendOnStart.Text = textEmailToSendOnStart.Text.Trim();
			textEmailToSendOnFinish.Text = textEmailToSendOnFinish.Text.Trim();

			if (
				(checkEmailEnableNotifyOnStart.Checked && (textEmailToSendOnStart.Text.IndexOf('@') < 1 || textEmailToSendOnStart.Text.LastIndexOf('.') < 3)) ||
				(checkEmailEnableNotifyOnFinish.Checked && (textEmailToSendOnFinish.Text.IndexOf('@') < 1 || textEmailToSendOnFinish.Text.LastIndexOf('.') < 3))
				)
			{
				// Switches to the tab with the problem before the warning so the user sees the
				// field to fix.
				tabControl.SelectedTab = tabPageNotifications.Tab;
				InvMessageBox.ShowWarning(this, Translator.GetString(GetType(), "messageEnterEmailAddress"));
				return false;
			}
			
			if (!setupFoldersGridControl.VerifyData())
			{
				tabControl.SelectedTab = tabPageSetupFolders.Tab;
                InvMessageBox.ShowWarning(this, Translator.GetString(GetType(), "MessageCorrectSetupFolders"));
				return false;
			}

			return true;
		}
        
		/// <summary>
		/// Remove is offered only while a folder row is active.
		/// </summary>
		private void UpdateSetupFoldersUI()
		{
            buttonRemoveFolder.Enabled = (setupFoldersGridControl.ActiveRow != null);
        }


		/// <summary>
		/// Standard form cleanup: managed components are released only when called from Dispose,
		/// not from a finalizer, and the base class is always called.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}
	}
}
