/*
 * Display types for NetResource.DisplayType; the values are passed unchanged to native calls.
 */
namespace Dravelin.SharedCore.Net
{
    public enum ResourceDisplayType
    {
        Server = 0x00000002,
        Network = 0x00000006
    }
}
