using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;

namespace Dravelin.SharedCore.VirtualMachineConfiguration.Devices
{
    /// <summary>
    /// Disk device. Both constructors fix the type to VirtualDisk. The ESX writer uses the linked
    /// key as the disk's unit number on its controller.
    /// </summary>
    public class VirtualDisk : VirtualDevice
    {
        private string blockDevice;

        public VirtualDisk()
            : base(DeviceType.VirtualDisk)
        {
        }

        public VirtualDisk(int linkedKey)
            : base(linkedKey, DeviceType.VirtualDisk)
        { }

        /// <summary>
        /// Gets and sets the block device behind the disk (on XenServer the uuid of its VDI).
        /// </summary>
        public string BlockDevice
        {
            get { return blockDevice; }
            set { blockDevice = value; }
        }
    }
}
