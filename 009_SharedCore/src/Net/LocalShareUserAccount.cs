/*
 * Shares local folders over the network and grants a generated local user account access to them,
 * then undoes both on cleanup. AddUserShare creates the share first and records it. On the first
 * share it creates the account through Init, then sets the share's ACL and appends an entry for
 * the account to the folder's DACL. The static fields hold the account name, password and SID,
 * plus a share-to-path table that RemoveAllUserShares walks to strip the account's entries and
 * delete each share. CheckShare and CheckCurrentUser only validate, throwing
 * InvValidationException on failure.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Security.Cryptography;
using System.Management;

using Dravelin.SharedCore.Utils;
using Dravelin.SharedCore.Common;

namespace Dravelin.SharedCore.Net
{    
    public class LocalShareUserAccount
    {
        /// <summary>
        /// Native check; CheckCurrentUser turns a false result into a translated validation error.
        /// </summary>
        [DllImport("vcprt.dll")]
        public static extern bool IsCurrentUserAdministrator();

        /// <summary>
        /// Stays null until an account has been attempted. AddUserShare treats null as "no account
        /// yet", and RemoveAccount does nothing while it is null or empty.
        /// </summary>
        private static string userName = null;
        private static string userPassword = "";
        /// <summary>
        /// SID read back after the account is committed; it is combined with userName to build the
        /// Trustee used in both ACEs.
        /// </summary>
        private static byte[] userSid = null;
        /// <summary>
        /// Maps share name to local path, filled by AddUserShare right after the WMI Create call;
        /// adding a share name again overwrites its path.
        /// </summary>
        private static Hashtable userShares = new Hashtable();

        /// <summary>
        /// Serializes the share table and the account lifecycle across AddUserShare, RemoveAccount
        /// and RemoveAllUserShares.
        /// </summary>
        private static readonly object synchroRoot = new object();

        /// <summary>
        /// Builds a password from a fixed prefix plus 48 random bytes in Base64 (64 characters, 68
        /// in total). The name is "vcu" plus the first 8 characters of a new GUID. It then creates
        /// the account on the local machine through the WinNT provider. On COMException it logs,
        /// clears CreateValmezoShares and rethrows, but leaves userName set, which is why
        /// AddUserShare resets it itself.
        /// </summary>
        public static void Init()
        {
            StringBuilder builder = new StringBuilder();
            byte[] buff = new byte[48];
            RNGCryptoServiceProvider gen = new RNGCryptoServiceProvider();
            gen.GetBytes(buff);
            builder.Append("aZ.0");
            builder.Append(Convert.ToBase64String(buff));
            
            userName = String.Format("vcu{0}", Guid.NewGuid().ToString().Substring(0, 8));
            userPassword = builder.ToString();

            try
            {
                using (DirectoryEntry directory = new DirectoryEntry(String.Format("WinNT://{0},computer", Environment.MachineName)))
                {
                    // The new user is only staged here; the password and description are applied
                    // to it, and CommitChanges writes the account.
                    DirectoryEntry user = directory.Children.Add(userName, "user");
                    user.Invoke("SetPassword", new object[] { userPassword });
                    user.Invoke("Put", new object[] { "Description", "Account used by Examplecorp vConverter for creating shared to local paths so you can capture source systems to local paths. For more please see the Getting Started Guide and/or Help."});
                    user.CommitChanges();
					// Read only after CommitChanges, once the account exists on the machine.
					userSid = user.Properties["objectSID"].Value as byte[];
                }
            }
            catch (COMException ex)
            {
                Log.ErrorFormat("Can't create account - user: {0}", userName);
                Log.Error(ex);
				CreateValmezoShares = false;
                throw;
            }
        }

        /// <summary>
        /// Deletes the account by name under the lock. COM failures are logged and swallowed so
        /// that cleanup can continue.
        /// </summary>
        public static void RemoveAccount()
        {
            lock (synchroRoot)
            {
                try
                {
                    if (!String.IsNullOrEmpty(userName))
                    {
                        using (DirectoryEntry directory = new DirectoryEntry(String.Format("WinNT://{0},computer", Environment.MachineName)))
                        {
                            DirectoryEntry user = directory.Children.Find(userName, "user");
                            directory.Children.Remove(user);
                        }
                    }
                }
                catch (COMException ex)
                {
                    Log.ErrorFormat("Can't remove vConverter account - user: {0}", userName);
                    Log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Creates the share through Win32_Share.Create and records it, then makes sure the account
        /// exists. It then replaces the share's permissions with a single ACE for the account and
        /// appends a matching ACE to the folder's existing DACL. ManagementException,
        /// UnauthorizedAccessException and COMException are logged and rethrown as
        /// InvValidationException with a translated message.
        /// </summary>
        public static void AddUserShare(string localPath, string shareName)
        {
            try
            {
				ConnectionOptions connectionOptions = new ConnectionOptions();
				connectionOptions.Impersonation = ImpersonationLevel.Impersonate;
				connectionOptions.Authentication = AuthenticationLevel.Packet;
				// Local cimv2 scope with impersonation and packet-level authentication; its path
				// string is reused for the objects built below.
				ManagementScope managementScope = new System.Management.ManagementScope(@"\\.\root\cimv2", connectionOptions);
				ManagementClass managementObject = new ManagementClass("Win32_Share");

                ManagementBaseObject methodParameters = managementObject.GetMethodParameters("Create");
                methodParameters["Name"] = shareName;
                methodParameters["Path"] = localPath;
                methodParameters["Type"] = 0;
                managementObject.InvokeMethod("Create", methodParameters, null);
				
				// The share is recorded before Init runs, so RemoveAllUserShares still visits it
				// even if account creation fails.
				lock (synchroRoot)
				{
					userShares[shareName] = localPath;
					// Only the first call creates the account; later calls reuse it. If creation
					// fails, the name goes back to null so the next call retries Init. The
					// resulting InvValidationException is not one of the types caught below, so it
					// propagates unchanged.
					if (userName == null)
					{
						try
						{
							Init();
						}
						catch (COMException)
						{
							LocalShareUserAccount.CreateValmezoShares = false;
							LocalShareUserAccount.userName = null;
							throw new InvValidationException(Translator.GetString("MW_CreateAccount"));
						}
					}
				}

                Trustee trustee = new Trustee(userName, userSid);

                // This ACE is the only DACL entry in the share's new descriptor, so the share's
                // previous permissions are replaced; owner, group and SACL are passed as null.
                Ace adaceAll = new Ace(2032127, 0, 0, trustee);
                SecurityDescriptor sharingSecuritySettings = new SecurityDescriptor(null, null, new Ace[] { adaceAll }, null);

                ManagementObject shareObject = new ManagementObject(managementScope.Path.ToString(), String.Format("Win32_Share.Name='{0}'", shareName), null);
                // Keeps the share's current MaximumAllowed and Description values and changes only
                // its security descriptor.
                shareObject.InvokeMethod("SetShareInfo", new object[] { shareObject["MaximumAllowed"], shareObject["Description"], sharingSecuritySettings.ManageSd });

                ManagementObject filesystemAccessSetting = new ManagementObject(managementScope.Path.ToString(), String.Format("Win32_LogicalFileSecuritySetting.Path='{0}'", localPath), null);

                // Privileges are switched on just around GetSecurityDescriptor and then restored
                // to their earlier value.
                bool previousEnablePrivilgesValue = managementScope.Options.EnablePrivileges;
                managementScope.Options.EnablePrivileges = true;
                ManagementBaseObject outParameterSecuritySettings = filesystemAccessSetting.InvokeMethod("GetSecurityDescriptor", null, null);
                ManagementBaseObject fileSecuritySettings = (ManagementBaseObject)outParameterSecuritySettings.Properties["Descriptor"].Value;
                managementScope.Options.EnablePrivileges = previousEnablePrivilgesValue;

                // The existing folder entries are kept by copying them into an array one slot
                // longer. The account's ACE fills the last slot, so a DACL of 3 entries becomes 4.
                ManagementBaseObject[] securityDescriptors = fileSecuritySettings.Properties["DACL"].Value as ManagementBaseObject[];

                ManagementBaseObject[] aclArray = new ManagementBaseObject[securityDescriptors.Length + 1];
                securityDescriptors.CopyTo(aclArray, 0);

                // Same mask and trustee as the share ACE; its ManageAce form is what the folder
                // DACL array holds.
                adaceAll = new Ace(2032127, 0, 0, trustee);

                aclArray[securityDescriptors.Length] = adaceAll.ManageAce;

                fileSecuritySettings["DACL"] = aclArray;
                filesystemAccessSetting.InvokeMethod("SetSecurityDescriptor", new object[] { fileSecuritySettings });
            }
            catch (ManagementException ex)
            {
                Log.ErrorFormat("Can't create network share \"{0}\", local path:{1}", shareName, localPath);
                Log.Error(ex);
                throw new InvValidationException(Translator.GetString("MQ_CreateShareFailed"));
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.ErrorFormat("Can't create network share \"{0}\", local path:{1}", shareName, localPath);
                Log.Error(ex);
                throw new InvValidationException(Translator.GetString("MQ_CreateShareFailed"));
            }
            catch (COMException ex)
            {
                Log.ErrorFormat("Can't create network share \"{0}\", local path:{1}", shareName, localPath);
                Log.Error(ex);
                throw new InvValidationException(Translator.GetString("MQ_CreateShareFailed"));
            }
        }

        /// <summary>
        /// Under the lock, for each recorded share it removes every folder ACE whose trustee name
        /// equals userName, writes the filtered DACL back and deletes the share. A
        /// ManagementException on one share is logged and the loop continues with the next. The
        /// table itself is not emptied.
        /// </summary>
        public static void RemoveAllUserShares()
        {
            lock (synchroRoot)
            {
                ConnectionOptions connectionOptions = new ConnectionOptions();
                connectionOptions.Impersonation = ImpersonationLevel.Impersonate;
                connectionOptions.Authentication = AuthenticationLevel.Packet;
                ManagementScope managementScope = new System.Management.ManagementScope(@"\\.\root\cimv2", connectionOptions);

                foreach (DictionaryEntry entry in userShares)
                {
                    try
                    {
                        ManagementObject filesystemAccessSetting = new ManagementObject(managementScope.Path.ToString(), String.Format("Win32_LogicalFileSecuritySetting.Path='{0}'", entry.Value), null);

                        bool previousEnablePrivilgesValue = managementScope.Options.EnablePrivileges;
                        managementScope.Options.EnablePrivileges = true;
                        ManagementBaseObject outParameterSecuritySettings = filesystemAccessSetting.InvokeMethod("GetSecurityDescriptor", null, null);
                        ManagementBaseObject fileSecuritySettings = (ManagementBaseObject)outParameterSecuritySettings.Properties["Descriptor"].Value;
                        managementScope.Options.EnablePrivileges = previousEnablePrivilgesValue;

                        ManagementBaseObject[] securityDescriptors = fileSecuritySettings.Properties["DACL"].Value as ManagementBaseObject[];

                        ArrayList currentAcls = new ArrayList();
                        foreach (ManagementBaseObject aceObject in securityDescriptors)
                        {
                            // Entries with no Trustee property are always kept; only entries
                            // naming the generated account are dropped.
                            if (aceObject.Properties["Trustee"] != null)
                            {
                                ManagementBaseObject trusteeObject = (ManagementBaseObject)aceObject.Properties["Trustee"].Value;
                                if (Convert.ToString(trusteeObject.Properties["Name"].Value) != userName)
                                    currentAcls.Add(aceObject);
                            }
                            else
                                currentAcls.Add(aceObject);
                        }

                        fileSecuritySettings["DACL"] = currentAcls.ToArray(typeof(ManagementBaseObject));
                        filesystemAccessSetting.InvokeMethod("SetSecurityDescriptor", new object[] { fileSecuritySettings });

                        // Deletes only the share object; the folder and its contents stay on disk.
                        using (ManagementObject share = new ManagementObject("root\\cimv2", String.Format("Win32_Share.Name='{0}'", entry.Key), null))
                        {
                            share.InvokeMethod("delete", null, null);
                        }
                    }
                    catch (ManagementException ex)
                    {
                        Log.ErrorFormat("Can't remove share \"{0}\"", entry.Key);
                        Log.Error(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns normally for an administrator; otherwise logs and throws a translated
        /// InvValidationException.
        /// </summary>
        public static void CheckCurrentUser()
        {
            if (!IsCurrentUserAdministrator())
            {
                Log.Error("Current logged user has no admin rights");
                throw new InvValidationException(Translator.GetString("MW_NotAdminUser"));
            }
        }

        /// <summary>
        /// Confirms that a named share exists on the given computer by reading its Name through
        /// WMI. Remote computers use the cached login and connect explicitly, while the local one
        /// uses the current identity. A missing share surfaces as ManagementException and is
        /// reported with the share and computer names substituted into the translated text.
        /// </summary>
        public static void CheckShare(InvComputer computer, string shareName)
        {
            try
            {
                Log.InfoFormat("Check system share \"{0}\" on {1}", shareName, computer.Name);
                ConnectionOptions connectionOptions = new ConnectionOptions();
                connectionOptions.Impersonation = ImpersonationLevel.Impersonate;
                if (!computer.Local)
                {
                    connectionOptions.Username = computer.CachedLogin.Username;
                    connectionOptions.Password = computer.CachedLogin.Password;
                }

                ManagementScope managementScope = new ManagementScope(string.Format("\\\\{0}\\root\\cimv2", computer.Name), connectionOptions);
                if (!computer.Local)
                {
                    managementScope.Connect();
                }
                ManagementObject shareObject = new ManagementObject(managementScope,
                        new ManagementPath(String.Format("Win32_Share.Name='{0}'", shareName)), null);
                // Read only to make WMI load the object, which is what raises the exception for a
                // missing share; the value is discarded.
                object nameTest = shareObject.Properties["Name"].Value;
            }
            catch (ManagementException ex)
            {
                Log.ErrorFormat("Share \"{0}\" does not exist on {1}", shareName, computer.Name);
                Log.Error(ex);
                string exMsg = Translator.GetString("ME_ShareNotExist").Replace("{shareName}", shareName).Replace("{compName}", computer.Name);
                throw new InvValidationException(exMsg);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.ErrorFormat("Can't check \"{0}\" on {1}", shareName, computer.Name);
                Log.Error(ex);
                throw new InvValidationException(ex.Message);
            }
        }

        /// <summary>
        /// Empty string until Init assigns the generated password.
        /// </summary>
        public static string UserPassword
        {
            get { return userPassword; }
        }

        public static string UserName
        {
            get { return userName; }
        }
        
		/// <summary>
		/// Starts true and is set to false by both failed account-creation paths, in Init's catch
		/// and in AddUserShare's retry handler.
		/// </summary>
		private static bool createValmezoShares = true;
        
		public static bool CreateValmezoShares
		{
			get { return createValmezoShares; }
			set { createValmezoShares = value; }
		}
    }
}
