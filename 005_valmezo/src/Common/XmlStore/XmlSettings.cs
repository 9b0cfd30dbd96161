/*
 * Exports and imports the application's settings as one XML file. Save gathers user settings, user
 * profiles, servers, cached logins and task profiles into an XmlSettingsContainer, encrypts the
 * portable data of each list and serializes it. Load deserializes the file, decrypts each section
 * and merges it into the live stores, adding only entries whose key is not already there: profile
 * name, server address, task profile name or login name. Each store is saved as soon as its
 * section is merged. With per-socket licensing, an imported server is added only after a trial
 * socket checkout succeeds, and every checkout is undone in a finally block. Skipped duplicates
 * set one flag that produces a logged warning, and any failure shows a warning box and makes the
 * method return false.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Dravelin.Valmezo.Client.Common;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Serialization;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.License;
using Dravelin.SharedCore.Utils;
using Dravelin.SharedCore.License.Enums;

namespace Dravelin.Valmezo.Client.Common.XmlStore {
    class XmlSettings {
        /// <summary>
        /// Built once in the static constructor, and the same instance is handed to every
        /// serializer that Save and Load create.
        /// </summary>
        static readonly SettingsObjectsFactory objectsFactory = null;

        static XmlSettings() {
            objectsFactory = new SettingsObjectsFactory();
        }

        /// <summary>
        /// Returns true on success. Any exception is shown in a warning box with its message,
        /// logged, and turned into a false result.
        /// </summary>
        public static bool Save(string settingsFile, InvUserProfileStorage userProfiles, ServerStorage serverStorage) {
            bool bRes = true;

            try {
                XmlSettingsContainer container = new XmlSettingsContainer();
                //Utilities Settings
                container.userSettings = new UserSettingsWrapper();
                // Load later calls LoadFields on the deserialized wrapper, so these two calls form
                // a pair.
                container.userSettings.InitializeFields();
                //Profile Settings
                container.Profiles = userProfiles.Profiles;
                InvUserProfileStorage.EncryptPortableProfileData(container.Profiles);
                //Server Settings
                container.Servers = serverStorage.Servers;
                ServerStorage.EncryptPortableServerData(container.Servers);
                // Logins Cache
                container.LoginsCache = LoadLoginsCache();
                // TaskProfiles
                container.TaskProfiles = TaskProfilesStorageManager.TaskProfilesStorage.TaskProfiles;
                MigrationTask.EncryptPortableProfilesData(container.TaskProfiles);
                
                // FileMode.Create truncates an existing file before the serializer writes to it.
                using (FileStream fs = new FileStream(settingsFile, FileMode.Create)) {
                    Dravelin.SharedCore.Serialization.XmlSerializer serializer = new Dravelin.SharedCore.Serialization.XmlSerializer(fs, objectsFactory);
                    serializer.Serialize(container);
                }
            }
            catch (Exception ex) {
                InvMessageBox.ShowWarning(Program.mainForm, Translator.GetString("MW_SettingsFileSaveFailed") + " " + ex.Message);
                Log.Error(ex);
                bRes = false;
            }

            return bRes;
        }

        /// <summary>
        /// Merges the file into the current stores rather than replacing them. It returns false if
        /// the file cannot be read or any section fails, but sections saved before the failure stay
        /// saved.
        /// </summary>
        public static bool Load(string settingsFile, InvUserProfileStorage userProfiles, ServerStorage serverStorage) {
            bool bRes = true;

            try {
                XmlSettingsContainer container;

                // A missing file throws here and reaches the outer catch, so the user gets a
                // warning and the method returns false.
                using (FileStream fs = new FileStream(settingsFile, FileMode.Open)) {
                    Dravelin.SharedCore.Serialization.XmlSerializer serializer = new Dravelin.SharedCore.Serialization.XmlSerializer(fs, objectsFactory);
                    container = (XmlSettingsContainer)serializer.Deserialize();
                }

                if (container != null) {
                    //Utilities settings Load
                    container.userSettings.LoadFields();
                    // User settings are persisted before any other section is processed, so a
                    // later failure does not undo them.
                    UserSettings.Current.Save();
                    // Starts the duplicate flag from the logins: true if any imported login name
                    // was already cached.
                    bool bIssuesFileName = SaveLoginsCache(container.LoginsCache);
                    //UserProfiles settings Load
                    InvUserProfileStorage.DecryptPortableProfileData(container.Profiles);
                    // Profiles are matched by Name with case-sensitive Equals. For example,
                    // existing {A} and imported {A, B} adds B with IsDefault cleared and sets the
                    // flag because of A.
                    foreach (InvUserProfile srcProfile in container.Profiles) {
                        bool bContains = false;
                        foreach (InvUserProfile dstProfile in userProfiles.Profiles) {
                            if (dstProfile.Name.Equals(srcProfile.Name)) {
                                bContains = true;
                                break;
                            }
                        }

                        if (!bContains) {
                            srcProfile.IsDefault = false;
                            userProfiles.Profiles.Add(srcProfile);
                        }
                        else
                            bIssuesFileName = true;
                    }
                    userProfiles.Save(true);
                    //Server settings Load
                    ServerStorage.DecryptPortableServerData(container.Servers);
                    // Holds the checkouts taken for servers already in storage. The finally block
                    // below undoes each one.
                    List<LicenseManager> actSrvPerSocketList = new List<LicenseManager>();
                    try {
                        ValmezoActivator activator = (ValmezoActivator)InvApplication.ProductActivator;
                        activator.GetLicenseInfo();
                        // Activate Per Socket
                        if (activator.PerSocketEnabled) {
                            foreach (ServerInfo serverInfo in serverStorage.Servers) {
                                // Each manager is added to the list before DoCheckOut, so a
                                // checkout that throws is still undone in the finally block. The
                                // exception leaves the loop and goes to the catch below.
                                LicenseManager manager = new LicenseManager("", serverInfo.UniqueId, LicenseEnums.LicenseOperation.CheckSocket);
                                manager.CpuCount = (byte)serverInfo.CpuCount;
                                actSrvPerSocketList.Add(manager);
                                manager.DoCheckOut();
                            }
                        }

                        // Imported servers are matched against existing ones by Address. A match
                        // sets the duplicate flag instead of adding the server.
                        foreach (ServerInfo serverInfo in container.Servers) {
                            // Check same Host info
                            bool bFound = false;
                            foreach (ServerInfo existingServer in serverStorage.Servers) {
                                if (existingServer.Address.Equals(serverInfo.Address)) {
                                    bFound = true;
                                    break;
                                }
                            }
                            if (bFound == false) {
                                // Check Per Socket ActivationCode
                                if (activator.PerSocketEnabled) {
                                    // find it in the active list
                                    bool bActivated = false;
                                    EsxApi esxApi = new EsxApi();
                                    // Both updates must return true. Otherwise the server is
                                    // neither added nor flagged as a duplicate.
                                    if (esxApi.UpdateEsxUuid(serverInfo) && esxApi.UpdateEsxSockets(serverInfo)) {
                                        // A UniqueId equal to one already checked out for an
                                        // existing server counts as a duplicate activation.
                                        foreach (LicenseManager manager in actSrvPerSocketList) {
                                            if (serverInfo.UniqueId.Equals(manager.ServerUniqueId)) {
                                                bActivated = true;
                                                break;
                                            }
                                        }
                                        if (bActivated == false) {
                                            LicenseManager manager = new LicenseManager("", serverInfo.UniqueId, LicenseEnums.LicenseOperation.CheckSocket);
                                            manager.CpuCount = (byte)serverInfo.CpuCount;
                                            // The trial checkout decides whether the server is
                                            // added. ServerNotFoundException is rethrown as
                                            // OverSockets and ends the whole server import, while
                                            // other activation errors skip only this server.
                                            try {
                                                manager.DoCheckOut();
                                                // this is activated serverInfo
                                                serverStorage.Servers.Add(serverInfo);
                                            }
                                            catch (ProductActivationException activationEx) {
                                                if (activationEx.ErrorCode == LicenseServerResponseCode.ServerNotFoundException) {
                                                    LicenseServerResponseCode errorCode = LicenseServerResponseCode.OverSockets;
                                                    // The key is built from the enum's type name and
                                                    // value, for example
                                                    // "LicenseServerResponseCode_OverSockets".
                                                    throw new ProductActivationException(Translator.GetString(errorCode.GetType().Name + "_" + errorCode), errorCode);
                                                }
                                                // fail to activate
                                                // do not add
                                            }
                                            finally {
                                                try {
                                                    // Undone whether or not the checkout succeeded, so
                                                    // no trial checkout stays held. An undo error is
                                                    // only logged.
                                                    manager.DoUndoCheckOut();
                                                }
                                                catch (Exception undoEx) {
                                                    Log.Error(undoEx);
                                                }
                                            }
                                        }
                                        else {
                                            // duplicated activation code found
                                            bIssuesFileName = true;
                                            continue;
                                        }
                                    }
                                }
                                else {
                                    serverStorage.Servers.Add(serverInfo);
                                }
                            }
                            else
                                bIssuesFileName = true;
                        }
                    }
                    catch (Exception ex) {
                        // Activation errors show the message under "ActivationErrorCode_" plus the
                        // error code. This catch does not rethrow, so servers added earlier are
                        // kept and the task profile section still runs.
                        if (ex is ProductActivationException) {
                            InvMessageBox.ShowError(Program.mainForm, Translator.GetString(string.Format("ActivationErrorCode_{0}", ((ProductActivationException)ex).ErrorCode)));
                        }
                        else {
                            InvMessageBox.ShowError(Program.mainForm, ex.Message);
                        }
                        Log.Error(ex);
                        bRes = false;
                    }
                    finally {
                        // release the activation checks reserved for the existing servers
                        foreach (LicenseManager actiCodeManager in actSrvPerSocketList) {
                            try {
                                actiCodeManager.DoUndoCheckOut();
                            }
                            catch (Exception ex) {
                                Log.Error(ex);
                            }
                        }
                    }
                    // Runs even after a server failure, which persists any servers added before
                    // it.
                    serverStorage.Save();
                    // Task Profiles Data Load
                    MigrationTask.DecryptPortableProfilesData(container.TaskProfiles);
                    foreach (TaskProfile taskProfile in container.TaskProfiles) {
                        // The same live list is fetched on every pass, so a profile added here is
                        // seen when the next imported one is checked.
                        List<TaskProfile> tps = TaskProfilesStorageManager.TaskProfilesStorage.TaskProfiles;
                        bool bContains = false;
                        foreach (TaskProfile tp in tps) {
                            if (tp.ProfileName.Equals(taskProfile.ProfileName)) {
                                bContains = true;
                                break;
                            }
                        }
                        if (!bContains) {
                            tps.Add(taskProfile);
                        }
                        else
                            bIssuesFileName = true;
                    }
                    // save TaskProfileData
                    TaskProfilesStorageManager.TaskProfilesStorage.Save();

                    // Duplicates are only logged and do not change the result, so Load still
                    // returns true.
                    if (bIssuesFileName)
                        Log.Warn(Translator.GetString("MW_SettingsFileLoadDuplicate"));
                }
                else {
                    // Reaches the outer catch below, which shows the load-failure warning.
                    throw new Exception("Unable to xml deserialize");
                }
            }
            catch (Exception ex) {
                InvMessageBox.ShowWarning(Program.mainForm, Translator.GetString("MW_SettingsFileLoadFailed") + " " + ex.Message);
                Log.Error(ex);
                bRes = false;
            }

            return bRes;
        }

        /// <summary>
        /// Turns each cache entry into a profile named by its key. Values that are not InvLogin
        /// become a null login through the as cast, and the list is encrypted before it is
        /// returned.
        /// </summary>
        private static List<InvUserProfile> LoadLoginsCache() {
            List<InvUserProfile> loginsCache = new List<InvUserProfile>();
            foreach (System.Collections.DictionaryEntry iter in Dravelin.SharedCore.Security.LoginsCache.Current.Cache) {
                InvUserProfile profile = new InvUserProfile(iter.Key.ToString(), iter.Value as InvLogin);
                loginsCache.Add(profile);
            }
            InvUserProfileStorage.EncryptPortableProfileData(loginsCache);
            return loginsCache;
        }

        /// <summary>
        /// Decrypts the logins and adds only names not yet cached, leaving existing credentials
        /// untouched. It saves the cache and returns true if any name was skipped.
        /// </summary>
        private static bool SaveLoginsCache(List<InvUserProfile> logins) {
            bool bDuplicatedFound = false;
            InvUserProfileStorage.DecryptPortableProfileData(logins);
            foreach (InvUserProfile profile in logins) {
                if (!Dravelin.SharedCore.Security.LoginsCache.Current.Cache.ContainsKey(profile.Name))
                    Dravelin.SharedCore.Security.LoginsCache.Current[profile.Name] = new InvLogin(profile.Login, profile.Password);
                else
                    bDuplicatedFound = true;
            }
            Dravelin.SharedCore.Security.LoginsCache.Current.Save();
            return bDuplicatedFound;
        }
    }

    [XmlRoot("Root")]
    public class XmlSettingsContainer {
        /// <summary>
        /// Load dereferences or iterates every one of these fields without a null check, so each is
        /// expected to be present in the file.
        /// </summary>
        public UserSettingsWrapper userSettings;
        public List<ServerInfo> Servers;
        public List<InvUserProfile> Profiles;
        public List<InvUserProfile> LoginsCache;
        public List<TaskProfile> TaskProfiles;
    }
}
