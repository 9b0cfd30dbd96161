/*
 * Reads a VMware-style "key = value" configuration file into a VirtualMachineConfiguration. Load
 * opens the file into the shared stream field, then fills scalar settings and adapters through
 * lookups. Each lookup rewinds that stream and scans it line by line, so every lookup is a full
 * pass over the file, and all of them need Load to have opened the stream first. Adapters of each
 * kind are read in three steps. The controller numbers come from keys such as scsi0.present, the
 * device numbers under each controller come from keys such as scsi0:1.present, and the individual
 * keys are then built from those numbers. Failures are logged, not rethrown.
 */
namespace Dravelin.SharedCore.VirtualMachineConfiguration.Store
{
    #region

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    using Dravelin.SharedCore.Common;
    using Dravelin.SharedCore.VirtualMachineConfiguration.Adapters;
    using Dravelin.SharedCore.VirtualMachineConfiguration.Devices;
    using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;

    #endregion

    /// <summary>
    /// The vm ware config reader.
    /// </summary>
    public class VMwareConfigReader : VirtualStoreReader
    {
        #region Fields

        /// <summary>
        ///     The stream.
        /// </summary>
        private StreamReader stream;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VMwareConfigReader"/> class.
        /// </summary>
        /// <param name="configPath">
        /// The config path.
        /// </param>
        public VMwareConfigReader(string configPath)
            : base(configPath, VmKind.VMWare)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The load.
        /// </summary>
        /// <param name="config">
        /// The config.
        /// </param>
        public override void Load(VirtualMachineConfiguration config)
        {
            try
            {
                // FileShare.ReadWrite lets the file be opened even while another process holds it
                // open for writing.
                var fs = new FileStream(this.StorePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // Every later lookup reads through this field, so it must be assigned before any
                // Read or GetPropertyValue call.
                this.stream = new StreamReader(fs, Encoding.UTF8);

                config.Version = ReadVersion();
                config.HardwareVersion = ReadExtendedVersion();
                config.MemorySize = ReadMemory();
                config.GuestOsType = ReadGuestOs();
                config.DisplayName = this.GetPropertyValue(VMwareConfigFormat.DisplayName);
                var cpuCount = this.GetPropertyValue(VMwareConfigFormat.CpuCount);
                // A missing or empty value gives 0 CPUs. A non-numeric value makes Convert.ToInt32
                // throw, which jumps to the catch below with only the earlier settings already
                // filled in.
                config.CpuCount = String.IsNullOrEmpty(cpuCount) ? 0 : Convert.ToInt32(cpuCount);
                {
                    // Each adapter kind is read into its own list and then installed one by one.
                    // Load covers IDE, SCSI, parallel, Ethernet and floppy; the serial and sound
                    // overloads are not called from here.
                    var adapters = new List<IdeAdapter>();
                    this.ReadAdapters(adapters);
                    foreach (var adapter in adapters)
                    {
                        config.InstallAdapter(adapter);
                    }
                }
                {
                    var adapters = new List<ScsiAdapter>();
                    this.ReadAdapters(adapters);
                    foreach (var adapter in adapters)
                    {
                        config.InstallAdapter(adapter);
                    }
                }

                {
                    var adapters = new List<ParallelPortAdapter>();
                    this.ReadAdapters(adapters);
                    foreach (var adapter in adapters)
                    {
                        config.InstallAdapter(adapter);
                    }
                }
                {
                    var adapters = new List<EthernetAdapter>();
                    this.ReadAdapters(adapters);
                    foreach (var adapter in adapters)
                    {
                        config.InstallAdapter(adapter);
                    }
                }
                {
                    var adapters = new List<FloppyAdapter>();
                    this.ReadAdapters(adapters);
                    foreach (var adapter in adapters)
                    {
                        config.InstallAdapter(adapter);
                    }
                }
                this.stream.Close();
            }
            catch (Exception ex)
            {
                // Any exception from opening or parsing ends the load here. Settings and adapters
                // assigned before the failure stay on config.
                Log.Error("Failed to load file", ex);
            }
        }

        public override string ReadGuestOs()
        {
            var property = this.GetPropertyValue("guestOS");
            // An absent key comes back from GetPropertyValue as null and is turned into an empty
            // string here, so callers never receive null.
            return String.IsNullOrEmpty(property) ? String.Empty : property;
        }

        public override void ReadComment(string comment)
        {
            
        }

        #endregion

        #region Methods

        /// <summary>
        /// The get property value.
        /// </summary>
        /// <param name="property">
        /// The property.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string GetPropertyValue(string property)
        {
            // The seek moves the underlying stream, but StreamReader keeps its own buffer.
            // Discarding it is required, or ReadLine would continue from stale buffered text
            // instead of the file start.
            this.stream.BaseStream.Seek(0, SeekOrigin.Begin);
            this.stream.DiscardBufferedData();
            string content;
            while ((content = this.stream.ReadLine()) != null)
            {
                string[] parts;
                parts = content.Split('=');
                // Only the text before the first '=' is the key, compared after trimming. A line
                // without '=' has a single part and is skipped.
                if (parts != null && parts.Length > 1 && parts[0].Trim() == property)
                {
                    // Returns the first match, trimmed and with surrounding quotes removed:
                    // memsize = "1024" gives 1024.
                    return parts[1].Trim().Trim('"');
                }
            }
            // Null means the key is not present in any line. The Read methods map this to an empty
            // string or 0.
            return null;
        }

        /// <summary>
        /// The read version.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string ReadVersion()
        {
            var property = this.GetPropertyValue("config.version");
            return String.IsNullOrEmpty(property) ? String.Empty : property;
        }

        /// <summary>
        /// Загрузить расширенную версию.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string ReadExtendedVersion()
        {
            var property = this.GetPropertyValue("virtualHW.version");
            return String.IsNullOrEmpty(property) ? String.Empty : property;
        }

        /// <summary>
        /// Загрузить размер памяти.
        /// </summary>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public override int ReadMemory()
        {
            var property = this.GetPropertyValue("memsize");
            return String.IsNullOrEmpty(property) ? 0 : Convert.ToInt32(property);
        }

        /// <summary>
        /// В VMWare не обязательно есть контроллер и все его девайсы
        /// по этому я делаю получение номера контроллера, а далее его девайсов
        /// и поэтому большое количество циклов шлю сразу. 
        /// </summary>
        /// <param name="adapterName">
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        private List<int> LoadAdaptersID(string adapterName)
        {
            this.stream.BaseStream.Seek(0, SeekOrigin.Begin);
            this.stream.DiscardBufferedData();
            string content;
            var result = new List<int>();
            while ((content = this.stream.ReadLine()) != null)
            {
                // Matches lines that contain the adapter name anywhere and also contain
                // ".present". One such line per controller or device is enough to find its
                // controller number.
                if (content.IndexOf(adapterName) != -1 && content.IndexOf(".present") != -1)
                {
                    // parse the adaptername, name must be name ? 0 or 1 or 2
                    string[] parts = null;
                    // Device keys look like scsi0:1.present and controller keys like
                    // scsi0.present. Splitting on ':' first or on '.' otherwise leaves "scsi0" as
                    // the first part in both cases.
                    if (content.IndexOf(':') != -1)
                    {
                        parts = content.Split(':');
                    }
                    else
                    {
                        parts = content.Split('.');
                    }

                    // The length of the part with trailing digits removed marks where the number
                    // starts. For "scsi0", TrimEnd leaves "scsi" (4 characters), so Substring(4)
                    // gives "0" and the id is 0. If the first part has no trailing digits, the
                    // empty string makes Convert.ToInt32 throw into the caller's catch.
                    var adapterID = Convert.ToInt32(parts[0].Substring(parts[0].TrimEnd("0123456789".ToCharArray()).Length));

                    // Each controller usually appears on several .present lines, one for itself
                    // and one per device, so ids already in the list are skipped to keep each
                    // controller once.
                    var alreadyListed = false;
                    foreach (var i in result)
                    {
                        if (adapterID == i)
                        {
                            alreadyListed = true;
                        }
                    }

                    if (!alreadyListed)
                    {
                        result.Add(adapterID);
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// The load devices id.
        /// </summary>
        /// <param name="adapterName">
        /// </param>
        /// <param name="adapterKey">
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        private List<int> LoadDevicesID(string adapterName, int adapterKey)
        {
            this.stream.BaseStream.Seek(0, SeekOrigin.Begin);
            this.stream.DiscardBufferedData();
            string content;
            var result = new List<int>();
            while ((content = this.stream.ReadLine()) != null)
            {
                // Requiring ':' limits this to device keys such as ide1:0.present, excluding the
                // controller's own ide1.present line.
                if (content.IndexOf(adapterName) != -1 && content.IndexOf(':') != -1
                    && content.IndexOf(".present") != -1)
                {
                    // parse the adaptername, name must be name ? 0 or 1 or 2
                    var parts = content.Split(':');
                    // The controller number is taken from the text before ':' the same way as in
                    // LoadAdaptersID: "ide1" gives 1.
                    var deviceAdapterID = Convert.ToInt32(parts[0].Substring(parts[0].TrimEnd("0123456789".ToCharArray()).Length));
                    // The length difference between the text after ':' and that text with its
                    // leading digits removed is the digit count. For "0.present = \"TRUE\"", the
                    // digit count is 1, so the device id is "0".
                    var deviceID = Convert.ToInt32(parts[1].Substring(0, parts[1].Length - parts[1].TrimStart("0123456789".ToCharArray()).Length));

                    // Devices belonging to other controllers of the same kind are skipped. Unlike
                    // LoadAdaptersID, no duplicate check is made.
                    if (deviceAdapterID == adapterKey)
                    {
                        result.Add(deviceID);
                    }
                }
            }
            return result;
        }

        public override void ReadAdapters(List<IdeAdapter> adapters)
        {
            try
            {
                // An exception in any step lands in the catch below. Adapters already added to the
                // list stay there, and the remaining controllers are not read.
                var idList = this.LoadAdaptersID("ide");

                foreach (var id in idList)
                {
                    var adapter = new IdeAdapter(id);
                    // Presence is true only for the exact, case-sensitive value TRUE. A missing
                    // key or any other spelling gives false.
                    adapter.Present = this.GetPropertyValue(string.Format("{0}{1}.{2}", "ide", id, "present")) == "TRUE";
                    adapter.LinkedVirtualAdapterName = this.GetPropertyValue(string.Format("{0}{1}.{2}", "ide", id, "virtualDev"));

                    var devices = this.LoadDevicesID("ide", id);

                    foreach (var deviceID in devices)
                    {
                        VirtualDevice device = null;

                        var result = this.GetPropertyValue(string.Format("{0}{1}:{2}.{3}", "ide", id, deviceID, "deviceType"));
                        // Devices whose deviceType contains "cdrom" become CD-ROMs. Every other
                        // device, including one with no deviceType key, is treated as a virtual
                        // disk.
                        if (result != null && result.IndexOf("cdrom") != -1)
                        {
                            device = new CdRom(deviceID);
                        }
                        else
                        {
                            device = new VirtualDisk(deviceID);
                        }

                        // Each device key is built as name, controller id, ':', device id, '.',
                        // setting. For controller 1 and device 0 this gives ide1:0.fileName.
                        device.AbsoluteFilePath = this.GetPropertyValue(string.Format("{0}{1}:{2}.{3}", "ide", id, deviceID, "fileName"));
                        device.Present = this.GetPropertyValue(string.Format("{0}{1}:{2}.{3}", "ide", id, deviceID, "present")) == "TRUE";
                        device.AutoDetect = this.GetPropertyValue(string.Format("{0}{1}:{2}.{3}", "ide", id, deviceID, "autodetect")) == "TRUE";

                        adapter.InstallDevice(device);
                    }
                    // The adapter is added only after all of its devices are installed, so a
                    // failure partway through a controller leaves that controller out.
                    adapters.Add(adapter);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Failed to load adapters", ex);
            }
        }

        public override void ReadAdapters(List<ScsiAdapter> adapters)
        {
            try
            {
                var idList = this.LoadAdaptersID("scsi");

                foreach (var id in idList)
                {
                    var adapter = new ScsiAdapter(id);
                    // The SCSI reading matches the IDE overload step for step, with keys built on
                    // "scsi" instead of "ide", for example scsi0:1.deviceType.
                    adapter.Present = this.GetPropertyValue(string.Format("{0}{1}.{2}", "scsi", id, "present")) == "TRUE";
                    adapter.LinkedVirtualAdapterName = this.GetPropertyValue(string.Format("{0}{1}.{2}", "scsi", id, "virtualDev"));

                    var devices = this.LoadDevicesID("scsi", id);

                    foreach (var deviceID in devices)
                    {
                        VirtualDevice device = null;
                        
                        var result = this.GetPropertyValue(string.Format("{0}{1}:{2}.{3}", "scsi", id, deviceID, "deviceType"));
                        // The same CD-ROM versus disk choice as for IDE applies: only a deviceType
                        // containing "cdrom" gives a CdRom.
                        if (result != null && result.IndexOf("cdrom") != -1)
                        {
                            device = new CdRom(deviceID);
                        }
                        else
                        {
                            device = new VirtualDisk(deviceID);
                        }

                        device.AbsoluteFilePath = this.GetPropertyValue(string.Format("{0}{1}:{2}.{3}", "scsi", id, deviceID, "fileName"));
                        device.Present = this.GetPropertyValue(string.Format("{0}{1}:{2}.{3}", "scsi", id, deviceID, "present")) == "TRUE";
                        device.AutoDetect = this.GetPropertyValue(string.Format("{0}{1}:{2}.{3}", "scsi", id, deviceID, "autodetect")) == "TRUE";

                        adapter.InstallDevice(device);
                    }
                    adapters.Add(adapter);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Failed to load adapters", ex);
            }
        }

        public override void ReadAdapters(List<EthernetAdapter> adapters)
        {
            try
            {
                // Ethernet controllers are found from keys such as ethernet0.present. Only their
                // presence flag and virtualDev value are read onto the adapter.
                var idList = this.LoadAdaptersID("ethernet");

                foreach (var id in idList)
                {
                    var adapter = new EthernetAdapter(id);
                    adapter.Present = this.GetPropertyValue(string.Format("{0}{1}.{2}", "ethernet", id, "present")) == "TRUE";
                    adapter.LinkedVirtualAdapterName = this.GetPropertyValue(string.Format("{0}{1}.{2}", "ethernet", id, "virtualDev"));

                    var devices = this.LoadDevicesID("ethernet", id);

                    foreach (var deviceID in devices)
                    {
                    }
                    adapters.Add(adapter);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Failed to load adapters", ex);
            }
        }

        public override void ReadAdapters(List<FloppyAdapter> adapters)
        {
            try
            {
                // Floppy controllers are found from keys such as floppy0.present, and only their
                // adapter-level presence and virtualDev are read.
                var idList = this.LoadAdaptersID("floppy");

                foreach (var id in idList)
                {
                    var adapter = new FloppyAdapter(id);
                    adapter.Present = this.GetPropertyValue(string.Format("{0}{1}.{2}", "floppy", id, "present")) == "TRUE";
                    adapter.LinkedVirtualAdapterName = this.GetPropertyValue(string.Format("{0}{1}.{2}", "floppy", id, "virtualDev"));

                    var devices = this.LoadDevicesID("floppy", id);

                    foreach (var deviceID in devices)
                    {
                    }
                    adapters.Add(adapter);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Failed to load adapters", ex);
            }
        }

        public override void ReadAdapters(List<ParallelPortAdapter> adapters)
        {
            try
            {
                // Parallel port controllers are found from keys such as parallel0.present, with
                // adapter-level presence and virtualDev read the same way.
                var idList = this.LoadAdaptersID("parallel");

                foreach (var id in idList)
                {
                    var adapter = new ParallelPortAdapter(id);
                    adapter.Present = this.GetPropertyValue(string.Format("{0}{1}.{2}", "parallel", id, "present")) == "TRUE";
                    adapter.LinkedVirtualAdapterName = this.GetPropertyValue(string.Format("{0}{1}.{2}", "parallel", id, "virtualDev"));

                    var devices = this.LoadDevicesID("parallel", id);

                    foreach (var deviceID in devices)
                    {
                    }
                    adapters.Add(adapter);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Failed to load adapters", ex);
            }
        }

        public override void ReadAdapters(List<SerialPortAdapter> adapters)
        {
            try
            {
                // Serial port controllers are found from keys such as serial0.present, with
                // adapter-level presence and virtualDev read the same way.
                var idList = this.LoadAdaptersID("serial");

                foreach (var id in idList)
                {
                    var adapter = new SerialPortAdapter(id);
                    adapter.Present = this.GetPropertyValue(string.Format("{0}{1}.{2}", "serial", id, "present")) == "TRUE";
                    adapter.LinkedVirtualAdapterName = this.GetPropertyValue(string.Format("{0}{1}.{2}", "serial", id, "virtualDev"));

                    var devices = this.LoadDevicesID("serial", id);

                    foreach (var deviceID in devices)
                    {
                    }
                    adapters.Add(adapter);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Failed to load adapters", ex);
            }
        }

        public override void ReadAdapters(List<SoundAdapter> adapters)
        {
            try
            {
                // Sound controllers are found from keys such as sound0.present, with adapter-level
                // presence and virtualDev read the same way.
                var idList = this.LoadAdaptersID("sound");

                foreach (var id in idList)
                {
                    var adapter = new SoundAdapter(id);
                    adapter.Present = this.GetPropertyValue(string.Format("{0}{1}.{2}", "sound", id, "present")) == "TRUE";
                    adapter.LinkedVirtualAdapterName = this.GetPropertyValue(string.Format("{0}{1}.{2}", "sound", id, "virtualDev"));

                    var devices = this.LoadDevicesID("sound", id);

                    foreach (var deviceID in devices)
                    {
                    }
                    adapters.Add(adapter);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Failed to load adapters", ex);
            }
        }
        #endregion
    }
}
