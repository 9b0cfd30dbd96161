/*
 * Internal adapter kinds, visible only inside this assembly; IDE is 0.
 */
namespace Dravelin.SharedCore.VirtualMachineConfiguration.Enums
{
    enum VirtualLinkedAdapterType
    {
        IDE,
        LSILogic,
        BusLogic
    }
}
