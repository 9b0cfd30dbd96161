using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.Valmezo.Client.Gui.Common.Forms;

namespace Dravelin.Valmezo.Client.Gui.Misc.Forms
{
	/// <summary>
	/// Picks the storage repository of a XenServer that a task is converted to: the
	/// <see cref="HmbXENBrowserForm"/> on the server's agent.
	/// </summary>
	internal class OpenXenFolderForm : HmbXENBrowserForm
	{
		/// <summary>
		/// Connects to the server and shows its storage repositories.
		/// </summary>
		/// <exception cref="Dravelin.SharedCore.Common.InvException">The server or its storage cannot be reached.</exception>
		public OpenXenFolderForm(ServerInfo server, MigrationTask task)
			: base(server.Address, server.AgentLogin, server.AgentPassword, server.Port)
		{
			// ServerInformation is assigned before InitForm, the same order the ESX form uses
			// before SetData.
			ServerInformation = server;
			InitForm();
		}
	}
}
