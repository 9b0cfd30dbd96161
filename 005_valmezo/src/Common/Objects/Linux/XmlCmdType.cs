namespace Dravelin.Valmezo.Client.Common.Objects.Linux
{
	/// <summary>
	/// The commands of the PPSD XML protocol. An incoming message names its command in the "command" element
	/// ("reserve-vd", "start-grab", ...), which is read without its dashes and without regard to case.
	/// </summary>
	public enum XmlCmdType
	{
		/// <summary>
		/// No command yet, or a message that answers none.
		/// </summary>
		Noninitialized,
		/// <summary>
		/// "open": opens a session for the target virtual machine.
		/// </summary>
		Open,
		/// <summary>
		/// "close": closes the session.
		/// </summary>
		Close,
		/// <summary>
		/// "reserve-vd": creates a virtual disk and attaches it to the virtual appliance.
		/// </summary>
		Reservevd,
		/// <summary>
		/// "release-vd": detaches a virtual disk from the virtual appliance.
		/// </summary>
		Releasevd,
		/// <summary>
		/// "start-grab": starts the capture of the source.
		/// </summary>
		Startgrab,
		/// <summary>
		/// "grab-completed": the capture has ended.
		/// </summary>
		Grabcompleted,
		/// <summary>
		/// "start-processing": starts the processing of the captured disks.
		/// </summary>
		Startprocessing,
		/// <summary>
		/// "cancel": cancels the session.
		/// </summary>
		Cancel
	}
}
