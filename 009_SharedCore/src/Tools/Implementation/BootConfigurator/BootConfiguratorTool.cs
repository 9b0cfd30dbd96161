using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Utils;

namespace Dravelin.SharedCore.Tools.Implementation.BootConfigurator
{
	/// <summary>
	/// Runs the boot configurator (<c>BootConfigurator.exe</c> with the PXE boot files) on the source machine of a
	/// cold migration: the machine's next boot starts the PE system, which announces itself to this computer with
	/// the given id, and the autologon account of the task is kept for the boot back into the machine's own system.
	/// </summary>
	public class BootConfiguratorTool : InvTool
	{
		private readonly MigrationTask task;

		/// <summary>
		/// Initializes a new instance of the <see cref="BootConfiguratorTool"/> class.
		/// </summary>
		/// <param name="migrationId">The migration id.</param>
		/// <param name="task">The task.</param>
		public BootConfiguratorTool(string migrationId, MigrationTask task) :
			base(new InvToolSettings(InvUtility.BootConfiguratorTool, migrationId, task.SourceServer), InvApplication.ProductActivator)
		{
			this.task = task;
		}

		/// <summary>
		/// Configures the source machine to boot the PE system once.
		/// </summary>
		/// <param name="pxeMachineId">The id that the PE system announces itself with.</param>
		public void BootConfigure(string pxeMachineId)
		{
			CommandLineBuilder builder = new CommandLineBuilder();
			builder.AppendParamKey("configure");
			builder.AppendParam("id", pxeMachineId);
			// Autologon credentials are passed only when the task has an autologon login.
			if (task.AutoLogonLogin != null)
			{
				builder.AppendParam("u", task.AutoLogonUser);
				builder.AppendParam("p", task.AutoLogonPassword);
				if (task.AutoLogonLogin.Username.Contains(@"\"))
					builder.AppendParam("d", task.AutoLogonDomain);
			}
			// The tool runs on the task's source server, the machine that is to boot the PE
			// system.
			LaunchRemoteTool(task.SourceServer, builder.ToString());
		}
	}
}
