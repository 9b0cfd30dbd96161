/*
 * Tool request codes; GetStatus is 2, then the codes jump to 300 and 301.
 */
namespace Dravelin.SharedCore.Tools
{
	public enum InvToolAskCode
	{
		BreakExecution = 1,
        GetStatus,
        CTRMSkipBadSector = 300,
        CTRMSkipAllBadSectors = 301
	}
}
