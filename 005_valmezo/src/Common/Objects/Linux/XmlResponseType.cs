namespace Dravelin.Valmezo.Client.Common.Objects.Linux
{
	/// <summary>
	/// The kinds of message that the PPSD daemon sends back, named by the root element of the message.
	/// </summary>
	public enum XmlResponseType
	{
		/// <summary>
		/// No message yet.
		/// </summary>
		Noninitialized,
		/// <summary>
		/// "ack": the command has been received.
		/// </summary>
		Ack,
		/// <summary>
		/// "status": the command has been carried out; the message holds its status and description.
		/// </summary>
		Status,
		/// <summary>
		/// "progress-migration": how far the migration has got, in percents.
		/// </summary>
		ProgressTicker,
		/// <summary>
		/// "alert": the session has failed; the message holds the description.
		/// </summary>
		Alert
	}
}
