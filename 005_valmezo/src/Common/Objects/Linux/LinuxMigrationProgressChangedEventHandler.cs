namespace Dravelin.Valmezo.Client.Common.Objects.Linux
{
	/// <summary>
	/// Handles the progress that the PPSD daemon reports for a Linux migration.
	/// </summary>
	/// <param name="sender">The protocol that has received the progress.</param>
	/// <param name="e">The tool states and the status of the migration.</param>
	public delegate void LinuxMigrationProgressChangedEventHandler(object sender, LinuxMigrationProgressChangedEventArgs e);
}
