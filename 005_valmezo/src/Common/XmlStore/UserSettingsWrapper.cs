/*
 * Copies the application's current user settings into plain fields of one object and back again.
 * InitializeFields reads every setting from UserSettings.Current and encrypts the SMTP username
 * and password with Rijndael under the static key. LoadFields writes the fields back: it decrypts
 * those two values and merges the list of systems to convert instead of replacing it. A wrapper is
 * therefore filled with InitializeFields first. LoadFields expects encrypted arrays that were
 * produced with the same key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Serialization;

namespace Dravelin.Valmezo.Client.Common.XmlStore
{
	public class UserSettingsWrapper
	{
		public bool ShowTips;
		public System.Collections.ArrayList InvisibleTips;

		public bool ShowBalloonTips;

		public bool AlwaysAskCredentials;
		public string DefaultUserProfile;

		/// <summary>
		/// Private like most fields below; in this class they are set only by InitializeFields and
		/// read only by LoadFields.
		/// </summary>
		private Point MainWindowLocation;
		private Size MainWindowSize;
		private FormWindowState MainWindowState;
		private int MainSplitter;
		private int NetworkBrowserSplitter;
		private int MigrationToolSplitter;
		private VmType DefaultVmType;
		private SetupFoldersList SetupFolders;

		//limiting maximum number of simultaneously running vmware setup tasks
		private bool LimitRunningTasks;
		/// <summary>
		/// Paired with LimitRunningTasks; the count is copied as-is with no range check in this
		/// class, so zero or negative values pass straight through to the settings.
		/// </summary>
		private int MaxRunningTasks;
		/// <summary>
		/// Same flag-and-count pairing as above, applied per server; also copied without
		/// validation.
		/// </summary>
		private bool LimitRunningTasksUsingSameServer;
		private int MaxRunningTasksUsingSameServer;

		private bool CreateEsxUser;

		/// <summary>
		/// Kept as a raw int and copied without validation in either direction.
		/// </summary>
		private int NamingConvention;

		/// <summary>
		/// LoadFields merges this list into the current one rather than replacing it.
		/// </summary>
		private List<InvComputer> SystemsToConvert;

		//email notification configuration
		private bool EmailEnableNotyfyOnStart;
		private bool EmailEnableNotyfyOnFinish;
		private bool EmailUseAdvancedReportFormat;
		private string EmailToSendOnStart;
		private string EmailToSendOnFinish;
		private string EmailSubjForStart;
		private string EmailSubjForFinish;
		private bool EmailAttachSuccededLogs;
		private bool EmailAttachFailedLogs;
		private string SmtpHost;
		/// <summary>
		/// A ushort, so the stored port is limited to 0 through 65535.
		/// </summary>
		private ushort SmtpPort;
		private string SmtpAddress;
		/// <summary>
		/// The plaintext credential fields are never assigned in this class; the credentials are
		/// kept only in the encrypted byte arrays below.
		/// </summary>
		[NonSerializable]
		private string SmtpUsername;
		[NonSerializable]
		private string SmtpPassword;
		/// <summary>
		/// Hold the UTF-16 bytes of the SMTP username and password after Rijndael.Encrypt with the
		/// static key.
		/// </summary>
		private byte[] EncryptedSmtpUsername;
		private byte[] EncryptedSmtpPassword;
		private int NotificationMethod;

		/// <summary>
		/// One fixed key shared by Encrypt in InitializeFields and Decrypt in LoadFields; both must
		/// use the same bytes, or stored credentials are decrypted under a different key.
		/// </summary>
		private static readonly byte[] password = System.Text.Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_");

		/// <summary>
		/// Pushes every field into UserSettings.Current, the reverse of InitializeFields. Each
		/// field maps to the property of the same name, except EmailUseAdvancedReportFormat, which
		/// maps to EmailUseAdvancedReportMessageFormat.
		/// </summary>
		public void LoadFields()
		{
			Dravelin.SharedCore.Application.UserSettings.Current.ShowTips = ShowTips;
			Dravelin.SharedCore.Application.UserSettings.Current.InvisibleTips = InvisibleTips;
			Dravelin.SharedCore.Application.UserSettings.Current.ShowBalloonTips = ShowBalloonTips;
			Dravelin.SharedCore.Application.UserSettings.Current.AlwaysAskCredentials = AlwaysAskCredentials;
			Dravelin.SharedCore.Application.UserSettings.Current.DefaultUserProfile = DefaultUserProfile;
			Dravelin.SharedCore.Application.UserSettings.Current.MainWindowLocation = MainWindowLocation;
			Dravelin.SharedCore.Application.UserSettings.Current.MainWindowSize = MainWindowSize;
			Dravelin.SharedCore.Application.UserSettings.Current.MainWindowState = MainWindowState;
			Dravelin.SharedCore.Application.UserSettings.Current.MainSplitter = MainSplitter;
			Dravelin.SharedCore.Application.UserSettings.Current.NetworkBrowserSplitter = NetworkBrowserSplitter;
			Dravelin.SharedCore.Application.UserSettings.Current.MigrationToolSplitter = MigrationToolSplitter;
			Dravelin.SharedCore.Application.UserSettings.Current.DefaultVmType = DefaultVmType;
			Dravelin.SharedCore.Application.UserSettings.Current.SetupFolders = SetupFolders;
			Dravelin.SharedCore.Application.UserSettings.Current.LimitRunningTasks = LimitRunningTasks;
			Dravelin.SharedCore.Application.UserSettings.Current.MaxRunningTasks = MaxRunningTasks;
			Dravelin.SharedCore.Application.UserSettings.Current.LimitRunningTasksUsingSameServer = LimitRunningTasksUsingSameServer;
			Dravelin.SharedCore.Application.UserSettings.Current.MaxRunningTasksUsingSameServer = MaxRunningTasksUsingSameServer;
			Dravelin.SharedCore.Application.UserSettings.Current.CreateEsxUser = CreateEsxUser;
			Dravelin.SharedCore.Application.UserSettings.Current.NamingConvention = NamingConvention;
			// Appends only the computers the current list does not already contain, as decided by
			// List.Contains and InvComputer's equality. For example, current [A, B] plus stored
			// [B, C] gives [A, B, C]. Existing entries are never removed.
			List<InvComputer> cln = Dravelin.SharedCore.Application.UserSettings.Current.SystemsToConvert;
			foreach(InvComputer computer in SystemsToConvert)
			{
				if (!cln.Contains(computer))
				{
					cln.Add(computer);
				}
			}
			// Assigns the list back to the property after the in-place additions.
			Dravelin.SharedCore.Application.UserSettings.Current.SystemsToConvert = cln;
			//email notyfication
			Dravelin.SharedCore.Application.UserSettings.Current.EmailEnableNotyfyOnStart = EmailEnableNotyfyOnStart;
			Dravelin.SharedCore.Application.UserSettings.Current.EmailEnableNotyfyOnFinish = EmailEnableNotyfyOnFinish;
			Dravelin.SharedCore.Application.UserSettings.Current.EmailToSendOnStart = EmailToSendOnStart;
			Dravelin.SharedCore.Application.UserSettings.Current.EmailToSendOnFinish =  EmailToSendOnFinish;
			Dravelin.SharedCore.Application.UserSettings.Current.EmailSubjForStart = EmailSubjForStart;
			Dravelin.SharedCore.Application.UserSettings.Current.EmailSubjForFinish = EmailSubjForFinish;
			Dravelin.SharedCore.Application.UserSettings.Current.EmailAttachSuccededLogs = EmailAttachSuccededLogs;
			Dravelin.SharedCore.Application.UserSettings.Current.EmailAttachFailedLogs = EmailAttachFailedLogs;
			Dravelin.SharedCore.Application.UserSettings.Current.EmailUseAdvancedReportMessageFormat = EmailUseAdvancedReportFormat;
			Dravelin.SharedCore.Application.UserSettings.Current.SmtpHost = SmtpHost;
			Dravelin.SharedCore.Application.UserSettings.Current.SmtpPort = SmtpPort;
			Dravelin.SharedCore.Application.UserSettings.Current.SmtpAddress = SmtpAddress;
			// Decrypts with the same key and decodes as UTF-16. A username that was null when
			// InitializeFields ran comes back as an empty string, not null.
			Dravelin.SharedCore.Application.UserSettings.Current.SmtpUsername = Encoding.Unicode.GetString(Rijndael.Decrypt(EncryptedSmtpUsername, password));
			Dravelin.SharedCore.Application.UserSettings.Current.SmtpPassword = Encoding.Unicode.GetString(Rijndael.Decrypt(EncryptedSmtpPassword, password));
			Dravelin.SharedCore.Application.UserSettings.Current.NotificationMethod = NotificationMethod;
		
		}

		/// <summary>
		/// Snapshots UserSettings.Current into the fields; run it before the wrapper is stored.
		/// </summary>
		public void InitializeFields()
		{
			this.ShowTips = Dravelin.SharedCore.Application.UserSettings.Current.ShowTips;
			this.InvisibleTips = Dravelin.SharedCore.Application.UserSettings.Current.InvisibleTips;
			this.ShowBalloonTips = Dravelin.SharedCore.Application.UserSettings.Current.ShowBalloonTips;
			this.AlwaysAskCredentials = Dravelin.SharedCore.Application.UserSettings.Current.AlwaysAskCredentials;
			this.DefaultUserProfile = Dravelin.SharedCore.Application.UserSettings.Current.DefaultUserProfile;
			this.MainWindowLocation = Dravelin.SharedCore.Application.UserSettings.Current.MainWindowLocation;
			this.MainWindowSize = Dravelin.SharedCore.Application.UserSettings.Current.MainWindowSize;
			this.MainWindowState = Dravelin.SharedCore.Application.UserSettings.Current.MainWindowState;
			this.MainSplitter = Dravelin.SharedCore.Application.UserSettings.Current.MainSplitter;
			this.NetworkBrowserSplitter = Dravelin.SharedCore.Application.UserSettings.Current.NetworkBrowserSplitter;
			this.MigrationToolSplitter = Dravelin.SharedCore.Application.UserSettings.Current.MigrationToolSplitter;
			this.DefaultVmType = Dravelin.SharedCore.Application.UserSettings.Current.DefaultVmType;
			this.SetupFolders = Dravelin.SharedCore.Application.UserSettings.Current.SetupFolders;
			this.LimitRunningTasks = Dravelin.SharedCore.Application.UserSettings.Current.LimitRunningTasks;
			this.MaxRunningTasks = Dravelin.SharedCore.Application.UserSettings.Current.MaxRunningTasks;
			this.LimitRunningTasksUsingSameServer = Dravelin.SharedCore.Application.UserSettings.Current.LimitRunningTasksUsingSameServer;
			this.MaxRunningTasksUsingSameServer = Dravelin.SharedCore.Application.UserSettings.Current.MaxRunningTasksUsingSameServer;
			this.CreateEsxUser = Dravelin.SharedCore.Application.UserSettings.Current.CreateEsxUser;
			this.NamingConvention = Dravelin.SharedCore.Application.UserSettings.Current.NamingConvention;
			// Stores the list reference returned by the setting; no new list is built here.
			this.SystemsToConvert = Dravelin.SharedCore.Application.UserSettings.Current.SystemsToConvert;

			//email notyfication
			this.EmailEnableNotyfyOnStart = Dravelin.SharedCore.Application.UserSettings.Current.EmailEnableNotyfyOnStart;
			this.EmailEnableNotyfyOnFinish = Dravelin.SharedCore.Application.UserSettings.Current.EmailEnableNotyfyOnFinish;
			this.EmailToSendOnStart = Dravelin.SharedCore.Application.UserSettings.Current.EmailToSendOnStart;
			this.EmailToSendOnFinish = Dravelin.SharedCore.Application.UserSettings.Current.EmailToSendOnFinish;
			this.EmailSubjForStart = Dravelin.SharedCore.Application.UserSettings.Current.EmailSubjForStart;
			this.EmailSubjForFinish = Dravelin.SharedCore.Application.UserSettings.Current.EmailSubjForFinish;
			this.EmailAttachSuccededLogs = Dravelin.SharedCore.Application.UserSettings.Current.EmailAttachSuccededLogs;
			this.EmailAttachFailedLogs = Dravelin.SharedCore.Application.UserSettings.Current.EmailAttachFailedLogs;
			this.EmailUseAdvancedReportFormat = Dravelin.SharedCore.Application.UserSettings.Current.EmailUseAdvancedReportMessageFormat;
			this.SmtpHost = Dravelin.SharedCore.Application.UserSettings.Current.SmtpHost;
			this.SmtpPort = Dravelin.SharedCore.Application.UserSettings.Current.SmtpPort;
			this.SmtpAddress = Dravelin.SharedCore.Application.UserSettings.Current.SmtpAddress;
			// A null username or password becomes an empty string before encoding, so Encrypt
			// always receives a byte array. Encoding.Unicode yields two bytes per character, so
			// "admin" becomes 10 bytes before encryption.
			this.EncryptedSmtpUsername = Rijndael.Encrypt(Encoding.Unicode.GetBytes(Dravelin.SharedCore.Application.UserSettings.Current.SmtpUsername??string.Empty), password);
			this.EncryptedSmtpPassword = Rijndael.Encrypt(Encoding.Unicode.GetBytes(Dravelin.SharedCore.Application.UserSettings.Current.SmtpPassword??string.Empty), password);
			this.NotificationMethod = Dravelin.SharedCore.Application.UserSettings.Current.NotificationMethod;
		
		}
		/// <summary>
		/// Leaves every field at its default; call InitializeFields to fill it.
		/// </summary>
		public UserSettingsWrapper()
		{
		}

	}
}
