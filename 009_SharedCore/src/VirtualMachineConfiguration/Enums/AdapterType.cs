/*
 * Virtual machine adapter kinds numbered 0 to 7; Ide is the default.
 */
namespace Dravelin.SharedCore.VirtualMachineConfiguration.Enums
{
    public enum AdapterType
    {
        Ide,
        Scsi,
        Floppy,
        Ethernet,
        Sound,
        Serial,
        Parallel,
        Usb
    }
}
