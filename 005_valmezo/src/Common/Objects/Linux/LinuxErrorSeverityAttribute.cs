using System;

namespace Dravelin.Valmezo.Client.Common.Objects.Linux
{
	/// <summary>
	/// Gives a member of <see cref="LinuxErrorSeverity"/> the bits of a PPSD status code that mean that severity.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public sealed class LinuxErrorSeverityAttribute : Attribute
	{
		private uint status;

		/// <summary>
		/// Initializes a new instance of the <see cref="LinuxErrorSeverityAttribute"/> class.
		/// </summary>
		/// <param name="status">The bits of a status code that mean the severity.</param>
		public LinuxErrorSeverityAttribute(uint status)
		{
			this.status = status;
		}

		/// <summary>
		/// Gets the bits of a status code that mean the severity.
		/// </summary>
		public uint Status
		{
			get { return status; }
		}
	}
}
