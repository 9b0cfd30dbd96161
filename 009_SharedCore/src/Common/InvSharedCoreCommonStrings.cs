namespace Dravelin.SharedCore.Common
{
	/// <summary>
	/// Messages of SharedCore that the product's own code shows too (the strings
	/// <c>InvSharedCoreCommonStrings_{name}</c> of SharedCore).
	/// </summary>
	public static class InvSharedCoreCommonStrings
	{
		/// <summary>
		/// Gets the message shown when the licence does not allow a cold migration.
		/// </summary>
		public static string ColdMigrationLicenseError
		{
			// Looks up "InvSharedCoreCommonStrings_ColdMigrationLicenseError" in this assembly's
			// Strings resources. If the entry is missing, an ArgumentException is thrown.
			get { return Translator.GetString(typeof(InvSharedCoreCommonStrings), "ColdMigrationLicenseError"); }
		}

		/// <summary>
		/// Gets the message shown when a virtual machine of the task's name already exists on the target server.
		/// </summary>
		public static string SchedulerErrorVMExists
		{
			// Key is "InvSharedCoreCommonStrings_SchedulerErrorVMExists"; it follows the same
			// lookup rules.
			get { return Translator.GetString(typeof(InvSharedCoreCommonStrings), "SchedulerErrorVMExists"); }
		}
	}
}
