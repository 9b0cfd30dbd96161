namespace Dravelin.SharedCore.License.Enums
{
	/// <summary>
	/// Index of a counter in LicenseProtocolResponseLicenseInfo.counters and countersInitial
	/// (the counter of RestrictOperationsCount1 is the first).
	/// </summary>
	public enum LicenseCounterType
	{
		/// <summary>
		/// Values are indexes into the counter arrays. Renumbering changes which counter is read.
		/// </summary>
		NumberOfMachines = 0,
		NumberOfCPU = 1
	}
}
