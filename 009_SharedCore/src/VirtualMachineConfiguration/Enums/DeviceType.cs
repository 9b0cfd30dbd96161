/*
 * Virtual machine device kinds numbered 0 to 6; VirtualDisk is the default.
 */
namespace Dravelin.SharedCore.VirtualMachineConfiguration.Enums
{
    public enum DeviceType
    {
        VirtualDisk,
        CdRom,
        Floppy,
        NetworkCard,
        SoundCard,
        ComDevice,
        LptDevice
    }
}
