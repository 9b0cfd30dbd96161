/*
 * Describes a Linux machine in the inventory by extending InvComputer with root and SSH
 * credentials, SSH and PT ports, boot and root device names, kernel details, MAC address and
 * network interface. The four credentials are held only as byte arrays. The string credential
 * properties pass each value through CryptingHelper with the shared entropy and scope on every get
 * and set. The Encrypted* properties expose the raw bytes, so they can be stored and loaded
 * without decrypting.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Xml.Serialization;
using System.Security.Cryptography;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Security;

namespace Dravelin.SharedCore.Linux
{
    [Serializable]
    public class InvComputerLinux: InvComputer
    {
        LinuxVersion osVersion;
        /// <summary>
        /// Ciphertext from CryptingHelper.Encrypt. RootLogin decrypts it on each read, so this
        /// class never keeps the plain string; the other three credential fields work the same way.
        /// </summary>
        private byte[] encryptedRootLogin;
        private byte[] encryptedRootPassword;
        private byte[] encryptedSshLogin;
        private byte[] encryptedSshPassword;
        /// <summary>
        /// Default for objects built from a NetResource; the credential constructor overwrites it
        /// with its sshPort argument.
        /// </summary>
        int sshPort = 22;
        string netInterface = "";
        /// <summary>
        /// Shared by all four credential properties along with protectionScope, so every credential
        /// is encrypted and decrypted with the same entropy and scope.
        /// </summary>
        [NonSerialized] static readonly byte[] entropy = Encoding.ASCII.GetBytes("ENTROPY_PLACEHOLDER");
        [NonSerialized] static readonly DataProtectionScope protectionScope = DataProtectionScope.LocalMachine;
        /// <summary>
        /// Default PT port; it is not written to XML because PtPort carries XmlIgnore.
        /// </summary>
        int ptPort = 5000;
        string boot_dev = "";
        string boot_part = "";
        string root_dev = "";
        string kernelCmdLine = "";
        string macAddress = "";
        string kernel = "";

        public InvComputerLinux(NetResource netResource)
            : base(netResource)
        {

        }

        /// <summary>
        /// The base constructor runs first and resolves nameOrIp. Each credential is then assigned
        /// through its property, so it is encrypted at once and only the ciphertext is stored.
        /// </summary>
        public InvComputerLinux(string nameOrIp,
                                string rootLogin,
                                string rootPassword,
                                string sshLogin,
                                string sshPassword,
                                int sshPort)
            : base(nameOrIp)
        {
            RootLogin = rootLogin;
            RootPassword = rootPassword;
            SshLogin = sshLogin;
            SshPassword = sshPassword;
            this.sshPort = sshPort;
        }

        public string RootLogin
        {
            // Decrypts on every read, so code that reads a credential repeatedly pays the
            // decryption cost each time.
            get { return CryptingHelper.Decrypt(encryptedRootLogin, entropy, protectionScope); }
            set { encryptedRootLogin = CryptingHelper.Encrypt(value, entropy, protectionScope); }
        }

        public string RootPassword
        {
            get { return CryptingHelper.Decrypt(encryptedRootPassword, entropy, protectionScope); }
            set { encryptedRootPassword = CryptingHelper.Encrypt(value, entropy, protectionScope); }
        }

        public string SshLogin
        {
            get { return CryptingHelper.Decrypt(encryptedSshLogin, entropy, protectionScope); }
            set { encryptedSshLogin = CryptingHelper.Encrypt(value, entropy, protectionScope); }
        }

        public string SshPassword
        {
            get { return CryptingHelper.Decrypt(encryptedSshPassword, entropy, protectionScope); }
            set { encryptedSshPassword = CryptingHelper.Encrypt(value, entropy, protectionScope); }
        }

        public string Kernel
        {
            get { return kernel; }
            set { kernel = value; }
        }

        public string MacAddress
        {
            get { return macAddress; }
            set { macAddress = value; }
        }

        public string KernelCmdLine
        {
            get { return kernelCmdLine; }
            set { kernelCmdLine = value; }
        }

        

        public LinuxVersion OsVersion
        {
            get { return osVersion; }
            set { osVersion = value; }
        }

        public string Boot_dev
        {
            get { return boot_dev; }
            set { boot_dev = value; }
        }

        public string Boot_part
        {
            get { return boot_part; }
            set { boot_part = value; }
        }

        public string Root_dev
        {
            get { return root_dev; }
            set { root_dev = value; }
        }

        /// <summary>
        /// XmlSerializer skips this property, so an XML copy of the object does not carry the PT
        /// port.
        /// </summary>
        [XmlIgnore]
        public int PtPort
        {
            get { return ptPort; }
            set { ptPort = value; }
        }

        public string NetInterface
        {
            get { return netInterface; }
            set { netInterface = value; }
        }

        /// <summary>
        /// Excluded from XML like PtPort, so the SSH port is not part of XML output.
        /// </summary>
        [XmlIgnore]
        public int SshPort
        {
            get { return sshPort; }
            set { sshPort = value; }
        }


        /// <summary>
        /// Raw ciphertext accessors. Assigning here replaces the stored bytes without encrypting
        /// them, so the value must already be in the form that the matching string property can
        /// decrypt.
        /// </summary>
        public byte[] EncryptedRootPassword
        {
            get { return encryptedRootPassword; }
            set { encryptedRootPassword = value; }
        }

        public byte[] EncryptedSshPassword
        {
            get { return encryptedSshPassword; }
            set { encryptedSshPassword = value; }
        }

        public byte[] EncryptedRootLogin
        {
            get { return encryptedRootLogin; }
            set { encryptedRootLogin = value; }
        }

        public byte[] EncryptedSshLogin
        {
            get { return encryptedSshLogin; }
            set { encryptedSshLogin = value; }
        }
    }
}
