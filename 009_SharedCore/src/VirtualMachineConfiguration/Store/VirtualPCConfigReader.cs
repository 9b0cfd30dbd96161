/*
 * Loads a Virtual PC XML configuration file into a VirtualMachineConfiguration. Load parses the
 * file at StorePath into the document field and then calls the Read methods, which query that
 * document with absolute paths that MakePath joins from VirtualPCConfigFormat parts. Version
 * strings and memory size go straight onto the configuration, while IDE and Ethernet controllers
 * are first gathered into lists and then installed one by one. The Read methods need Load to have
 * filled the document first, and any failure inside Load is logged and rethrown.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;
using Dravelin.SharedCore.VirtualMachineConfiguration.Adapters;
using Dravelin.SharedCore.VirtualMachineConfiguration.Devices;

namespace Dravelin.SharedCore.VirtualMachineConfiguration.Store
{
    /// <summary>
    /// Reads a Virtual PC .vmc file as VirtualPCConfigWriter writes it.
    /// </summary>
    public class VirtualPCConfigReader : VirtualStoreReader
    {
        /// <summary>
        /// Parsed XML of the last file loaded; it is replaced on each Load and queried by every
        /// Read method.
        /// </summary>
        private XmlDocument document;

        public VirtualPCConfigReader(string configPath)
            : base(configPath, VmKind.VirtualPC)
        {
        }

        /// <summary>
        /// Flattens the part arrays in order and joins them under a leading slash, so {"a","b"} and
        /// {"c"} give "/a/b/c".
        /// </summary>
        private static string MakePath(params string[][] nodePaths)
        {
            List<string> elements = new List<string>();
            foreach (string[] nodePath in nodePaths)
            {
                elements.AddRange(nodePath);
            }
            return "/" + string.Join("/", elements.ToArray());
        }

        /// <summary>
        /// A missing node gives an empty string, the same as a present but empty element, which is
        /// why ReadMemory tests for null or empty.
        /// </summary>
        private string ReadValue(string path)
        {
            XmlNode node = document.SelectSingleNode(path);
            return node != null ? node.InnerText : string.Empty;
        }

        public override void Load(VirtualMachineConfiguration config)
        {
            try
            {
                this.document = new XmlDocument();
                // FileMode.Open fails when the file does not exist; the stream is closed before
                // any value is read from the parsed document.
                using (FileStream fs = new FileStream(this.StorePath, FileMode.Open, FileAccess.Read))
                {
                    this.document.Load(fs);
                }

                config.Version = ReadVersion();
                config.HardwareVersion = ReadExtendedVersion();
                config.MemorySize = ReadMemory();

                // Adapters keep the keys read from their id attributes, because InstallAdapter
                // assigns a new key only to an adapter whose key is -1, so only an id of -1 in the
                // file is renumbered.
                List<IdeAdapter> ideAdapters = new List<IdeAdapter>();
                ReadAdapters(ideAdapters);
                foreach (IdeAdapter adapter in ideAdapters)
                {
                    config.InstallAdapter(adapter);
                }

                List<EthernetAdapter> ethernetAdapters = new List<EthernetAdapter>();
                ReadAdapters(ethernetAdapters);
                foreach (EthernetAdapter adapter in ethernetAdapters)
                {
                    config.InstallAdapter(adapter);
                }
            }
            catch (Exception e)
            {
                Log.Error("Failed to load configuration", e);
                // A bare throw rethrows the same exception, with its original stack trace, after
                // the log entry.
                throw;
            }
        }

        public override string ReadVersion()
        {
            return ReadValue(MakePath(VirtualPCConfigFormat.RootPath, VirtualPCConfigFormat.VersionPath));
        }

        public override string ReadExtendedVersion()
        {
            return ReadValue(MakePath(VirtualPCConfigFormat.RootPath, VirtualPCConfigFormat.HardwarePath,
                VirtualPCConfigFormat.StandardVersion, VirtualPCConfigFormat.VersionPath));
        }

        public override int ReadMemory()
        {
            string size = ReadValue(MakePath(VirtualPCConfigFormat.RootPath, VirtualPCConfigFormat.HardwarePath,
                VirtualPCConfigFormat.MemorySizePath));
            // An absent or empty memory element falls back to base.ReadMemory(); text such as
            // "512" becomes 512, while non-numeric text makes Convert.ToInt32 throw.
            return string.IsNullOrEmpty(size) ? base.ReadMemory() : Convert.ToInt32(size);
        }

        public override void ReadAdapters(List<IdeAdapter> adapters)
        {
            string path = MakePath(VirtualPCConfigFormat.RootPath, VirtualPCConfigFormat.HardwarePath,
                VirtualPCConfigFormat.PciBusPath, VirtualPCConfigFormat.IdeAdapterPath) + "/ide_controller";
            foreach (XmlElement controller in document.SelectNodes(path))
            {
                // The id attribute becomes the adapter key; an element without one yields an empty
                // string, which Convert.ToInt32 rejects, so Load fails.
                IdeAdapter adapter = new IdeAdapter(Convert.ToInt32(controller.GetAttribute(VirtualPCConfigFormat.AttributeId)));
                adapter.Present = true;

                foreach (XmlElement location in controller.SelectNodes("location"))
                {
                    int key = Convert.ToInt32(location.GetAttribute(VirtualPCConfigFormat.AttributeId));
                    // Each location needs a numeric drive_type child: the cdrom value creates a
                    // CdRom and every other value a VirtualDisk, both keyed by the location's id.
                    int driveType = Convert.ToInt32(location.SelectSingleNode("drive_type").InnerText);

                    VirtualDevice device;
                    if (driveType == (int)VirtualPCConfigFormat.DriveType.cdrom)
                    {
                        device = new CdRom(key);
                    }
                    else
                    {
                        device = new VirtualDisk(key);
                    }
                    device.Present = true;
                    device.AbsoluteFilePath = ReadPathName(location, "absolute");
                    device.RelativeFilePath = ReadPathName(location, "relative");

                    adapter.InstallDevice(device);
                }
                adapters.Add(adapter);
            }
        }

        private static string ReadPathName(XmlElement location, string kind)
        {
            XmlNode node = location.SelectSingleNode("pathname/" + kind);
            // Unlike ReadValue, an absent node or an empty one gives null rather than an empty
            // string, so the device's file path stays unset.
            return node == null || node.InnerText.Length == 0 ? null : node.InnerText;
        }

        public override void ReadAdapters(List<EthernetAdapter> adapters)
        {
            string path = MakePath(VirtualPCConfigFormat.RootPath, VirtualPCConfigFormat.HardwarePath,
                VirtualPCConfigFormat.PciBusPath, VirtualPCConfigFormat.EthernetAdapterPath) + "/ethernet_controller";
            foreach (XmlElement controller in document.SelectNodes(path))
            {
                // Only the id is read from an Ethernet controller; each one is marked present and
                // gets no further settings.
                EthernetAdapter adapter = new EthernetAdapter(Convert.ToInt32(controller.GetAttribute(VirtualPCConfigFormat.AttributeId)));
                adapter.Present = true;
                adapters.Add(adapter);
            }
        }
    }
}
