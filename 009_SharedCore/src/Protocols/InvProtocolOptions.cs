/*
 * Options numbered 0 to 2, not bits; DefaultProtocolOptions is an alias for WaitIfServerOffline,
 * which is 1.
 */
namespace Dravelin.SharedCore.Protocols
{
    public enum InvProtocolOptions
    {
        ExitIfServerNotReady,
        WaitIfServerOffline,
        WriteDetailedLog,
        DefaultProtocolOptions = WaitIfServerOffline
    }
}
