/*
 * Keeps a list of ESX server records in memory and persists it to one file with BinaryFormatter.
 * Save first fills each record's encrypted credential fields from its plain ones and then writes
 * the whole list. Load reads the list back through a custom binder and then fills the plain fields
 * from the encrypted ones, so the two conversions must stay mirror images. The list accesses that
 * lock all use one static lock object, shared by every instance. The public static helpers run the
 * same field conversion without touching the file, and the portable pair use a different cipher
 * for most fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using Dravelin.SharedCore.Security;
using Rijndael = Dravelin.SharedCore.Security.Rijndael;

namespace Dravelin.SharedCore.Esx {

    public class ServerStorage
    {
        /// <summary>
        /// entropy is the key CryptingHelper uses for all eight fields in the non-portable path and
        /// for VaLogin and VaPassword in the portable path; data written with it reads back only
        /// while the same value is in place.
        /// </summary>
        private static readonly byte[] entropy = System.Text.Encoding.ASCII.GetBytes("ENTROPY_PLACEHOLDER");
        /// <summary>
        /// password is the Rijndael key for the other six fields, used only by the portable pair.
        /// </summary>
        private static readonly byte[] password = System.Text.Encoding.ASCII.GetBytes("PASSWORD_PLACEHOLDER");

        /// <summary>
        /// Static, so all ServerStorage instances wait on one another even when they use different
        /// files.
        /// </summary>
        private static readonly object serversLock = new object();
        private string filePath;
        /// <summary>
        /// Starts as an empty list, so lookups work before any Load; Load clears this instance and
        /// then replaces it, so references taken earlier from Servers end up holding an empty list.
        /// </summary>
        private List<ServerInfo> servers = new List<ServerInfo>();

        private DataProtectionScope protectionScope = DataProtectionScope.LocalMachine;
        #region public members

        /// <summary>
        /// Defaults to the machine-wide protection scope.
        /// </summary>
        public ServerStorage(string filePath) : this(filePath, DataProtectionScope.LocalMachine) { }

        public ServerStorage(string filePath, DataProtectionScope protectionScope) {
            this.filePath = filePath;
            this.protectionScope = protectionScope;
        }

        /// <summary>
        /// Returns the live list, not a copy; changes made through it happen outside serversLock.
        /// </summary>
        public List<ServerInfo> Servers {
            get { return servers; }
            set { servers = value; }
        }

        /// <summary>
        /// Matches the exact runtime type, so an instance of a subclass of contentType is not
        /// returned; gives null only when Servers was set to null and an empty list when nothing
        /// matches.
        /// </summary>
        public List<ServerInfo> ServersByType(Type contentType) {
            if (servers == null) {
                return null;
            }
            List<ServerInfo> foundElements = new List<ServerInfo>();
            lock (serversLock)
            {
                for (int i = 0; i < servers.Count; ++i)
                {
                    if (servers[i].GetType() == contentType)
                    {
                        foundElements.Add(servers[i]);
                    }
                }
            }
            return foundElements;
        }
        /// <summary>
        /// Encrypts in place before writing, so after Save every record in Servers has its
        /// Encrypted fields refreshed from the current plain values. Only SerializationException is
        /// caught and logged; I/O failures such as a denied path reach the caller.
        /// </summary>
        public void Save() {
            lock (serversLock) {
                try {
                    // Encrypt passwords
                    encryptServerData(servers, protectionScope);
                    // Assure that the directory exists
                    string dir = Path.GetDirectoryName(filePath);
                    if (!Directory.Exists(dir)) {
                        Directory.CreateDirectory(dir);
                    }
                    using (FileStream s = File.OpenWrite(filePath))
                    {
                        BinaryFormatter bin = new BinaryFormatter();
                        if (s != null)
                        {
                            bin.Serialize(s, servers);
                        }
                    }
                } catch (System.Runtime.Serialization.SerializationException serEx) {
                    Common.Log.Error(serEx.ToString());
                }
            }
        }

        /// <summary>
        /// Always starts by clearing the current list. A missing file leaves it empty; if reading
        /// or decrypting throws, the error is logged and the file is deleted, so the next Load
        /// begins from nothing and the stored records are gone.
        /// </summary>
        public void Load() {
            lock (serversLock) {
                servers.Clear();
                try {
                    if (System.IO.File.Exists(filePath)) {
                        using (FileStream s = File.OpenRead(filePath))
                        {
                            BinaryFormatter bin = new BinaryFormatter();
                            if (s != null)
                            {
                                // The binder decides which types the stream may map to, so it has
                                // to be set before Deserialize runs.
                                bin.Binder = new Serialization.ToSnowballDeserializationBinder();
                                servers = (List<ServerInfo>)bin.Deserialize(s);
                            }
                        }
                        // Runs after the stream is closed and fills the plain credential fields
                        // from the encrypted ones with the same entropy key Save used.
                        decryptServerData(servers, protectionScope);
                    }
                } catch (Exception loadErr) {
                    Common.Log.Error("Failed to load Servers info : " + loadErr.ToString());
                    if (System.IO.File.Exists(filePath)) {
                        System.IO.File.Delete(filePath);
                    }
                }
            }
        }

        /// <summary>
        /// These public wrappers always pass LocalMachine, whatever scope an instance was built
        /// with.
        /// </summary>
        public static void EncryptServerData(List<ServerInfo> servers)
        {
            encryptServerData(servers, DataProtectionScope.LocalMachine);
        }

        public static void EncryptServerData(ServerInfo server)
        {
            encryptServerData(server, DataProtectionScope.LocalMachine);
        }

        /// <summary>
        /// Six fields are turned into UTF-16 bytes and encrypted by Rijndael with the password key,
        /// while VaLogin and VaPassword go through CryptingHelper with the entropy key as in the
        /// non-portable path; DecryptPortableServerData must pair each field with the same routine.
        /// </summary>
        public static void EncryptPortableServerData(List<ServerInfo> servers)
        {
            foreach (ServerInfo server in servers)
            {
                server.EncryptedEsxLogin = Rijndael.Encrypt(Encoding.Unicode.GetBytes(server.EsxLogin), password);
                server.EncryptedEsxPassword = Rijndael.Encrypt(Encoding.Unicode.GetBytes(server.EsxPassword), password);
                server.EncryptedAgentLogin = Rijndael.Encrypt(Encoding.Unicode.GetBytes(server.AgentLogin), password);
                server.EncryptedAgentPassword = Rijndael.Encrypt(Encoding.Unicode.GetBytes(server.AgentPassword), password);
                server.EncryptedEsxRootPassword = Rijndael.Encrypt(Encoding.Unicode.GetBytes(server.EsxRootPassword), password);
                server.EncryptedVaLogin = CryptingHelper.EncryptStringRj(server.VaLogin, entropy);
                server.EncryptedVaPassword = CryptingHelper.EncryptStringRj(server.VaPassword, entropy);
                server.EncryptedVaRootPassword = Rijndael.Encrypt(Encoding.Unicode.GetBytes(server.VaRootPassword), password);
            }
        }

        public static void DecryptServerData(List<ServerInfo> servers)
        {
            decryptServerData(servers, DataProtectionScope.LocalMachine);
        }

        public static void DecryptServerData(ServerInfo server)
        {
            decryptServerData(server, DataProtectionScope.LocalMachine);
        }

        /// <summary>
        /// Reverses EncryptPortableServerData field by field, decoding the Rijndael output back
        /// from UTF-16.
        /// </summary>
        public static void DecryptPortableServerData(List<ServerInfo> servers)
        {
            foreach (ServerInfo server in servers)
            {
                server.EsxLogin = Encoding.Unicode.GetString(Rijndael.Decrypt(server.EncryptedEsxLogin, password));
                server.EsxPassword = Encoding.Unicode.GetString(Rijndael.Decrypt(server.EncryptedEsxPassword, password));
                server.AgentLogin = Encoding.Unicode.GetString(Rijndael.Decrypt(server.EncryptedAgentLogin, password));
                server.AgentPassword = Encoding.Unicode.GetString(Rijndael.Decrypt(server.EncryptedAgentPassword, password));
                server.EsxRootPassword = Encoding.Unicode.GetString(Rijndael.Decrypt(server.EncryptedEsxRootPassword, password));
                server.VaLogin = CryptingHelper.DecryptStringRj(server.EncryptedVaLogin, entropy);
                server.VaPassword = CryptingHelper.DecryptStringRj(server.EncryptedVaPassword, entropy);
                server.VaRootPassword = Encoding.Unicode.GetString(Rijndael.Decrypt(server.EncryptedVaRootPassword, password));
            }
        }
        #endregion
        #region private members
        /// <summary>
        /// Applies the single-record overload to each entry in list order; a null list throws at
        /// the foreach.
        /// </summary>
        private static void encryptServerData(List<ServerInfo> servers, DataProtectionScope protectionScope)
        {
            foreach (ServerInfo server in servers)
            {
                encryptServerData(server,protectionScope);
            }
        }
        /// <summary>
        /// All eight credential fields go through CryptingHelper.EncryptStringRj with the one
        /// entropy key, and decryptServerData reverses exactly these eight.
        /// </summary>
        private static void encryptServerData(ServerInfo server, DataProtectionScope  protectionScope)
        {

            server.EncryptedEsxLogin = CryptingHelper.EncryptStringRj(server.EsxLogin, entropy);
            server.EncryptedEsxPassword = CryptingHelper.EncryptStringRj(server.EsxPassword, entropy);
            server.EncryptedAgentLogin = CryptingHelper.EncryptStringRj(server.AgentLogin, entropy);
            server.EncryptedAgentPassword = CryptingHelper.EncryptStringRj(server.AgentPassword, entropy);
            server.EncryptedEsxRootPassword = CryptingHelper.EncryptStringRj(server.EsxRootPassword, entropy);
            server.EncryptedVaLogin = CryptingHelper.EncryptStringRj(server.VaLogin, entropy);
            server.EncryptedVaPassword = CryptingHelper.EncryptStringRj(server.VaPassword, entropy);
            server.EncryptedVaRootPassword = CryptingHelper.EncryptStringRj(server.VaRootPassword, entropy);
        }

        private static void decryptServerData(List<ServerInfo> servers, DataProtectionScope protectionScope)
        {
            foreach (ServerInfo server in servers)
            {
                decryptServerData(server, protectionScope);
            }
        }
        private static void decryptServerData(ServerInfo server, DataProtectionScope protectionScope)
        {
           server.EsxLogin = CryptingHelper.DecryptStringRj(server.EncryptedEsxLogin, entropy);
           server.EsxPassword = CryptingHelper.DecryptStringRj(server.EncryptedEsxPassword, entropy);
           server.AgentLogin = CryptingHelper.DecryptStringRj(server.EncryptedAgentLogin, entropy);
           server.AgentPassword = CryptingHelper.DecryptStringRj(server.EncryptedAgentPassword, entropy);
           server.EsxRootPassword = CryptingHelper.DecryptStringRj(server.EncryptedEsxRootPassword, entropy);
           server.VaLogin = CryptingHelper.DecryptStringRj(server.EncryptedVaLogin, entropy);
           server.VaPassword = CryptingHelper.DecryptStringRj(server.EncryptedVaPassword, entropy);
           server.VaRootPassword = CryptingHelper.DecryptStringRj(server.EncryptedVaRootPassword, entropy);
        }


        #endregion

        /// <summary>
        /// Compares Address by exact, case-sensitive string equality, so the same host written in
        /// different case, or as a name instead of an address, counts as absent.
        /// </summary>
        public bool ContainServer(string address)
        {
            lock (serversLock)
            {
                foreach (ServerInfo server in servers)
                {
                    if (server.Address == address)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first record in list order whose Address equals the argument exactly, or
        /// null; the lock covers only the search, not later use of the returned object.
        /// </summary>
        public ServerInfo GetFirstServerByAdress(string address)
        {
            lock (serversLock)
            {
                foreach (ServerInfo server in servers)
                {
                    if (server.Address == address)
                    {
                        return server;
                    }
                }
            }
            return null;

        }
    }

}
