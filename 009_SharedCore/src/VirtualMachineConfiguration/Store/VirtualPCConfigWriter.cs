/*
 * Writes a VirtualMachineConfiguration as an indented XML file at StorePath, creating or replacing
 * that file. Store controls the whole document: it opens nested element paths taken from
 * VirtualPCConfigFormat, calls the Write* overrides to fill them, and closes each path after its
 * contents. The writer field is created inside Store, so the Write* methods only produce output
 * while a Store call is in progress.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;
using Dravelin.SharedCore.VirtualMachineConfiguration.Adapters;

namespace Dravelin.SharedCore.VirtualMachineConfiguration.Store
{
    public class VirtualPCConfigWriter : VirtualStoreWriter
    {
        private XmlWriter writer;

        public VirtualPCConfigWriter(string configPath)
            : base(configPath, VmKind.VirtualPC)
        {
        }

        /// <summary>
        /// Writes one start element per name, in array order, so each name nests inside the one
        /// before it. ClosePath must later receive the same array so the elements balance.
        /// </summary>
        private void OpenPath(string[] nodePath)
        {
            foreach (string element in nodePath)
            {
                writer.WriteStartElement(element);
            }
        }

        /// <summary>
        /// Ignores the names and writes one end element per entry, closing whatever elements are
        /// innermost. The output is only correct if OpenPath and ClosePath calls are properly
        /// nested.
        /// </summary>
        private void ClosePath(string[] nodePath)
        {
            foreach (string element in nodePath)
            {
                writer.WriteEndElement();
            }
        }

        public override void Store(VirtualMachineConfiguration config, bool overwrite)
        {
            try
            {
                // An unknown machine type returns before the writer is created, so no file is
                // written.
                if (config.VirtualMachineType == VmKind.Uncknown) return;

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "    ";

                this.writer = XmlWriter.Create(this.StorePath, settings);

                OpenPath(VirtualPCConfigFormat.RootPath);

                // The configuration's own version is written only when it is non-null and the
                // machine type's enum value is greater than VirtualPC; otherwise the format's
                // default is written.
                if (config.VirtualMachineType > VmKind.VirtualPC && config.Version != null)
                {
                    WriteVersion(config.Version);
                }
                else
                {
                    WriteVersion(VirtualPCConfigFormat.DefaultVersion);
                }

                // From here the elements follow this order: memory; then the PCI bus, which holds
                // the IDE adapters and then the Ethernet adapters with their count; then the
                // extended version block. All of them sit inside the hardware path.
                OpenPath(VirtualPCConfigFormat.HardwarePath);

                WriteMemory(config.MemorySize);

                OpenPath(VirtualPCConfigFormat.PciBusPath);

                OpenPath(VirtualPCConfigFormat.IdeAdapterPath);

                List<VirtualAdapter> ideAdapters = config.GetAdapters(AdapterType.Ide);
                foreach (VirtualAdapter adapter in ideAdapters)
                {
                    WriteAdapter(adapter as IdeAdapter);
                }

                ClosePath(VirtualPCConfigFormat.IdeAdapterPath);

                OpenPath(VirtualPCConfigFormat.EthernetAdapterPath);

                List<VirtualAdapter> ethernetAdapters = config.GetAdapters(AdapterType.Ethernet);

                // The count element is written before the individual ethernet_controller elements,
                // inside the same Ethernet path.
                WriteCountNetworkAdapters(ethernetAdapters.Count);

                foreach (VirtualAdapter adapter in ethernetAdapters)
                {
                    WriteAdapter(adapter as EthernetAdapter);
                }

                ClosePath(VirtualPCConfigFormat.EthernetAdapterPath);

                ClosePath(VirtualPCConfigFormat.PciBusPath);

                if (config.VirtualMachineType > VmKind.VirtualPC && config.HardwareVersion != null)
                {
                    WriteExtendedVersion(config.HardwareVersion);
                }
                else
                {
                    WriteExtendedVersion(VirtualPCConfigFormat.DefaultHwVersion);
                }

                ClosePath(VirtualPCConfigFormat.HardwarePath);

                ClosePath(VirtualPCConfigFormat.RootPath);

                // Flush and Close run only when every step has succeeded. On an exception, the
                // error is logged and rethrown to the caller.
                this.writer.Flush();
                this.writer.Close();
            }
            catch (Exception e)
            {
                Log.Error("Failed to store configuration", e);
                throw e;
            }
        }

        public override void WriteGuestOs(string osname)
        {
        }

        public override void WriteComment(string comment)
        {
        }

        /// <summary>
        /// The type="string" attribute goes on the innermost element of VersionPath, because an
        /// attribute attaches to the most recently opened element.
        /// </summary>
        public override void WriteVersion(string version)
        {
            OpenPath(VirtualPCConfigFormat.VersionPath);
            writer.WriteAttributeString("type", "string");
            writer.WriteString(version);
            ClosePath(VirtualPCConfigFormat.VersionPath);
        }

        /// <summary>
        /// Writes a standard element containing a fixed name string and the given version, each
        /// marked type="string".
        /// </summary>
        public override void WriteExtendedVersion(string version)
        { 
            writer.WriteStartElement("standard");
            {
                writer.WriteStartElement("name");
                writer.WriteAttributeString("type", "string");
                writer.WriteString("Virtual PC 2007");
                writer.WriteEndElement();

                writer.WriteStartElement("version");
                writer.WriteAttributeString("type", "string");
                writer.WriteString(version);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes size unchanged as an integer-typed value at MemorySizePath.
        /// </summary>
        public override void WriteMemory(int size)
        {
            OpenPath(VirtualPCConfigFormat.MemorySizePath);
            writer.WriteAttributeString("type", "integer");
            writer.WriteValue(size);
            ClosePath(VirtualPCConfigFormat.MemorySizePath);
        }
      
        /// <summary>
        /// Emits one ide_controller element whose id is the adapter's LinkedKey. Its CD-ROM devices
        /// are listed before its virtual disks, whatever their original order.
        /// </summary>
        public override void WriteAdapter(IdeAdapter adapter)
        {
            writer.WriteStartElement("ide_controller");
            writer.WriteAttributeString("id", Convert.ToString(adapter.LinkedKey));

            List<VirtualDevice> devices = adapter.GetDevices(DeviceType.CdRom);
            foreach (VirtualDevice device in devices)
            {
                WriteIdeDevice(device);
            }

            devices = adapter.GetDevices(DeviceType.VirtualDisk);
            foreach (VirtualDevice device in devices)
            {
                WriteIdeDevice(device);
            }

            writer.WriteEndElement();
        }
        /// <summary>
        /// Each device becomes a location element containing its drive type, written as the integer
        /// value of a DriveType member, and its absolute and relative paths.
        /// </summary>
        private void WriteIdeDevice(VirtualDevice dev)
        {
            writer.WriteStartElement("location");
            writer.WriteAttributeString("id", Convert.ToString(dev.LinkedKey));

            writer.WriteStartElement("drive_type");
            writer.WriteAttributeString("type", "integer");
            {
                writer.WriteValue((int)(dev.Type == DeviceType.CdRom ? VirtualPCConfigFormat.DriveType.cdrom : VirtualPCConfigFormat.DriveType.harddisk));
            }
            writer.WriteEndElement(); 

            writer.WriteStartElement("pathname");
            {
                writer.WriteStartElement("absolute");
                writer.WriteAttributeString("type", "string");
                // Every occurrence of "vmdk" in the path is replaced with "vhd", so
                // "D:\vm\disk.vmdk" becomes "D:\vm\disk.vhd" and a folder named "vmdk_files"
                // becomes "vhd_files". A null path is written as an empty string.
                writer.WriteString(dev.AbsoluteFilePath != null ? dev.AbsoluteFilePath.Replace("vmdk", "vhd") : "");
                writer.WriteEndElement();

                writer.WriteStartElement("relative");
                writer.WriteAttributeString("type", "string");
                writer.WriteString(dev.RelativeFilePath != null ? dev.RelativeFilePath.Replace("vmdk", "vhd") : "");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        private void WriteEthernetDevice(VirtualDevice dev)
        {
        }

        private void WriteCountNetworkAdapters(int count)
        {
            writer.WriteStartElement("controller_count");
            writer.WriteAttributeString("type", "integer");
            writer.WriteString( Convert.ToString(count));        
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the same ide_controller element as the IdeAdapter overload, so a SCSI adapter
        /// written through here appears in the file as an IDE controller.
        /// </summary>
        public override void WriteAdapter(ScsiAdapter adapter)
        {
            writer.WriteStartElement("ide_controller");
            writer.WriteAttributeString("id", Convert.ToString(adapter.LinkedKey));

            List<VirtualDevice> devices = adapter.GetDevices(DeviceType.CdRom);
            foreach (VirtualDevice device in devices)
            {
                WriteIdeDevice(device);
            }
            
            devices = adapter.GetDevices(DeviceType.VirtualDisk);
            foreach (VirtualDevice device in devices)
            {
                WriteIdeDevice(device);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Only the controller's id is written; the element has no children.
        /// </summary>
        public override void WriteAdapter(EthernetAdapter adapter)
        {
            writer.WriteStartElement("ethernet_controller");
            writer.WriteAttributeString("id", Convert.ToString(adapter.LinkedKey));
            writer.WriteEndElement();
        }

        public override void WriteAdapter(FloppyAdapter adapter)
        {
        }

        public override void WriteAdapter(ParallelPortAdapter adapter)
        {
        }

        public override void WriteAdapter(SerialPortAdapter adapter)
        {
        }

        public override void WriteAdapter(SoundAdapter adapter)
        {
        }
    }
}
