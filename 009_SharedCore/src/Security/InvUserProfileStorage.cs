/*
 * Keeps a list of user profiles in memory and stores it in one file with BinaryFormatter. Before
 * saving, each profile's Login and Password are encrypted into EncryptedLogin and
 * EncryptedPassword; after loading they are decrypted back. There are two encryption variants:
 * CryptingHelper with LocalMachine scope plus a fixed entropy array, or the portable Rijndael
 * variant with a fixed key array. Load replaces the list from disk and Save writes the current
 * list. The lookups by name or by credentials compare the plaintext fields, so they only match
 * after decryption.
 */
using System.Collections.Generic;
using System.Text;
using Dravelin.SharedCore.Serialization;
using Dravelin.SharedCore.Common;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Dravelin.SharedCore.Security
{
	public class InvUserProfileStorage
	{
        private string filePath;
        /// <summary>
        /// Load first clears this list in place and then replaces it with the deserialized one. A
        /// reference taken earlier through Profiles therefore ends up empty instead of updated.
        /// </summary>
        private List<InvUserProfile> profiles = new List<InvUserProfile>();
        /// <summary>
        /// Passed as entropy to every CryptingHelper call. Data encrypted with one entropy value
        /// can only be decrypted with the same bytes, so changing this makes existing saved files
        /// unreadable.
        /// </summary>
        private static readonly byte[] entropy = Encoding.ASCII.GetBytes("ENTROPY_PLACEHOLDER"); // for decrypting login and password
        /// <summary>
        /// Key for the portable Rijndael variant. EncryptPortableProfileData and
        /// DecryptPortableProfileData must use the same bytes for a round trip to work.
        /// </summary>
        private static readonly byte[] password = Encoding.ASCII.GetBytes("PASSWORD_PLACEHOLDER"); // for decrypting login and password

		public InvUserProfileStorage(string filePath)
		{
			this.filePath = filePath;
		}

        public List<InvUserProfile> Profiles
        {
            get { return profiles; }
            set { this.profiles = value; }
        }

        /// <summary>
        /// Использует компьютерную прекцию - Var Loginа и Passwrd в этой машине
        /// </summary>
        /// <param name="profiles"></param>
        public static void EncryptProfileData(List<InvUserProfile> profiles) // encrypt Log in/Password
        {
            // The scope is fixed to LocalMachine here, and DecryptProfileData fixes the same
            // scope, so the public encrypt and decrypt pair always agree.
            EncryptProfileData(profiles, System.Security.Cryptography.DataProtectionScope.LocalMachine);
        }

        static void EncryptProfileData(List<InvUserProfile> profiles, System.Security.Cryptography.DataProtectionScope scope)
        {
            foreach (var p in profiles)
            {
                p.EncryptedLogin = CryptingHelper.Encrypt(p.Login, entropy, scope);
                p.EncryptedPassword = CryptingHelper.Encrypt(p.Password, entropy, scope);
            }
        }

        public static void EncryptPortableProfileData(List<InvUserProfile> profiles)
        {
            foreach (var p in profiles)
            {
                // Text is turned into UTF-16 bytes before encryption. DecryptPortableProfileData
                // decodes with Encoding.Unicode as well, and it must keep doing so to get the
                // original strings back.
                p.EncryptedLogin = Rijndael.Encrypt(Encoding.Unicode.GetBytes(p.Login), password);
                p.EncryptedPassword = Rijndael.Encrypt(Encoding.Unicode.GetBytes(p.Password), password);
            }
        }

        public static void DecryptProfileData(List<InvUserProfile> profiles)
        {
            DecryptProfileData(profiles, System.Security.Cryptography.DataProtectionScope.LocalMachine);

        }

        // Protect UserName and password from other users on this computer
        private static void DecryptProfileData(List<InvUserProfile> profiles, System.Security.Cryptography.DataProtectionScope scope)
        {
            foreach (var p in profiles)
            {
                p.Login = CryptingHelper.Decrypt(p.EncryptedLogin, entropy, scope);
                p.Password = CryptingHelper.Decrypt(p.EncryptedPassword, entropy, scope);
            }
        }

        public static void DecryptPortableProfileData(List<InvUserProfile> profiles) // decrypt Log in/Password
        {
            foreach (var p in profiles)
            {
                p.Login = Encoding.Unicode.GetString(Rijndael.Decrypt(p.EncryptedLogin, password));
                p.Password = Encoding.Unicode.GetString(Rijndael.Decrypt(p.EncryptedPassword, password));
            }
        }
        
        /// <summary>
        /// Encryption changes the profile objects in place before writing, so the caller's
        /// InvUserProfile instances keep the encrypted fields afterwards. Only
        /// SerializationException is caught and logged; errors from creating the folder or opening
        /// the file reach the caller.
        /// </summary>
        public void Save(bool encryptionNecessary)
		{
			try {
                if (encryptionNecessary)
                {
                    EncryptProfileData(profiles);
                }

                // Ensure file path exists
                string dirName = Path.GetDirectoryName(filePath);
                // Creates any missing folders on the path so that opening the file does not fail
                // on a first save.
                if (!Directory.Exists(dirName))
                {
                    Directory.CreateDirectory(dirName);
                }

				using (FileStream fileStream = File.OpenWrite(filePath))
                {
                    BinaryFormatter bf = new BinaryFormatter();

					if (fileStream != null) 
					{
					    bf.Serialize(fileStream, profiles);
					}
                }
			} catch (System.Runtime.Serialization.SerializationException ex) {
				Log.Error(ex.ToString());
			}
		}

        /// <summary>
        /// Load and decrypt Persons' file
        /// </summary>
        public void Load()
		{
            Load(true);
        }

        /// <summary>
        /// Clearing first means that a missing file, or a deserialization that throws
        /// SerializationException, leaves Profiles empty instead of holding the old contents.
        /// </summary>
        public void Load(bool decryptionNecessary)
        {
            profiles.Clear();
            try 
            {
                if(File.Exists(filePath))
                {
                    using (FileStream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        BinaryFormatter bf = new BinaryFormatter();
                        
						if (fileStream != null) 
						{
						    // The custom binder decides how type names stored in the file are
						    // resolved to runtime types while reading.
						    bf.Binder = new ToSnowballDeserializationBinder();
						    profiles = (List<InvUserProfile>)bf.Deserialize(fileStream);
						}
                    }
                    // Runs only when the file existed and after the stream is closed. It
                    // overwrites Login and Password from the encrypted fields, so it expects a
                    // file that Save wrote with encryption on.
                    if (decryptionNecessary)
                    {
                        DecryptProfileData(profiles);
                    }
                }
			}
			catch (System.Runtime.Serialization.SerializationException ex) 
			{
				Log.Error(ex.ToString());
			}
		}

        /// <summary>
        /// return name for profile logined with this creditails
        /// </summary>
        /// <param name="profileLogin">Login</param>
        /// <param name="profilePassword">Password</param>
        /// <returns>Profile name</returns>
        public string NameByCredentials(string profileLogin, string profilePassword)
        {
            // Linear scan with ordinal string equality on plaintext values, where the first match
            // wins. With duplicate credentials, the earliest profile's name is returned. When
            // nothing matches, the result is an empty string, not null.
            foreach (InvUserProfile profile in profiles)
            {
                if (profile.Login == profileLogin && profile.Password == profilePassword)
                {
                    return profile.Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Same first-match scan, keyed by Name. Returns null when no profile has that name.
        /// </summary>
        public InvUserProfile GetProfile(string name)
        {
            foreach (InvUserProfile profile in profiles)
            {
                if (profile.Name == name) return profile;
            }
            return null;
        }
    }
}
