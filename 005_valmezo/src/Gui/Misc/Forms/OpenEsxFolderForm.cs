using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.Valmezo.Client.Gui.Common.Forms;

namespace Dravelin.Valmezo.Client.Gui.Misc.Forms
{
	/// <summary>
	/// Picks the datastore of an ESX server that a task (or one volume of it) is converted to, and the raw
	/// device (RDM) it may use: the <see cref="HmbESXBrowserForm"/> on the server's agent.
	/// </summary>
	internal class OpenEsxFolderForm : HmbESXBrowserForm
	{
		/// <summary>
		/// Connects to the server and shows its datastores, with the task's raw device selected.
		/// </summary>
		/// <exception cref="Dravelin.SharedCore.Common.InvException">The server or its datastores cannot be reached.</exception>
		public OpenEsxFolderForm(ServerInfo server, MigrationTask task)
			: base(server.Address, server.AgentLogin, server.AgentPassword, server.Port)
		{
			// ServerInformation is assigned before SetData, in the same order as the other
			// constructor.
			ServerInformation = server;
			// SetData selects the raw device recorded in the task.
			SetData(task);
		}

		/// <summary>
		/// Connects to the server and shows its datastores, with the volume's raw device selected.
		/// </summary>
		/// <exception cref="Dravelin.SharedCore.Common.InvException">The server or its datastores cannot be reached.</exception>
		public OpenEsxFolderForm(ServerInfo server, LogicalDisk disk)
			: base(server.Address, server.AgentLogin, server.AgentPassword, server.Port)
		{
			// The volume constructor keeps the same order: server first, then the data to select.
			ServerInformation = server;
			SetData(disk);
		}
	}
}
