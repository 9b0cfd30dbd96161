namespace Dravelin.Valmezo.Client.Gui.Main.Migration.BatchMode
{
	/// <summary>
	/// Unit of the synchronization interval of a recurrent batch task.
	/// </summary>
	internal enum TimeUnit
	{
		/// <summary>
		/// The members take the values 0, 1 and 2 in this order.
		/// </summary>
		Minutes,
		Hours,
		Days
	}
}
