namespace Dravelin.Valmezo.Client.Gui.Misc.Controls
{
	/// <summary>
	/// What the network tree lets the user pick under a computer.
	/// </summary>
	internal enum NetworkTreeMode
	{
		Computers,
		Disks,
		SharedFolders,
		HyperVMachines
	}
}
