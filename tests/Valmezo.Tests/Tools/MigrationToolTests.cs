using System;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Protocols;
using Dravelin.SharedCore.Tools;
using Dravelin.SharedCore.Tools.Implementation.Migration;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Process;
using Xunit;

namespace Valmezo.Tests.Tools
{
	/// <summary>
	/// The migration tool run to its end as a migration task runs it: started from the program folder (the stand-in
	/// tool program), its agent (the vUtils stand-in) asked for its status as the task manager's timer asks, into
	/// the task's progress. (A task manager cannot complete a system's migration here: that needs its image mounted.)
	/// </summary>
	public class MigrationToolTests
	{
		static MigrationToolTests()
		{
			TestApplication.Prepare();
			typeof(InvApplication).GetField("executableDirectory", BindingFlags.NonPublic | BindingFlags.Static)
				.SetValue(null, AppDomain.CurrentDomain.BaseDirectory);
		}

		/// <summary>A task of this computer's Windows XP system volume, and the migration id that the manager makes.</summary>
		private static MigrationTool NewTool(out LogicalDisk system)
		{
			PhysicalDisk disk = new PhysicalDisk("PhysicalDrive0") { LogicalDisks = new LogicalDisksList() };
			system = new LogicalDisk("C:") { FileSystem = "NTFS", Size = 40L << 30, Migrate = true, ContainsOs = true };
			system.OsInfo.Version = OsVersion.WinXP;
			system.OsInfo.WindowsFolder = "WINDOWS";
			disk.LogicalDisks.Add(system);
			InvComputer source = new InvComputer(Dns.GetHostAddresses(Dns.GetHostName())[0].ToString()) { PhysicalDisks = new PhysicalDisksList { disk } };
			source.SystemDisks.Add("C:");
			MigrationTask task = new MigrationTask(MigrationMode.Manual) { SourceServer = source, TargetVMName = "srv01" };
			task.X2VMigrationOptions.AdapterType = AdapterType.Lsi;

			byte[] id = new byte[InvProtocol.SessionIdMaxLength + 1];
			Assert.NotEqual(0, InvProtocol.CreateSessionId(Encoding.ASCII.GetBytes("VCNV-0000"), 0, id, id.Length));
			return new MigrationTool(Encoding.ASCII.GetString(id).TrimEnd('\0'), task);
		}

		/// <summary>Runs the adapter's migration while reading the tool's status into the progress, as the task manager does.</summary>
		private static Exception Run(MigrationTool tool, LogicalDisk system, MigrationProgress progress)
		{
			Exception error = null;
			Thread run = new Thread(delegate()
			{
				try { tool.MigrateAdapter(system); }
				catch (Exception e) { error = e; }
			});
			run.Start();
			while (!run.Join(100))
			{
				var status = tool.GetToolStatus();
				if (status != null)
					progress.UpdateToolProgress(tool.GetToolStatesType(), status);
			}
			return error;
		}

		[Fact]
		public void MigrationToolReportsItsProgressToCompletion()
		{
			LogicalDisk system;
			MigrationTool tool = NewTool(out system);
			MigrationProgress progress = new MigrationProgress();
			progress.AddStates(typeof(MigrationToolState));

			Assert.Null(Run(tool, system, progress));
			foreach (MigrationToolState state in Enum.GetValues(typeof(MigrationToolState)))
			{
				Assert.Equal(100f, progress[state].Percentage);
				Assert.Equal(MigrationProgressItemStatus.Succeeded, progress[state].Status);
			}
			Assert.Null(tool.GetToolStatus());
		}
	}
}
