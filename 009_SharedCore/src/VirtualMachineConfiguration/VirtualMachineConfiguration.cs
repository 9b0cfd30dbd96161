using System.Collections.Generic;
using Dravelin.SharedCore.VirtualMachineConfiguration.Devices;
using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;

namespace Dravelin.SharedCore.VirtualMachineConfiguration
{
    /// <summary>
    /// The configuration of a virtual machine: its name, guest OS, memory and processors, and the adapters
    /// with the devices installed on them. The store writers write it for a target; the store readers load it.
    /// </summary>
    public class VirtualMachineConfiguration
    {
        #region Fields
        private VmKind virtualMachineType;
        private string displayName;
        private string guestOsType;
        private int memorySize;
        private int cpuCount;
        private string version;
        private string hardwareVersion;

        private List<VirtualAdapter> adapters = new List<VirtualAdapter>();
        #endregion

        /// <summary>
        /// Initializes a new instance of VirtualMachineConfiguration.
        /// </summary>
        /// <param name="virtualMachineType">The kind of the virtual machine.</param>
        public VirtualMachineConfiguration(VmKind virtualMachineType)
        {
            this.virtualMachineType = virtualMachineType;
        }

        /// <summary>
        /// Gets the kind of the virtual machine.
        /// </summary>
        public VmKind VirtualMachineType
        {
            get { return virtualMachineType; }
        }

        /// <summary>
        /// Gets or sets the name of the virtual machine.
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        /// <summary>
        /// Gets or sets the guest OS name (one of VMwareConfigFormat.GuestOS).
        /// </summary>
        public string GuestOsType
        {
            get { return guestOsType; }
            set { guestOsType = value; }
        }

        /// <summary>
        /// Gets or sets the memory size in megabytes.
        /// </summary>
        public int MemorySize
        {
            get { return memorySize; }
            set { memorySize = value; }
        }

        /// <summary>
        /// Gets or sets the count of virtual processors.
        /// </summary>
        public int CpuCount
        {
            get { return cpuCount; }
            set { cpuCount = value; }
        }

        /// <summary>
        /// Gets or sets the configuration format version.
        /// </summary>
        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Gets or sets the virtual hardware version.
        /// </summary>
        public string HardwareVersion
        {
            get { return hardwareVersion; }
            set { hardwareVersion = value; }
        }

        /// <summary>
        /// Gets the virtual disks installed on all the adapters, in the order of the adapters and of their devices.
        /// </summary>
        public List<VirtualDisk> VirtualDisks
        {
            // Each call builds a new list, so changes to it do not reach the configuration. Its
            // order follows adapter install order, then the adapter's device order.
            get
            {
                List<VirtualDisk> disks = new List<VirtualDisk>();
                foreach (VirtualAdapter adapter in this.adapters)
                {
                    foreach (VirtualDevice dev in adapter.GetDevices(DeviceType.VirtualDisk))
                    {
                        // This assumes every device reported as DeviceType.VirtualDisk is a
                        // VirtualDisk instance; any other throws InvalidCastException.
                        disks.Add((VirtualDisk)dev);
                    }
                }

                return disks;
            }
        }

        /// <summary>
        /// Installs an adapter; an adapter with the key -1 gets the next key of its type.
        /// </summary>
        /// <param name="adapter">VirtualAdapter object.</param>
        public void InstallAdapter(VirtualAdapter adapter)
        {
            // The key is one past the highest key among adapters of the same type, so gaps are not
            // reused: keys 0 and 2 give 3. With none installed it is 0.
            if (adapter.LinkedKey == -1)
            {
                int key = 0;
                foreach (VirtualAdapter installed in this.GetAdapters(adapter.Type))
                {
                    if (installed.LinkedKey >= key)
                    {
                        key = installed.LinkedKey + 1;
                    }
                }

                adapter.LinkedKey = key;
            }

            // Explicit keys are not checked, so two adapters of one type can share a key. Install
            // order sets the order of GetAdapters and VirtualDisks.
            this.adapters.Add(adapter);
        }

        /// <summary>
        /// Returns the installed adapters of a type.
        /// </summary>
        /// <param name="type">The adapter type.</param>
        /// <returns>A list of VirtualAdapter objects.</returns>
        public List<VirtualAdapter> GetAdapters(AdapterType type)
        {
            // This is a new list, empty when no adapter of the type is installed.
            List<VirtualAdapter> result = new List<VirtualAdapter>();
            foreach (VirtualAdapter adapter in this.adapters)
            {
                if (adapter.Type == type)
                {
                    result.Add(adapter);
                }
            }

            return result;
        }
    }
}
