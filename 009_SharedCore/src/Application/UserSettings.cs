#region File using section

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Serialization;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Net;
using SerializationException = System.Runtime.Serialization.SerializationException;
using System.Drawing;
#endregion

namespace Dravelin.SharedCore.Application
{
    /// <summary>
    /// Class for access to aplication user settings.
    /// This class realize pattern singleton
    /// </summary>
    public sealed class UserSettings : UserSettingsBase
    {
        #region Singleton implementation

        /// <summary>
        /// Reference to singleton instance.
        /// </summary>
        private static UserSettings current = null;

        /// <summary>
        /// Returns reference to singleton instance.
        /// The private constructor used to preven from instantining this class outside.
        /// </summary>
        /// <returns>Reference to singleton instance.</returns>
        public static UserSettings Current
        {
            // The first access creates the instance and loads the file. Later accesses return that
            // instance without reloading.
            get
            {
                if (current == null)
                {
                    current = new UserSettings();
                    // Load runs after construction, so the empty table is replaced by the file's
                    // contents when it can be read.
                    current.Load();
                }
                return current;
            }
        }
        private UserSettings()
        {
            // Starts empty, so every getter returns its default when no file exists or loading
            // fails.
            settings = new Hashtable();
        }
        #endregion Singleton implementation

        #region Serialization

        /// <summary>
        /// Synchronization object used for safe managing list of migration tasks from UserSettings file.
        /// </summary>
        private readonly object setupFoldersLock = new object();

        /// <summary>
        /// Synchronization object used for safe managing user configuration from UserSettings file.
        /// </summary>
        private readonly object userSettingsLock = new object();

        /// <summary>
        /// Folder used to save and load user data.
        /// </summary> 
        private static readonly string SettingsFolder = Path.Combine(InvApplication.LocalApplicationDataPath, "Settings");

        /// <summary>
        /// Combination of SettingsFolde and file name for user settings file.
        /// </summary>
        private static readonly string SettingsFile = Path.Combine(SettingsFolder, "userconfig.hmb");

        /// <summary>
        /// Loads user settings from UserSettings file.
        /// </summary>
        public void Load()
        {
            // Load and Save share this lock, so within this process the file is not read while it
            // is being written.
            lock (userSettingsLock)
            {
                // With no file, the current table is kept unchanged.
                if (File.Exists(SettingsFile))
                {
                    try
                    {
                        using (FileStream stream = File.OpenRead(SettingsFile))
                        {
                            BinaryFormatter formatter = new BinaryFormatter();
                            // The binder is set only when loading; Save serializes without one.
                            formatter.Binder = new ToSnowballDeserializationBinder();
                            // The whole table is replaced, not merged. Keys that exist only in
                            // memory are dropped.
                            settings = (Hashtable)formatter.Deserialize(stream);
                        }
                    }
                    catch (SerializationException e)
                    {
                        Log.Error(e);
                        // An unreadable file is deleted so the next start begins from defaults.
                        // The table in memory is left as it was.
                        File.Delete(SettingsFile);
                    }
                    catch (IOException e)
                    {
                        // On an I/O error the file is kept and the table in memory is untouched.
                        Log.Error(e);
                    }
                }
            }         
        }

        /// <summary>
        /// Saves user settings in UserSettings file.
        /// </summary>
        public void Save()
        {
            lock (userSettingsLock)
            {
                try
                {
                    // The folder must exist before the file can be opened. CreateDirectory also
                    // creates any missing parent folders.
                    if (!Directory.Exists(SettingsFolder))
                    {
                        Directory.CreateDirectory(SettingsFolder);
                    }

                    try
                    {
                        using (FileStream stream = File.OpenWrite(SettingsFile))
                        {
                            BinaryFormatter formatter = new BinaryFormatter();

                            // Only keys that differ from their defaults are in the table, because
                            // SetValue removes the others.
                            formatter.Serialize(stream, settings);
                        }
                    }
                    catch (SerializationException e)
                    {
                        Log.Error(e);
                        // Failure to serialize deletes the file, leaving no settings on disk until
                        // the next successful Save.
                        File.Delete(SettingsFile);
                    }
                }
                catch (IOException e)
                {
                    Log.Error(e);
                }
            }
        }

        #endregion Serialization

        #region Default settings specifying

        /// <summary>
        /// Returns setting with specified key from settings
        /// </summary>
        /// <param name="key">Key of setting</param>
        /// <returns>Setting with specified key</returns>
        private object GetValue(string key)
        {
            // The default is null, so a missing key and a key stored as null read the same.
            return GetValue(key, null);
        }

        /// <summary>
        /// Returns setting with specified key from settings.
        /// If setting with specified key not exists in settings returnes defaultValue.
        /// </summary>
        /// <param name="key">String key of setting</param>
        /// <param name="defaultValue">Value needs to return if setting with specified key not exists in settings</param>
        /// <returns>Setting of current user with specified key</returns>
        private object GetValue(string key, object defaultValue)
        {
            // A key stored with a null value returns null, not defaultValue.
            if (!settings.Contains(key))
                return defaultValue;
            else
                return settings[key];
        } 

        /// <summary>
        /// Allows to add or edit user setting with specified key
        /// </summary>
        /// <param name="key">Key of setting</param>
        /// <param name="value">New setting value</param>
        private void SetValue(string key, object value)
        {
            SetValue(key, value, null);
        }

        /// <summary>
        /// Allows to add setting with specified key in settings and setting new value.
        /// Also if specified value and default value are equal specifier removes key from settings.
        /// </summary>
        /// <param name="key">Key of setting</param>
        /// <param name="value">New setting value</param>
        /// <param name="defaultValue">Default setting value</param>
        private void SetValue(string key, object value, object defaultValue)
        {
            // The value is stored only when it differs from the default. Equality is tested from
            // both sides so a null on either side still counts. Example: SetValue("ProxyPort", 0,
            // 0) removes the key, while SetValue("ProxyPort", 8080, 0) stores 8080. With a null
            // default, any non-null value is stored and null removes the key.
            if (value != null && !value.Equals(defaultValue) ||
                defaultValue != null && !defaultValue.Equals(value))
            {
                // The indexer adds the key or replaces its existing value.
                settings[key] = value;
            }
            else
            {
                if (settings.Contains(key))
                {
                    settings.Remove(key);
                }
            }
        }
        #endregion Default settings specifying

        #region Specified user settings

        #region MainForm section

        /// <summary>
        /// Checks if MainWindow properties saved
        /// </summary>
        public bool MainWindowPropertiesSaved
        {
            get 
            { 
                // A window saved at exactly (0,0) reads as not saved, because Point.Empty is the
                // default and is never stored.
                return MainWindowLocation != Point.Empty; 
            }
        }
        /// <summary>
        /// Gets/sets MainWindow location
        /// </summary>
        public Point MainWindowLocation
        {
            // The stored object must be a boxed Point; a value of another type makes the cast
            // throw InvalidCastException.
            get { return (Point)GetValue("MainWindowLocation", Point.Empty); }
            set { SetValue("MainWindowLocation", value, Point.Empty); }
        }

        /// <summary>
        /// Gets/sets MainWindow size
        /// </summary>
        public Size MainWindowSize
        {
            get { return (Size)GetValue("MainWindowSize", Size.Empty); }
            set { SetValue("MainWindowSize", value, Size.Empty); }
        }

        /// <summary>
        /// Gets/sets MainWindow window state
        /// </summary>
        public FormWindowState MainWindowState
        {
            get { return (FormWindowState)GetValue("MainWindowState", FormWindowState.Normal); }
            set { SetValue("MainWindowState", value, FormWindowState.Normal); }
        }

        #endregion MainForm Section

        #region Splitters section

        /// <summary>
        /// Gets/sets VM List spliter location
        /// </summary>
        public int MainSplitter
        {
            // The key is spelled "MainSpliter". Changing it would lose values already saved under
            // that name.
            get { return (int) GetValue("MainSpliter", 0); }
            set { SetValue("MainSpliter", value, 0); }
        }

        /// <summary>
        /// Gets/sets NetworkBrowser list spliter location
        /// </summary>
        public int NetworkBrowserSplitter
        {
            get { return (int)GetValue("NetworkBrowserSplitter", 0); }
            set { SetValue("NetworkBrowserSplitter", value, 0); }
        }

        /// <summary>
        /// Gets/sets MigrationTool spliter location
        /// </summary>
        public int MigrationToolSplitter
        {
            get { return (int)GetValue("MigrationToolSplitter", 0); }
            set { SetValue("MigrationToolSplitter", value, 0); }
        }

        #endregion Splitter section

        #region Proxy section

        /// <summary>
        /// Gets/sets Type of machine which will be show on main window be default.
        /// </summary>
        public VmType DefaultVmType
        {
            get { return (VmType)GetValue("DefaultVmType", VmType.Vmware); }
            set { SetValue("DefaultVmType", value, VmType.Vmware); }
        }

        /// <summary>
        /// Gets/sets variable indicates if proxy using.
        /// </summary>
        public bool UseProxy
        {
            get { return (bool)GetValue("UseProxy", false); }
            set { SetValue("UseProxy", value, false); }
        }

        /// <summary>
        /// Gets/sets ip or host name of proxy server.
        /// </summary>
        public string ProxyAddress
        {
            // An empty string differs from the null default, so it is stored, while null removes
            // the key.
            get { return (string)GetValue("ProxyAddress", null); }
            set { SetValue("ProxyAddress", value, null); }
        }

        /// <summary>
        /// Gets/sets port which used to connect by proxy server.
        /// </summary>
        public int ProxyPort
        {
            get { return (int)GetValue("ProxyPort", 0); }
            set { SetValue("ProxyPort", value, 0); }
        }

        /// <summary>
        /// Gets/sets user name that used to connect(if needs) to proxy server.
        /// </summary>
        public string ProxyUser
        {
            get { return (string)GetValue("ProxyUser", null); }
            set { SetValue("ProxyUser", value, null); }
        }

        /// <summary>
        /// Gets/sets password that used to connect(if needs) to proxy server.
        /// </summary>
        public string ProxyPassword
        {
            get { return (string)GetValue("ProxyPassword", null); }
            set { SetValue("ProxyPassword", value, null); }
        }

        #endregion Proxy section

        #region Tips section

        /// <summary>
        /// Gets/sets list with names of Tips, that would not be show(if user checked this variant).
        /// If there is no user specified keys, this method return null value.
        /// </summary>
        public ArrayList InvisibleTips
        {
            // Stored under "DontShowTips". Returns null, not an empty list, when nothing was
            // saved.
            get { return (ArrayList)GetValue("DontShowTips"); }
            set { SetValue("DontShowTips", value); }
        }

        /// <summary>
        /// Gets/sets variable indicates if application should show tips of day on start.
        /// </summary>
        public bool ShowTips
        {
            get { return (bool)GetValue("ShowTips", true); }
            set { SetValue("ShowTips", value, true); }
        }

        #endregion Tips section

        #region Credentials section

        /// <summary>
        /// Gets/sets whether the user is always asked for credentials, rather than the default user profile being used.
        /// </summary>
        public bool AlwaysAskCredentials
        {
            // The default is true, so asking for credentials is on until the user turns it off.
            get { return (bool)GetValue("AlwaysAskCredentials", true); }
            set { SetValue("AlwaysAskCredentials", value, true); }
        }

        /// <summary>
        /// Gets/sets the name of the default user profile.
        /// </summary>
        public string DefaultUserProfile
        {
            get { return (string)GetValue("DefaultUserProfile", null); }
            set { SetValue("DefaultUserProfile", value, null); }
        }

        #endregion Credentials section

        #region Balloon tips section

        /// <summary>
        /// Gets/sets variable indicates if application should show baloon tips.
        /// </summary>
        public bool ShowBalloonTips
        {
            get { return (bool)GetValue("ShowBalloonTips", true); }
            set { SetValue("ShowBalloonTips", value, true); }
        }

        #endregion Balloon tips section

        #region Migration tasks

        /// <summary>
        /// Gets synchronization object used for safe managing list of migration tasks from UserSettings file.
        /// </summary>
        public object SetupFoldersLock
        {
            // Callers lock on this object around SetupFolders. Load and Save use a different lock.
            get { return setupFoldersLock; }
        }

        /// <summary>
        /// Gets/sets list of migration tasks that was created by user in current aplication session.
        /// </summary>
        public SetupFoldersList SetupFolders
        {
            // Null when no list has been saved.
            get { return (SetupFoldersList)GetValue("SetupFolders"); }
            set { SetValue("SetupFolders", value); }
        }

        #endregion Migration Tasks

        #region Tasks settings

        /// <summary>
        /// Gets/sets flag that show was file executed first time or not.
        /// </summary>
        public bool IsFirstRun
        {
            // Defaults to true, so the key exists only after the property has been set to false.
            get { return (bool) GetValue("IsFirstRun", true); }
            set { SetValue("IsFirstRun", value, true); }
        }

        /// <summary>
        /// Gets/sets value of serial number which user entered, if entered.
        /// </summary>
        public string SerialNumber
        {
            get { return (string)GetValue("SerialNumber", null); }
            set { SetValue("SerialNumber", value, null); }
        }

        /// <summary>
        /// Gets/sets value of registered to text which user entered, if entered.
        /// </summary>
        public string RegisteredTo
        {
            get { return (string)GetValue("RegisteredTo", null); }
            set { SetValue("RegisteredTo", value, null); }
        }

        /// <summary>
        /// Gets/sets value which indicates if all tasks must be executed in the same time or in queue.
        /// </summary>
        public bool LimitRunningTasks
        {
            get { return (bool)GetValue("LimitRunningTasks", true); }
            set { SetValue("LimitRunningTasks", value, true); }
        }

        /// <summary>
        /// Gets/sets value of maximum count of tasks that may be run in the same time.
        /// </summary>
        public int MaxRunningTasks
        {
            get { return (int)GetValue("MaxRunningTasks", 2); }
            set { SetValue("MaxRunningTasks", value, 2); }
        }

        /// <summary>
        /// Gets/sets value indicats if tasks must be run in queue if more tasks than allowable defined by user tasks that uses the same esx server.
        /// </summary>
        public bool LimitRunningTasksUsingSameServer
        {
            get { return (bool)GetValue("LimitRunningTasksUsingSameServer", true); }
            set { SetValue("LimitRunningTasksUsingSameServer", value, true); }
        }

        /// <summary>
        /// Gets/sets value of maximum tasks that may be run in the same time if tasks converts VMach that run on the same esx server.
        /// </summary>
        public int MaxRunningTasksUsingSameServer
        {
            get { return (int)GetValue("MaxRunningTasksUsingSameServer", 1); }
            set { SetValue("MaxRunningTasksUsingSameServer", value, 1); }
        }

        /// <summary>
        /// Gets/sets the list of machines that must be converted, when user runs the Convert Local Virtual Machines task.
        /// </summary>
        public List<InvComputer> SystemsToConvert
        {
            // A fresh list is returned each time the key is missing. Items added to that list are
            // not kept unless it is assigned back through the setter.
            get { return (List<InvComputer>)GetValue("SystemsToConvert", new List<InvComputer>()); }
            // List equality is by reference, so the new default list never equals the value. Any
            // non-null list is stored, even an empty one, and only null removes the key.
            set { SetValue("SystemsToConvert", value, new List<InvComputer>()); }
        }

        /// <summary>
        /// Determines whether ESX user must be created while installing ESX Server Core Package.
        /// </summary>
        public bool CreateEsxUser
        {
            get { return (bool)GetValue("CreateEsxUser", true); }
            set { SetValue("CreateEsxUser", value, true); }
        }

        /// <summary>
        /// Returns the value of Naming Convention type from setup wizard, if entered
        /// </summary>
        public int NamingConvention
        {
            get { return (int)GetValue("NamingConvention", 0); }
            set { SetValue("NamingConvention", value, 0); }
        }

        #endregion Tasks settings

        #region Emails Notification Settings section

        /// <summary>
        /// Gets/Sets EmailEnableNotyfyOnStart.
        /// Indicates whether mail notification for migration task should be enabled in Setup Wizard on application start.
        /// </summary>
        public bool EmailEnableNotyfyOnStart
        {
            get { return (bool)GetValue("EmailEnableNotyfyOnStart", false); }
            set { SetValue("EmailEnableNotyfyOnStart", value, false); }
        }

        /// <summary>
        /// Gets/Sets EmailEnableNotyfyOnFinish.
        /// Indicates whether mail notification for migration task should be enabled in Setup Wizard on application finish.
        /// </summary>
        public bool EmailEnableNotyfyOnFinish
        {
            get { return (bool)GetValue("EmailEnableNotyfyOnFinish", false); }
            set { SetValue("EmailEnableNotyfyOnFinish", value, false); }
        }

        /// <summary>
        /// Gets/Sets EmailToSendOnStart.
        /// Defines a recipients of email message about migration task start.
        /// </summary>
        public string EmailToSendOnStart
        {
            get { return (string)GetValue("EmailToSendOnStart", null); }
            set { SetValue("EmailToSendOnStart", value, null); }
        }

        /// <summary>
        /// Gets/Sets EmailToSendOnFinish.
        /// Defines a recipients of email message about migration task finishing.
        /// </summary>
        public string EmailToSendOnFinish
        {
            get { return (string)GetValue("EmailToSendOnFinish", null); }
            set { SetValue("EmailToSendOnFinish", value, null); }
        }

        /// <summary>
        /// Gets/Sets EmailSubjForStart.
        /// Defines a subject of email message about migration task starting.
        /// </summary>
        public string EmailSubjForStart
        {
            get { return (string)GetValue("EmailSubjForStart", null); }
            set { SetValue("EmailSubjForStart", value, null); }
        }

        /// <summary>
        /// Gets/Sets EmailSubjForFinish.
        /// Defines a subject of email message about migration task finishing.
        /// </summary>
        public string EmailSubjForFinish
        {
            get { return (string)GetValue("EmailSubjForFinish", null); }
            set { SetValue("EmailSubjForFinish", value, null); }
        }

        /// <summary>
        /// Gets/Sets value, indicates whether need to attach succeded logs to email report.
        /// </summary>
        public bool EmailAttachSuccededLogs
        {
            get { return (bool)GetValue("EmailAttachSuccededLogs", false); }
            set { SetValue("EmailAttachSuccededLogs", value, false); }
        }


        /// <summary>
        /// Gets/Sets EmailUseAdvancedReportMessageFormat.
        /// Indicates whether to use additional information for email report.
        /// </summary>
        public bool EmailUseAdvancedReportMessageFormat
        {
            get { return (bool)GetValue("EmailUseAdvancedReportMessageFormat", true); }
            set { SetValue("EmailUseAdvancedReportMessageFormat", value, true); }

        }

        /// <summary>
        /// Gets/Sets value, indicates wether need to attach failed logs to email report.
        /// </summary>
        public bool EmailAttachFailedLogs
        {
            get { return (bool)GetValue("EmailAttachFailedLogs", true); }
            set { SetValue("EmailAttachFailedLogs", value, true); }
        }

        /// <summary>
        /// Gets/Sets SmtpHost.
        /// The smtp-host that is used to transfer email messages.
        /// </summary>
        public string SmtpHost
        {
            get { return (string)GetValue("SmtpHost", null); }
            set { SetValue("SmtpHost", value, null); }
        }

        /// <summary>
        /// Gets/Sets SmtpPort.
        /// The port number of the smtp-host that is used to transfer email messages. 
        /// </summary>
        public ushort SmtpPort
        {
            // The default is 25. The stored value must be a boxed ushort, or the cast fails.
            get { return (ushort)GetValue("SmtpPort", UInt16.Parse("25")); }
            set { SetValue("SmtpPort", value, UInt16.Parse("25")); }
        }

        /// <summary>
        /// Gets/Sets SmtpAddress.
        /// An email address that will be set in 'from' field of email message.
        /// </summary>
        public string SmtpAddress
        {
            get { return (string)GetValue("SmtpAddress", null); }
            set { SetValue("SmtpAddress", value, null); }
        }
        /// <summary>
        /// Gets/Sets SmtpUsername.
        /// Username to be used for authentication when sending email message.
        /// </summary>
        public string SmtpUsername
        {
            get { return (string)GetValue("SmtpUsername", null); }
            set { SetValue("SmtpUsername", value, null); }
        }
        /// <summary>
        /// Gets/Sets SmtpPassword.
        /// Password to be used for authentication when sending email message.
        /// </summary>
        public string SmtpPassword
        {
            get { return (string)GetValue("SmtpPassword", null); }
            set { SetValue("SmtpPassword", value, null); }
        }

        #endregion Email Notification Settings section

        /// <summary>
        /// Gets/sets notification method using for migration tasks.
        /// </summary>
        public int NotificationMethod
        {
            get { return (int)GetValue("NotificationMethod", 0); }
            set { SetValue("NotificationMethod", value, 0); }
        }

        #region Delta options

        /// <summary>
        /// Gets/sets block size which will be used in delta-copy.
        /// </summary>
        public int DeltaBlockSize
        {
            // The default is 1, and setting 1 removes the key.
            get { return (int)GetValue("DeltaBlockSize", 1); }
            set { SetValue("DeltaBlockSize", value, 1); }
        }

        /// <summary>
        /// Gets/sets minimum file size to delta-copy.
        /// </summary>
        public int DeltaMinFileSize
        {
            get { return (int)GetValue("DeltaMinFileSize", 10); }
            set { SetValue("DeltaMinFileSize", value, 10); }
        }

        /// <summary>
        /// Gets/Sets DeltaEnable.
        /// </summary>
        public bool DeltaEnable
        {
            get { return (bool)GetValue("DeltaEnable", false); }
            set { SetValue("DeltaEnable", value, false); }
        }

        #endregion Delta options

        #region RCC Migration options

        /// <summary>
        /// Gets/sets RCCTimeoutValue.
        /// </summary>
        public int RCCTimeoutValue
        {
            // The default is 15, and setting 15 removes the key.
            get { return (int)GetValue("RCCTimeoutValue", 15); }
            set { SetValue("RCCTimeoutValue", value, 15); }
        }

        /// <summary>
        /// Gets/sets RCCWaitInfinite.
        /// </summary>
        public bool RCCWaitInfinite
        {
            get { return (bool)GetValue("RCCWaitInfinite", false); }
            set { SetValue("RCCWaitInfinite", value, false); }
        }

        /// <summary>
        /// Gets/Sets SendIntermediateMessages.
        /// </summary>
        public bool SendIntermediateMessages
        {
            get { return (bool)GetValue("SendIntermediateMessages", false); }
            set { SetValue("SendIntermediateMessages", value, false); }
        }

        #endregion RCC Migration options

        #endregion Specified user setting       

        #region [Deprecated]
        /// <summary>
        /// Gets/sets the stored activation service type.
        /// </summary>
        public int ActivationServiceTypeDeprecated
        {
            // The key has no "Deprecated" suffix, so values already saved under
            // "ActivationServiceType" are still read.
            get { return (int)GetValue("ActivationServiceType", 0); }
            set { SetValue("ActivationServiceType", value, 0); }
        }
        /// <summary>
        /// Gets/sets the stored activation service location.
        /// </summary>
        public string ActivationServiceLocationDeprecated
        {
            // Reads the key "ActivationServiceLocation", as stored in existing settings files.
            get { return (string)GetValue("ActivationServiceLocation", null); }
            set { SetValue("ActivationServiceLocation", value, null); }
        }
        #endregion
    }
}
