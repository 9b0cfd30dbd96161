/*
 * Resource types; Any is 0, and Unknown is -1, outside the defined values.
 */
namespace Dravelin.SharedCore.Net
{
    public enum ResourceType
	{
		Any = 0x00000000,                
        Disk = 0x00000001,
        Print = 0x00000002,
        Reserved = 0x00000008,
        Unknown = -1
	}
}
