/*
 * Writes a virtual machine configuration as lines of a .vmx file. Store(config, overwrite) opens
 * the file at the store path and hands a UTF-8 writer to the stream overload, which keeps it in
 * the stream field. Every Write method writes through that field, so each one needs an earlier
 * Store call to have set it. Lines go out in a fixed order: encoding, version, hardware version,
 * display name, guest OS, memory, CPUs, then adapters grouped by type. Adapter and device keys are
 * built from the format strings of VMwareConfigFormat, using the LinkedKey of the adapter and of
 * the device.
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
    using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;

    #endregion

    /// <summary>
    /// The vm ware config writer: writes the configuration as a .vmx file in the keys of <see cref="VMwareConfigFormat"/>,
    /// as <see cref="VMwareConfigReader"/> reads it back.
    /// </summary>
    public class VMwareConfigWriter : VirtualStoreWriter
    {
        #region Fields

        /// <summary>
        ///     The stream.
        /// </summary>
        private StreamWriter stream;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VMwareConfigWriter"/> class.
        /// </summary>
        /// <param name="configPath">
        /// The config path.
        /// </param>
        public VMwareConfigWriter(string configPath)
            : base(configPath, VmKind.VMWare)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes the configuration to the store path; an existing file is replaced only when overwrite is set.
        /// </summary>
        public override void Store(VirtualMachineConfiguration config, bool overwrite)
        {
            // Any failure is logged and rethrown unchanged, so callers still see the original
            // exception.
            try
            {
                // FileMode.Create truncates an existing file. FileMode.CreateNew throws an
                // IOException when the file exists, so with overwrite false an existing file is
                // left untouched.
                using (var fs = new FileStream(this.StorePath, overwrite ? FileMode.Create : FileMode.CreateNew))
                {
                    // UTF8Encoding(false) writes no byte order mark. The stream overload flushes
                    // before the using block disposes fs, so every buffered line reaches the file.
                    this.Store(config, overwrite, new StreamWriter(fs, new UTF8Encoding(false)));
                }
            }
            catch (Exception e)
            {
                Log.Error("Failed to store configuration", e);
                throw;
            }
        }

        /// <summary>
        /// Writes the configuration to the writing stream and flushes it.
        /// </summary>
        public override void Store(VirtualMachineConfiguration config, bool overwrite, StreamWriter writingStream)
        {
            // The private write helpers use this field; a later Store call replaces it with its
            // own writer.
            this.stream = writingStream;

            this.WriteProperty(".encoding", "UTF-8");
            // A null or empty version falls back to the format's default; the hardware version on
            // the next line is handled the same way.
            this.WriteVersion(string.IsNullOrEmpty(config.Version) ? VMwareConfigFormat.DefaultVersion : config.Version);
            this.WriteExtendedVersion(string.IsNullOrEmpty(config.HardwareVersion) ? VMwareConfigFormat.DefaultHwVersion : config.HardwareVersion);
            // Only null leaves out the display name; an empty name is still written as an empty
            // value.
            if (config.DisplayName != null)
            {
                this.WriteProperty(VMwareConfigFormat.DisplayName, config.DisplayName);
            }

            this.WriteGuestOs(config.GuestOsType);
            this.WriteMemory(config.MemorySize);
            this.WriteCPUs(config.CpuCount);

            // Each group depends on GetAdapters returning instances of the matching adapter class,
            // since the as cast yields null for any other type. Groups are written in this order:
            // IDE, SCSI, Ethernet, floppy, parallel, serial.
            foreach (var adapter in config.GetAdapters(AdapterType.Ide))
            {
                this.WriteAdapter(adapter as IdeAdapter);
            }

            foreach (var adapter in config.GetAdapters(AdapterType.Scsi))
            {
                this.WriteAdapter(adapter as ScsiAdapter);
            }

            foreach (var adapter in config.GetAdapters(AdapterType.Ethernet))
            {
                this.WriteAdapter(adapter as EthernetAdapter);
            }

            foreach (var adapter in config.GetAdapters(AdapterType.Floppy))
            {
                this.WriteAdapter(adapter as FloppyAdapter);
            }

            foreach (var adapter in config.GetAdapters(AdapterType.Parallel))
            {
                this.WriteAdapter(adapter as ParallelPortAdapter);
            }

            foreach (var adapter in config.GetAdapters(AdapterType.Serial))
            {
                this.WriteAdapter(adapter as SerialPortAdapter);
            }

            // The writer is flushed but not closed; whoever passed it in still owns it.
            this.stream.Flush();
        }

        public override void WriteVersion(string version)
        {
            this.WriteProperty(VMwareConfigFormat.Version, version);
        }

        public override void WriteExtendedVersion(string version)
        {
            this.WriteProperty(VMwareConfigFormat.HwVersion, version);
        }

        /// <summary>
        /// Writes the guest OS; a name that is not one of <see cref="VMwareConfigFormat.GuestOS"/> is written as other.
        /// </summary>
        public override void WriteGuestOs(string osname)
        {
            // Enum.IsDefined with a string is case-sensitive, so a name that differs from an enum
            // member only in case is written as other.
            if (string.IsNullOrEmpty(osname) || !Enum.IsDefined(typeof(VMwareConfigFormat.GuestOS), osname))
            {
                osname = VMwareConfigFormat.GuestOS.other.ToString();
            }

            this.WriteProperty(VMwareConfigFormat.GuestOSInfo, osname);
        }

        public override void WriteMemory(int size)
        {
            this.WriteProperty(VMwareConfigFormat.MemorySize, Convert.ToString(size));
        }

        public override void WriteCPUs(int count)
        {
            this.WriteProperty(VMwareConfigFormat.CpuCount, Convert.ToString(count));
        }

        public override void WriteAdapter(IdeAdapter adapter)
        {
            this.WriteControllerAdapter(VMwareConfigFormat.IdeAdapter, adapter);
        }

        public override void WriteAdapter(ScsiAdapter adapter)
        {
            this.WriteControllerAdapter(VMwareConfigFormat.ScsiAdapter, adapter);
        }

        public override void WriteAdapter(EthernetAdapter adapter)
        {
            this.WriteAdapterHeader(VMwareConfigFormat.EthernetAdapter, adapter);
            // Ethernet adds only the start-connected flag after the common header; NetworkName and
            // Connected produce no lines here.
            this.WriteAdapterProperty(VMwareConfigFormat.EthernetAdapter, adapter, VMwareConfigFormat.StartConnectedProperty, ToFlag(adapter.StartConnected));
        }

        public override void WriteAdapter(FloppyAdapter adapter)
        {
            this.WriteAdapterHeader(VMwareConfigFormat.FloppyAdapter, adapter);
        }

        public override void WriteAdapter(ParallelPortAdapter adapter)
        {
            this.WriteAdapterHeader(VMwareConfigFormat.ParallelAdapter, adapter);
        }

        public override void WriteAdapter(SerialPortAdapter adapter)
        {
            this.WriteAdapterHeader(VMwareConfigFormat.SerialAdapter, adapter);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Flags are written in upper case, as TRUE or FALSE.
        /// </summary>
        private static string ToFlag(bool value)
        {
            return value ? "TRUE" : "FALSE";
        }

        private void WriteProperty(string property, string value)
        {
            this.stream.WriteLine(VMwareConfigFormat.SimpleFormat, property, value);
        }

        private void WriteAdapterProperty(string adapterName, VirtualAdapter adapter, string property, string value)
        {
            this.stream.WriteLine(VMwareConfigFormat.AdapterFormat, adapterName, adapter.LinkedKey, property, value);
        }

        /// <summary>
        /// The present flag is always written; the virtualDev key appears only when the adapter
        /// names a linked virtual adapter.
        /// </summary>
        private void WriteAdapterHeader(string adapterName, VirtualAdapter adapter)
        {
            this.WriteAdapterProperty(adapterName, adapter, VMwareConfigFormat.PresentProperty, ToFlag(adapter.Present));
            if (adapter.LinkedVirtualAdapterName != null)
            {
                this.WriteAdapterProperty(adapterName, adapter, VMwareConfigFormat.VirtualDevProperty, adapter.LinkedVirtualAdapterName);
            }
        }

        /// <summary>
        /// Writes a disk controller with its CD-ROMs and disks.
        /// </summary>
        private void WriteControllerAdapter(string adapterName, VirtualAdapter adapter)
        {
            this.WriteAdapterHeader(adapterName, adapter);

            // All CD-ROMs are written before all disks, whatever order the adapter holds them in.
            var devices = new List<VirtualDevice>(adapter.GetDevices(DeviceType.CdRom));
            devices.AddRange(adapter.GetDevices(DeviceType.VirtualDisk));
            foreach (var dev in devices)
            {
                this.WriteDeviceProperty(adapterName, adapter, dev, VMwareConfigFormat.PresentProperty, ToFlag(dev.Present));
                if (dev.Type == DeviceType.CdRom)
                {
                    // A CD-ROM with a file path becomes cdrom-image and one without becomes
                    // cdrom-raw. For example, a drive with an ISO path writes cdrom-image followed
                    // by a fileName line.
                    this.WriteDeviceProperty(adapterName, adapter, dev, VMwareConfigFormat.DeviceTypeProperty, dev.AbsoluteFilePath != null ? "cdrom-image" : "cdrom-raw");
                    this.WriteDeviceProperty(adapterName, adapter, dev, VMwareConfigFormat.AutodetectProperty, ToFlag(dev.AutoDetect));
                }

                // The file name is written for disks and image-backed CD-ROMs alike.
                if (dev.AbsoluteFilePath != null)
                {
                    this.WriteDeviceProperty(adapterName, adapter, dev, VMwareConfigFormat.FileNameProperty, dev.AbsoluteFilePath);
                }
            }
        }

        private void WriteDeviceProperty(string adapterName, VirtualAdapter adapter, VirtualDevice dev, string property, string value)
        {
            // Device keys combine the adapter name, the adapter's LinkedKey and the device's
            // LinkedKey, so two devices on one adapter need different LinkedKey values to get
            // separate keys.
            this.stream.WriteLine(VMwareConfigFormat.DeviceFormat, adapterName, adapter.LinkedKey, dev.LinkedKey, property, value);
        }

        #endregion
    }
}
