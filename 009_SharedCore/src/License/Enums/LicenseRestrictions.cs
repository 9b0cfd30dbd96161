/*
 * License limits, each a single bit so that they combine with |. The enum has no [Flags], so
 * ToString prints a combined value as a number.
 */
namespace Dravelin.SharedCore.License.Enums
{
	public enum LicenseRestrictions
	{
		RestrictTimePeriod = 0x00000001,
		RestrictSourceSystemsCount = 0x00000002,
		TrialLicense = 0x00000004,		
		/// <summary>
		/// Counter restrictions take bits 8 to 15, one per counter; for example, counter 3 is bit 8
		/// + (3 - 1) = 10, which is 0x400.
		/// </summary>
		RestrictOperationsCount1 = 0x00000100,
        RestrictOperationsCount2 = 0x00000200,
        RestrictOperationsCount3 = 0x00000400,
        RestrictOperationsCount4 = 0x00000800,
        RestrictOperationsCount5 = 0x00001000,
        RestrictOperationsCount6 = 0x00002000,
        RestrictOperationsCount7 = 0x00004000,
        RestrictOperationsCount8 = 0x00008000,
		/// <summary>
		/// Parameter restrictions take bits 16 to 23 in the same way; bits 3 to 7 are not used.
		/// </summary>
		RestrictOperationsParameter1 = 0x00010000,
		RestrictOperationsParameter2 = 0x00020000,
		RestrictOperationsParameter3 = 0x00040000,
		RestrictOperationsParameter4 = 0x00080000,
		RestrictOperationsParameter5 = 0x00100000,
		RestrictOperationsParameter6 = 0x00200000,
		RestrictOperationsParameter7 = 0x00400000,
		RestrictOperationsParameter8 = 0x00800000
	}
}
