/*
 * Holds the connection settings for one server entry: names, addresses, ports, disk and CPU
 * counts, a UseVa switch with its own Va* settings, and credentials in two forms. Each credential
 * has a plaintext string that is excluded from serialization and an encrypted byte array that is
 * serialized. The class never encrypts or decrypts anything; it only stores both forms. The
 * encrypted getters return a shared empty array instead of null. Equality and hashing look only at
 * the address, so two entries with the same address act as the same dictionary key. Clone makes a
 * shallow copy, and Initialize copies a chosen subset of fields from another instance.
 */
using System;
using System.Text;
using Dravelin.SharedCore.Serialization;

namespace Dravelin.SharedCore.Esx
{
    [Serializable]
    public class ServerInfo : ICloneable
    {
        protected string vaVmName = "";
        protected string vaName = "";
        protected string vaAddress = "";

        /// <summary>
        /// The plaintext login is marked with both the framework's NonSerialized and the project's
        /// NonSerializable attribute, so only encryptedVaLogin below is serialized. Every
        /// credential field below repeats this pairing.
        /// </summary>
        [NonSerialized]
        [NonSerializable()]
        protected string vaLogin = "root";
        /// <summary>
        /// Stays null until a caller assigns it; EncryptedVaLogin then returns emptyArray in its
        /// place.
        /// </summary>
        protected byte[] encryptedVaLogin = null;

        [NonSerialized]
        [NonSerializable()]
        protected string vaPassword = "";
        protected byte[] encryptedVaPassword = null;

        [NonSerialized]
        [NonSerializable()]
        protected string vaRootPassword = "";
        protected byte[] encryptedVaRootPassword = null;

        private string vaUuid = string.Empty;

        protected string name = "";
        protected string address = "";
        protected bool useVA = false;

        /// <summary>
        /// Zero-length array that every Encrypted* getter returns when its field is null, so
        /// callers can read Length without a null check.
        /// </summary>
        [NonSerialized]
        [NonSerializable()]
        protected byte[] emptyArray = Encoding.ASCII.GetBytes("");


        [NonSerialized]
        [NonSerializable()]
        protected string agentLogin = "root";
        protected byte[] encryptedAgentLogin = null;

        [NonSerialized]
        [NonSerializable()]
        protected string agentPassword = "vmware";
        protected byte[] encryptedAgentPassword = null;

        [NonSerialized]
        [NonSerializable()]
        protected string esxLogin = "root";
        protected byte[] encryptedEsxLogin = null;

        [NonSerialized]
        [NonSerializable()]
        protected string esxPassword = "";
        protected byte[] encryptedEsxPassword = null;

        /// <summary>
        /// Kept as a string, unlike sshPort and vmwareSDKPort, which are ints.
        /// </summary>
        protected string port = "422";

        [NonSerialized]
        [NonSerializable()]
        protected string esxRootPassword = "";
        protected byte[] encryptedEsxRootPassword = null;

        protected int sshPort = 22;
        protected int vmwareSDKPort = 443;	
	
        protected int cpuCount = 0;

        /// <summary>
        /// Private backing for DisksCount; its default of 4 makes AttachedDiskName return "sde".
        /// </summary>
        private int diskCount = 4;
        protected bool enableVZBoost = true;

        protected string uniqueId = string.Empty;
        /// <summary>
        /// Adds DisksCount to 'a' and appends the resulting character to "sd": 0 gives "sda" and 4
        /// gives "sde". A count of 26 or more produces characters past 'z', such as '{' for 26.
        /// </summary>
        public virtual string AttachedDiskName
        {
            get
            {
                return "sd" + (Char)('a' + DisksCount);
            }
        }
        public int DisksCount
        {
            get
            {
                return diskCount;
            }
            set
            {
                this.diskCount = value;
            }
        }
        public bool UseVa
        {
            get
            {
                return useVA;
            }
            set
            {
                useVA = value;
            }
        }
        public string VaVmName
        {
            get
            {
                return vaVmName;
            }
            set
            {
                vaVmName = value;
            }
        }

        public string VaName
        {
            get
            {
                return vaName;
            }
            set
            {
                vaName = value;
            }
        }
        public string VaAddress
        {
            get
            {
                return vaAddress;
            }
            set
            {
                vaAddress = value;
            }
        }
        public string VaLogin
        {
            get
            {
                return vaLogin;
            }
            set
            {
                vaLogin = value;
            }
        }
        public string VaPassword
        {
            get
            {
                return vaPassword;
            }
            set
            {
                vaPassword = value;
            }
        }
        public string VaRootPassword
        {
            get
            {
                return vaRootPassword;
            }
            set
            {
                vaRootPassword = value;
            }
        }
        /// <summary>
        /// Even after the setter is given null, this getter returns emptyArray, so reading it never
        /// yields null. The same holds for every Encrypted* property below.
        /// </summary>
        public byte[] EncryptedVaLogin
        {
            get
            {
                return encryptedVaLogin != null ? encryptedVaLogin : emptyArray;
            }
            set
            {
                encryptedVaLogin = value;
            }
        }
        public byte[] EncryptedVaPassword
        {
            get
            {
                return encryptedVaPassword != null ? encryptedVaPassword : emptyArray;
            }
            set
            {
                encryptedVaPassword = value;
            }
        }
        public byte[] EncryptedVaRootPassword
        {
            get
            {
                return encryptedVaRootPassword != null ? encryptedVaRootPassword : emptyArray;
            }
            set
            {
                encryptedVaRootPassword = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
            }
        }
        public string AgentLogin
        {
            get
            {
                return agentLogin;
            }
            set
            {
                agentLogin = value;
            }
        }
        public string AgentPassword
        {
            get
            {
                return agentPassword;
            }
            set
            {
                agentPassword = value;
            }
        }
        public byte[] EncryptedAgentLogin
        {
            get
            {
                return encryptedAgentLogin != null ? encryptedAgentLogin : emptyArray;
            }
            set
            {
                encryptedAgentLogin = value;
            }
        }
        public byte[] EncryptedAgentPassword
        {
            get
            {
                return encryptedAgentPassword != null ? encryptedAgentPassword : emptyArray;
            }
            set
            {
                encryptedAgentPassword = value;
            }
        }
        public string EsxLogin
        {
            get
            {
                return esxLogin;
            }
            set
            {
                esxLogin = value;
            }
        }
        public string EsxPassword
        {
            get
            {
                return esxPassword;
            }
            set
            {
                esxPassword = value;
            }
        }

        public byte[] EncryptedEsxLogin
        {
            get
            {
                return encryptedEsxLogin != null ? encryptedEsxLogin : emptyArray;
            }
            set
            {
                encryptedEsxLogin = value;
            }
        }
        public byte[] EncryptedEsxPassword
        {
            get
            {
                return encryptedEsxPassword != null ? encryptedEsxPassword : emptyArray;
            }
            set
            {
                encryptedEsxPassword = value;
            }
        }

        public string Port
        {
            get
            {
                return port;
            }
            set
            {
                port = value;
            }
        }	
        public byte[] EncryptedEsxRootPassword
        {
            get
            {
                return encryptedEsxRootPassword != null ? encryptedEsxRootPassword : emptyArray;
            }
            set
            {
                encryptedEsxRootPassword = value;
            }
        }

        public string EsxRootPassword
        {
            get
            {
                return esxRootPassword;
            }
            set
            {
                esxRootPassword = value;
            }
        }
        public int SSHPort
        {
            get
            {
                return sshPort;
            }
            set
            {
                sshPort = value;
            }
        }
        public int VmwareSDKPort
        {
            get
            {
                return vmwareSDKPort;
            }
            set
            {
                vmwareSDKPort = value;
            }
        }

        public bool EnableVZBoost
        {
            get
            {
                return enableVZBoost;
            }
            set
            {
                enableVZBoost = value;
            }
        }

        public int CpuCount
        {
            get { return cpuCount; }
            set { cpuCount = value; }
        }

        public string UniqueId
        {
            get
            {
                return uniqueId;
            }
            set
            {
                uniqueId = value;
            }
        }

        public string VaUuid
        {
            get { return vaUuid; }
            set { vaUuid = value; }
        }

        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone copies field references, so the clone shares the encrypted byte arrays
        /// and emptyArray with the original. Assigning a new array on either side is independent,
        /// but changing an array's bytes shows in both.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion

        /// <summary>
        /// Two instances are equal when their address strings match with ordinal, case-sensitive
        /// comparison, whatever their names, credentials or ports differ. A null or non-ServerInfo
        /// argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            ServerInfo info = obj as ServerInfo;
            if (info == null)
                return false;
            return info.address == this.address;
        }

        /// <summary>
        /// Hashes only the address, which matches Equals. The address must be non-null here,
        /// because calling GetHashCode on a null address throws NullReferenceException.
        /// </summary>
        public override int GetHashCode()
        {
            return this.address.GetHashCode();
        }

        /// <summary>
        /// Overwrites this instance's settings with those of from, field by field; a null from
        /// leaves everything unchanged. It copies the plaintext credentials but none of the
        /// encrypted arrays. It also leaves cpuCount, uniqueId and vaUuid as they were, so after
        /// the call those fields can differ from the ones in from.
        /// </summary>
        public void Initialize(ServerInfo from)
        {
            if (from != null)
            {
                this.useVA = from.useVA;
                this.vaVmName = from.vaVmName;
                this.vaName = from.vaName;
                this.vaAddress = from.vaAddress;
                // Only the plaintext VA credentials are copied; encryptedVaLogin and its siblings
                // keep their previous values.
                this.vaLogin = from.vaLogin;
                this.vaPassword = from.vaPassword;
                this.vaRootPassword = from.vaRootPassword;

                this.name = from.name;
                this.address = from.address;
                this.agentLogin = from.agentLogin;
                this.agentPassword = from.agentPassword;
                this.esxLogin = from.esxLogin;
                this.esxPassword = from.esxPassword;
                this.port = from.port;
                this.sshPort = from.sshPort;
                this.vmwareSDKPort = from.vmwareSDKPort;
                this.enableVZBoost = from.enableVZBoost;
                this.diskCount = from.diskCount;
            }
        }
    }
}
