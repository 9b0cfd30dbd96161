/*
 * A virtual device whose type is always DeviceType.CdRom; one constructor also forwards a linked
 * key.
 */
using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;

namespace Dravelin.SharedCore.VirtualMachineConfiguration.Devices
{
    public class CdRom : VirtualDevice
    {
        public CdRom()
            : base(DeviceType.CdRom)
        {
        }

        public CdRom(int linkedKey)
            : base(linkedKey, DeviceType.CdRom)
        { }
    }
}
