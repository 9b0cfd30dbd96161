using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using Dravelin.SharedCore.VirtualMachineConfiguration.Adapters;
using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Utils;

using RemoteControllUtils;

namespace Dravelin.SharedCore.VirtualMachineConfiguration.Store
{
    /// <summary>
    /// Base class for Virtual storages therefor used Bridge design pattern. 
    /// </summary>
	public abstract class VirtualStore
	{
        /// <summary>
        /// Both fields are set once by the constructor and exposed read-only.
        /// </summary>
        private string storePath;
        private VmKind attachmentMachineKind;

        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualStore"/> class.
        /// </summary>
        /// <param name="configPath">The config path.</param>
        /// <param name="attachmentMachineKind">Kind of the attachment machine.</param>
        public VirtualStore(string configPath, VmKind attachmentMachineKind)
		{
			this.storePath = configPath;
            this.attachmentMachineKind = attachmentMachineKind;
        }

        public VmKind AttachmentMachineKind
        {
            // The kind is fixed by the concrete reader or writer class, not taken from the path.
            get { return attachmentMachineKind; }
        }

        /// <summary>
        /// Gets the store path.
        /// </summary>
        /// <value>The store path.</value>
        public string StorePath
		{
            get { return storePath; }
		}
	}

    /// <summary>
    /// This class is base for store writer objects.
    /// </summary>
	public abstract class VirtualStoreWriter : VirtualStore
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualStoreWriter"/> class.
        /// </summary>
        /// <param name="storePath">The store path.</param>
        /// <param name="kind">The virtual machine type.</param>
        public VirtualStoreWriter(string storePath, VmKind kind) : base(storePath, kind)
        {
        }

        /// <summary>
        /// Prepares the stream.
        /// </summary>
        /// <param name="writingStream">The writing stream.</param>
        public virtual void PrepareStream(System.IO.Stream writingStream)
        {
        }

        /// <summary>
        /// Closes the stream.
        /// </summary>
        public virtual void CloseStream()
        {
        }

        /// <summary>
        /// Stores the specified config.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <param name="overwrite">if set to <c>true</c> [overwrite].</param>
        public virtual void Store(VirtualMachineConfiguration config, bool overwrite)
		{
		}

        /// <summary>
        /// Stores the specified config.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <param name="overwrite">if set to <c>true</c> [overwrite].</param>
        /// <param name="writingStream">The writing stream.</param>
        public virtual void Store(VirtualMachineConfiguration config, bool overwrite, StreamWriter writingStream)
        {
        }

        /// <summary>
        /// Stores the specified config.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <param name="overwrite">if set to <c>true</c> [overwrite].</param>
        /// <param name="esx">The ESX.</param>
        /// <returns></returns>
        public virtual KeyValuePair<string, string> Store(VirtualMachineConfiguration config, bool overwrite, ESXRemoteController esx)
        {
            // Every member of this base is an empty virtual, so a writer that does not override
            // one silently writes nothing for it. Here the result is a default pair whose key and
            // value are both null.
            return new KeyValuePair<string,string>();
        }

        /// <summary>
        /// Stores the specified config.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <param name="overwrite">if set to <c>true</c> [overwrite].</param>
        /// <param name="si">The server info.</param>
        public virtual void Store(VirtualMachineConfiguration config, bool overwrite, ServerInfo si)
        {
        }

        /// <summary>
        /// Writes the comment.
        /// </summary>
        /// <param name="comment">The comment.</param>
        public virtual void WriteComment(string comment)
        {
        }

        /// <summary>
        /// Writes the version.
        /// </summary>
        /// <param name="version">The version.</param>
        public virtual void WriteVersion(string version)
        {
        }

        /// <summary>
        /// Writes the extended version.
        /// </summary>
        /// <param name="version">The version.</param>
        public virtual void WriteExtendedVersion(string version)
        {
        }

        /// <summary>
        /// Writes the guest os.
        /// </summary>
        /// <param name="osname">The osname.</param>
        public virtual void WriteGuestOs(string osname)
        {
        }

        /// <summary>
        /// Writes the amount memory.
        /// </summary>
        /// <param name="size">The size.</param>
        public virtual void WriteMemory(int size)
        {
        }

        /// <summary>
        /// Writes the CPU count.
        /// </summary>
        /// <param name="count">The count.</param>
        public virtual void WriteCPUs(int count)
        {
        }

        /// <summary>
        /// Writes the adapter.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public virtual void WriteAdapter(IdeAdapter adapter)
        {
        }

        /// <summary>
        /// Writes the adapter.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public virtual void WriteAdapter(ScsiAdapter adapter)
        {
        }

        /// <summary>
        /// Writes the adapter.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public virtual void WriteAdapter(EthernetAdapter adapter)
        {
        }

        /// <summary>
        /// Writes the adapter.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public virtual void WriteAdapter(FloppyAdapter adapter)
        {
        }

        /// <summary>
        /// Writes the adapter.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public virtual void WriteAdapter(ParallelPortAdapter adapter)
        {
        }

        /// <summary>
        /// Writes the adapter.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public virtual void WriteAdapter(SerialPortAdapter adapter)
        {
        }

        /// <summary>
        /// Writes the adapter.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public virtual void WriteAdapter(SoundAdapter adapter)
        {
        }

    }

    /// <summary>
    /// This class is base for store writer objects. StoreReader use for loading configuration.
    /// </summary>
    /// <example>
    /// VirtualStoreReader stream = new VirtualStoreReader(path);
    /// VirtualMachineConfiguration configuration = new VirtualMachineConfiguration();
    /// stream.Load(configuration);
    /// </example>
    public abstract class VirtualStoreReader : VirtualStore
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualStoreReader"/> class.
        /// </summary>
        /// <param name="storePath">The store path.</param>
        /// <param name="kind">The virtual machine type.</param>
        public VirtualStoreReader(string storePath, VmKind kind) : base(storePath, kind)
		{
		}

        /// <summary>
        /// Loads the specified config.
        /// </summary>
        /// <param name="config">The config.</param>
        public virtual void Load(VirtualMachineConfiguration config)
		{
		}

        /// <summary>
        /// Reads the comment.
        /// </summary>
        /// <param name="comment">The comment.</param>
        public virtual void ReadComment(string comment)
        {
        }
        
        /// <summary>
        /// Gets the guest os.
        /// </summary>
        /// <returns></returns>
		public virtual string ReadGuestOs()
		{
            // The base readers return an empty string, which is also what VirtualPCConfigReader
            // returns for a missing node.
            return string.Empty;
		}

        /// <summary>
        /// Reads the version.
        /// </summary>
        /// <returns></returns>
        public virtual string ReadVersion()
        {
            return string.Empty;
        }

        /// <summary>
        /// Reads the extended version.
        /// </summary>
        /// <returns></returns>
        public virtual string ReadExtendedVersion()
        {
            return string.Empty;
        }

        /// <summary>
        /// Reads the memory.
        /// </summary>
        /// <returns></returns>
        public virtual int ReadMemory()
        {
            // The default memory size for a store that gives none. VirtualPCConfigReader falls
            // back to it when ram_size is missing or empty.
            return 256;
        }

        /// <summary>
        /// Reads the adapters.
        /// </summary>
        /// <param name="adapters">The adapters.</param>
        public virtual void ReadAdapters(List<IdeAdapter> adapters)
        {
        }

        /// <summary>
        /// Reads the adapters.
        /// </summary>
        /// <param name="adapters">The adapters.</param>
        public virtual void ReadAdapters(List<ScsiAdapter> adapters)
        {
        }

        /// <summary>
        /// Reads the adapters.
        /// </summary>
        /// <param name="adapters">The adapters.</param>
        public virtual void ReadAdapters(List<EthernetAdapter> adapters)
        {
        }

        /// <summary>
        /// Reads the adapters.
        /// </summary>
        /// <param name="adapters">The adapters.</param>
        public virtual void ReadAdapters(List<FloppyAdapter> adapters)
        {
        }

        /// <summary>
        /// Reads the adapters.
        /// </summary>
        /// <param name="adapters">The adapters.</param>
        public virtual void ReadAdapters(List<ParallelPortAdapter> adapters)
        {
        }

        /// <summary>
        /// Reads the adapters.
        /// </summary>
        /// <param name="adapters">The adapters.</param>
        public virtual void ReadAdapters(List<SerialPortAdapter> adapters)
        {
        }

        /// <summary>
        /// Reads the adapters.
        /// </summary>
        /// <param name="adapters">The adapters.</param>
        public virtual void ReadAdapters(List<SoundAdapter> adapters)
        {
        }
    }

    /// <summary>
    /// Element names and values for Virtual PC files. The reader and writer both build their paths
    /// from these arrays, so renaming an entry changes both sides together. The arrays are public
    /// static and not readonly, so any code in the assembly can replace or change them.
    /// </summary>
    internal class VirtualPCConfigFormat
    {
        // Element path
        public static string[] RootPath = new string[] { "preferences" };

        public static string[] VersionPath = new string[] { "version" };
        public static string[] StandardVersion = new string[] { "standard" };

        public static string[] HardwarePath = new string[] { "hardware" };
        public static string[] PropertiesPath = new string[] { "properties" };
        public static string[] IntegrationPath = new string[] { "integration" };
        public static string[] SettingsPath = new string[] { "settings" };

        /// <summary>
        /// Two levels: memory holds ram_size.
        /// </summary>
        public static string[] MemorySizePath = new string[] { "memory", "ram_size" };
        public static string[] PciBusPath = new string[] { "pci_bus" };
        public static string[] IdeAdapterPath = new string[] { "ide_adapter" };
        public static string[] EthernetAdapterPath = new string[] { "ethernet_adapter" };

        // Values
        public enum DriveType : int
		{
            /// <summary>
            /// Written as integers into drive_type. The reader tests only for cdrom and treats
            /// every other number as a disk.
            /// </summary>
            harddisk = 1,
            cdrom = 2
		} 

        /// <summary>
        /// Written when the configuration's kind is not declared after VirtualPC or it has no
        /// version.
        /// </summary>
        public const string DefaultVersion = "2.0";
        /// <summary>
        /// Written under the same condition, for the hardware version.
        /// </summary>
        public const string DefaultHwVersion = "0001.0000.0000";
        
        // Attributes names
		public const string AttributeId = "id";
		public const string AttributeType = "type";
        public const string HwVersion = "virtualHW.version";
        public const string GuestOSInfo = "guestOS";
        public const string MemAllowAutoScaleDown = "MemAllowAutoScaleDown";
        public const string DisplayName = "displayName";

		public const string SimpleFormat = "{0} = \"{1}\"";

		public const string IdeAdapter = "ide_controller";
		public const string ScsiAdapter = "scsi";
        public const string FloppyAdapter = "floppy";
        public const string EthernetAdapter = "ethernet";
        public const string SerialAdapter = "serial";
        public const string ParallelAdapter = "parallel";
        public const string SoundAdapter = "serial";
        public const string UsbAdapter = "usb";



        // Disk properties
		public const string VirtualDevProperty = "virtualDev";
		public const string PresentProperty = "present";
		public const string FileNameProperty = "fileName";
		public const string DeviceTypeProperty = "deviceType";
		public const string RedoProperty = "redo";
		public const string AutodetectProperty = "autodetect";
		public const string StartConnectedProperty = "startConnected";
	}
	/// <summary>
	/// Factory class for creating reading or writing expected store. That class uses the store path to locate proper
	/// implementation.
	/// </summary>
    /// <example>
    /// VirtualMachineConfiguration configuration = new VirtualMachineConfiguration();
    /// VirtualStoreReader storeReader StoreFactory.CreateStoreReader(Path.Combine(path, config));
    /// try {
    ///    storeReader.Load(configuration);
    /// } catch(Exception ex) {
    ///    Console.WriteLine("Error occured"+ex.ToString());
    /// }
    /// </example>
    /// <example>
    /// VirtualMachineConfiguration configuration = new VirtualMachineConfiguration();
    /// VirtualStoreWriter storeWriter StoreFactory.CreateStoreWriter(Path.Combine(path, "YourFileName.xxx"));
    /// try {
    ///    storeWriter.Store(configuration);
    /// } catch(Exception ex) {
    ///    Console.WriteLine("Error occured"+ex.ToString());
    /// }
    /// </example>
	public class StoreFactory
	{
        /// <summary>
        /// Creates the store reader.
        /// </summary>
        /// <param name="storePath">The store path.</param>
        /// <returns></returns>
        public static VirtualStoreReader CreateStoreReader(string storePath)
		{
            // Only VirtualPC and VMWare have readers; every other kind, Xen and Esx included,
            // gives null, so callers must check the result.
            VmKind machineKind = GetVmType(storePath);
            if (machineKind == VmKind.VirtualPC)
            {
                return new VirtualPCConfigReader(storePath);
            }
            else if (machineKind == VmKind.VMWare)
            {
                return new VMwareConfigReader(storePath);
            }
            return null;
        }

        /// <summary>
        /// Creates the store writer.
        /// </summary>
        /// <param name="storePath">The store path.</param>
        /// <returns></returns>
        public static VirtualStoreWriter CreateStoreWriter(string storePath)
		{
            // Writers exist for VirtualPC, VMWare, Xen and Esx; Uncknown gives null.
            VmKind machineKind = GetVmType(storePath);
            if (machineKind == VmKind.VirtualPC)
            {
                return new VirtualPCConfigWriter(storePath);
            }
            if (machineKind == VmKind.VMWare)
            {
                return new VMwareConfigWriter(storePath);
            }
            else if (machineKind == VmKind.Xen)
            {
                return new XenConfigWriter(storePath);
            } else if (machineKind == VmKind.Esx)
            {
                return new EsxConfigWriter(storePath);
            }

            return null;
		}


        /// <summary>
        /// Determines the vm type by the config path.
        /// </summary>
        /// <param name="configPath">Path of the config.</param>
        /// <returns></returns>
        public static VmKind GetVmType(string configPath)
        {
            // Extension checks come first, so a URL whose last segment carries a known extension
            // is classified by extension, not as ESX.
            string fileExtension = Path.GetExtension(configPath);
            if (!string.IsNullOrEmpty(fileExtension))
            {
                // GetExtension keeps the leading dot: "vms\machine.cfg" gives ".cfg", which is
                // compared as "cfg". The comparison is ordinal and case-sensitive, so "CFG" would
                // not match "cfg".
                string ext = fileExtension.Substring(1);// remove dot simbol.
                if (ext == AttributesExtractor.GetConfigFileExtension(VmKind.VirtualPC))
                {
                    return VmKind.VirtualPC;
                }
                if (ext == AttributesExtractor.GetConfigFileExtension(VmKind.VMWare))
                {
                    return VmKind.VMWare;
                }
                if (ext == AttributesExtractor.GetConfigFileExtension(VmKind.Xen))
                {
                    return VmKind.Xen;
                }
            }

            Regex esxLink = new Regex(@"^https://(.)+/sdk");
            if(esxLink.Match(configPath).Success) {
                return VmKind.Esx;
            }

            // Returned for a path that fits no rule; both factories turn it into null.
            return VmKind.Uncknown;
        }
    }
}
