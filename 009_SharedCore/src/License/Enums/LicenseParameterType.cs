namespace Dravelin.SharedCore.License.Enums
{
	/// <summary>
	/// Index of a parameter in LicenseProtocolResponseLicenseInfo.parameters
	/// (the parameter of RestrictOperationsParameter1 is the first).
	/// </summary>
	public enum LicenseParameterType
	{
		/// <summary>
		/// The value is an index into the parameters array, so it stays 0.
		/// </summary>
		MegabytesPerMachine = 0
	}
}
