/*
 * Same pattern as CdRom but for DeviceType.SoundCard: both constructors pin the type, one also
 * forwards a linked key.
 */
using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;

namespace Dravelin.SharedCore.VirtualMachineConfiguration.Devices
{
    public class SoundCard : VirtualDevice
    {
        public SoundCard()
            : base(DeviceType.SoundCard)
        {
        }

        public SoundCard(int linkedKey)
            : base(linkedKey, DeviceType.SoundCard)
        { }
    }
}
