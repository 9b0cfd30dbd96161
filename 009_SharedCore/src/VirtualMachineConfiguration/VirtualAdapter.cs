using System;
using System.Collections;
using Dravelin.SharedCore.Common;
using System.Collections.Generic;
using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;

namespace Dravelin.SharedCore.VirtualMachineConfiguration
{
    /// <summary>
    /// This is the left over class of the configuration file hierarchy.
    /// The Adapter abstract class provides configuration handling of the
    /// adapter section of the configuration file.
    /// Among the functionality provided are:
    /// 1) Validation of device manipulation.
    /// 2) Concrete device management (Installation/Uninstallation).
    /// </summary>
    public abstract class VirtualAdapter
    {
        #region Fields
        /// <summary>
        /// Maps each DeviceType to the last key handed out for that type. Uninstalling never
        /// releases a key, and keys preset by the caller are not recorded here.
        /// </summary>
        private Hashtable devKeys = new Hashtable();
        /// <summary>
        /// InstallDevice compares this against the count of devices of every type together.
        /// </summary>
        private int maxCountDevices = 256;

        private AdapterType type;

        private string linkedVirtualAdapterName;
        private int linkedKey;
        private bool present;

        private List<VirtualDevice> devices;
        #endregion

        /// <summary>
        /// Initializes a new instance of VirtualAdapter.
        /// </summary>
        /// <param name="type">AdapterType of the concrete adapter.</param>
        /// <param name="linkedKey">The adapter key.</param>
        public VirtualAdapter(AdapterType type, int linkedKey)
        {
            this.type = type;
            this.linkedKey = linkedKey;

            this.devices = new List<VirtualDevice>();
        }

        /// <summary>
        /// Returns the AdapterType of the adapter.
        /// </summary>
        public AdapterType Type
        {
            get
            {
                return this.type;
            }
        }

        /// <summary>
        /// Gets or sets the adapter key.
        /// </summary>
        public int LinkedKey
        {
            get
            {
                return this.linkedKey;
            }
            set
            {
                this.linkedKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the should-be-installed property of the adapter.
        /// If true it means the adapter will be identified by VMware Workstation when the VM is started.
        /// </summary>
        public bool Present
        {
            get
            {
                return this.present;
            }
            set
            {
                this.present = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum device count the adapter can have per concrete type.
        /// </summary>
        /// <remarks>
        /// For example, the value for the IdeController is 1(per concrete type).
        /// </remarks>
        public virtual int MaxCountDevices
        {
            // Virtual so concrete adapters can replace the default limit of 256.
            get
            {
                return this.maxCountDevices;
            }
        }

        /// <summary>
        /// Gets or sets the adapter name.
        /// It is used to determine the adapter to which the current adapter is linked to.
        /// </summary>
        public string LinkedVirtualAdapterName
        {
            get
            {
                return this.linkedVirtualAdapterName;
            }
            set
            {
                this.linkedVirtualAdapterName = value;
            }
        }

        /// <summary>
        /// Installs a VirtualDevice to the Adapter.
        /// </summary>
        /// <param name="dev">VirtualDevice object.</param>
        /// <returns>The VirtualDevice key position.</returns>
        public int InstallDevice(VirtualDevice dev)
        {
            // The count is checked first, so InstallConcreteDevice is not called on a full
            // adapter. A full adapter and a rejected device throw the same exception.
            if (this.devices.Count >= this.MaxCountDevices || !this.InstallConcreteDevice(dev))
            {
                throw new Common.InvValidationException("VirtualAdapter_OverflowDevices");
            }

            // -1 marks a device with no key yet. Any other key is kept as given, with no duplicate
            // check.
            if (dev.LinkedKey == -1)
            {
                // For three devices of one type the keys are 0, 1 and 2. A key is consumed only
                // after the install checks pass.
                dev.LinkedKey = this.GetDeviceKey(dev.Type);
            }

            this.devices.Add(dev);
            return dev.LinkedKey;
        }

        /// <summary>
        /// Uninstalls a device.
        /// </summary>
        /// <param name="dev">VirtualDevice object.</param>
        public void UninstallDevice(VirtualDevice dev)
        {
            // If the concrete adapter refuses, the device stays installed and no error is raised.
            // Removing a device that is not in the list does nothing.
            if (this.UninstallConcreteDevice(dev))
            {
                this.devices.Remove(dev);
            }
        }

        /// <summary>
        /// Returns a VirtualDevice according to its type and key.
        /// </summary>
        /// <param name="type">DeviceType of the device.</param>
        /// <param name="key">The device key.</param>
        /// <returns>A object of the type VirtualDevice</returns>
        public VirtualDevice GetDevice(DeviceType type, int key)
        {
            // Returns the first match in installation order, or null when none matches.
            foreach (VirtualDevice dev in this.devices)
            {
                if (dev.Type == type && dev.LinkedKey == key)
                    return dev;
            }

            return null;
        }

        private int GetDeviceKey(DeviceType type)
        {
            if (!this.devKeys.Contains(type))
            {
                // The first request for a type stores and returns 0.
                this.devKeys.Add(type, 0);
            }
            else
            {
                int key = (int)this.devKeys[type];
                // Later requests return one more than the last key, so a key freed by uninstall is
                // not given out again.
                this.devKeys[type] = ++key;
                return key;
            }

            return (int)this.devKeys[type];
        }

        /// <summary>
        /// Returns all he devices of a certain type that are installed on the adapter.
        /// </summary>
        /// <param name="type">The devicetype.</param>
        /// <returns>A list of VirtualDevice objects.</returns>
        public List<VirtualDevice> GetDevices(DeviceType type)
        {
            // A new list each call. Adding to or removing from it leaves the adapter unchanged,
            // though the device objects are shared.
            List<VirtualDevice> devices = new List<VirtualDevice>();
            foreach (VirtualDevice dev in this.devices)
            {
                if (dev.Type == type)
                {
                    devices.Add(dev);
                }
            }

            return devices;
        }

        /// <summary>
        /// Controls the installation of concrete devices.
        /// </summary>
        /// <param name="dev">VirtualDevice object.</param>
        /// <returns>A bool representing the Installation status.</returns>
        protected abstract bool InstallConcreteDevice(VirtualDevice dev);

        /// <summary>
        /// Controls the uninstallation of concrete devices.
        /// </summary>
        /// <param name="dev">VirtualDevice object.</param>
        /// <returns>A bool representing the Uninstallation status.</returns>
        protected abstract bool UninstallConcreteDevice(VirtualDevice dev);
    }
}
