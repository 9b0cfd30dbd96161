/*
 * Opens a virtual machine configuration file and records how it can be worked with. The
 * constructor asks StoreFactory for a reader and a writer. With both, it loads a
 * VirtualMachineConfiguration and sets VirtualMachine mode. Otherwise a recognised disk file
 * extension selects SingleDisk mode, and anything else stays Invalid with no configuration loaded.
 */
using System.Collections.Generic;
using System.IO;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.VirtualMachineConfiguration.Store;

namespace Dravelin.SharedCore.VirtualMachineConfiguration
{

    public class VirtualMachine
    {
        // Fields
        VirtualMachineConfiguration configuration;

        VirtualStoreReader reader;

        VirtualStoreWriter writer;

        string configPath;
        List<LogicalDisk> guestDisks = new List<LogicalDisk>();
        WorkMode workerMode = WorkMode.Invalid;

        // Construction
        public VirtualMachine(string configPath)
        {
            this.configPath = configPath;

            reader = StoreFactory.CreateStoreReader(configPath);

            writer = StoreFactory.CreateStoreWriter(configPath);

            // Both objects are required; a path that yields only one of them is handled like a
            // file with no store.
            if (reader != null && writer != null)
            {
                this.configuration = new VirtualMachineConfiguration(reader.AttachmentMachineKind);

                reader.Load(configuration);

                workerMode = WorkMode.VirtualMachine;
            }
            else
            {
                // Path.GetExtension keeps the dot, so "image.abc" gives ".abc", which is trimmed
                // to "abc" before a case-sensitive comparison with the extensions returned for
                // VMWare and VirtualPC.
                string ext = System.IO.Path.GetExtension(configPath);
                if (!string.IsNullOrEmpty(ext))
                {
                    ext = ext.Substring(1);
                    if (ext == AttributesExtractor.GetFileExtension(Enums.VmKind.VMWare)  ||
                        ext == AttributesExtractor.GetFileExtension(Enums.VmKind.VirtualPC) )
                    {
                        workerMode = WorkMode.SingleDisk;
                    }
                }
            }
        }

        // Operations
        // Command
        internal enum CreateDisk
        {
            New,
            Existing,
            Physically
        }
        internal enum NetworkConnection
        {
            NotConnected,
            Internal,
            External
        }
        public enum WorkMode
        {
            Invalid,
            VirtualMachine,
            SingleDisk
        }

        /// <summary>
        /// A null argument falls back to the writer opened in the constructor; when neither exists,
        /// nothing is written.
        /// </summary>
        private void SaveConfiguration(VirtualStoreWriter writer)
        {
            VirtualStoreWriter toStore = writer != null ? writer : this.writer;

            if (toStore != null)
                toStore.Store(configuration, true);
        }

        // Properties
        public WorkMode WorkerMode
        {
            get { return workerMode; }
        }

        public string ConfigPath
        {
            get { return configPath; }
        }

        internal List<LogicalDisk> GuestDisks
        {
            get { return guestDisks; }
        }

        /// <summary>
        /// configuration stays null in SingleDisk and Invalid modes unless a caller assigns one
        /// here.
        /// </summary>
        public VirtualMachineConfiguration Configuration
        {
            get { return configuration; }
            set { configuration = value; }
        }
    }
}
