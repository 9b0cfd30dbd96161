namespace Dravelin.Valmezo.Client.Common.Objects.Linux
{
	/// <summary>
	/// The severity of a status that the PPSD daemon reports. A status is a hexadecimal code ("0x40000001");
	/// its severity is the first member, in the order below, whose <see cref="LinuxErrorSeverityAttribute"/> bits it has.
	/// The status "0" is <see cref="Information"/>.
	/// </summary>
	public enum LinuxErrorSeverity
	{
		/// <summary>
		/// The daemon cannot go on.
		/// </summary>
		[LinuxErrorSeverity(0x80000000)]
		Critical,
		/// <summary>
		/// The command has failed.
		/// </summary>
		[LinuxErrorSeverity(0x40000000)]
		Error,
		/// <summary>
		/// The command has been carried out with a warning.
		/// </summary>
		[LinuxErrorSeverity(0x20000000)]
		Warning,
		/// <summary>
		/// The command has been carried out.
		/// </summary>
		[LinuxErrorSeverity(0x10000000)]
		Information,
		/// <summary>
		/// A status with none of the bits above.
		/// </summary>
		[LinuxErrorSeverity(0)]
		Unknown
	}
}
