using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.License;
using Dravelin.SharedCore.License.Enums;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Protocols;
using Dravelin.SharedCore.Tools.Implementation.Capture;
using Dravelin.SharedCore.Tools.Implementation.Migration;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Process;
using Xunit;

namespace Valmezo.Tests.Tools
{
	/// <summary>
	/// A migration task run as the client's manager runs it: the capture tool and the migration tool started from
	/// the program folder (the stand-in tool programs), their agents (the vUtils stand-in) read by the manager's
	/// status timer into the task's progress; a stop part way; a licence service that refuses. The manager cannot
	/// complete a system's migration here (that needs its image mounted), so the migration tool's run to its end
	/// is read as the manager's timer reads it.
	/// </summary>
	public class MigrationToolsTests
	{
		/// <summary>The client's manager, as far as these runs need it.</summary>
		private class TaskManager : BaseMigrationTaskManager
		{
			/// <summary>
			/// Set only by EndMigration; Run waits on it, so a run that never reaches EndMigration
			/// fails after 60 seconds instead of hanging.
			/// </summary>
			public readonly ManualResetEvent Ended = new ManualResetEvent(false);

			public TaskManager(MigrationTask task) : base(task, null, null)
			{
			}

			/// <summary>
			/// Completing a system's migration needs its image mounted, so the end only signals
			/// Ended and leaves the task's status as the run set it.
			/// </summary>
			protected override void EndMigration()
			{
				Ended.Set();
			}

			public void Run()
			{
				Start();
				// Blocks the test thread until the status timer has driven the task to its end.
				Assert.True(Ended.WaitOne(TimeSpan.FromSeconds(60)));
			}
		}

		/// <summary>A data volume of this computer and, if asked, its Windows XP system volume, to a folder.</summary>
		private static MigrationTask NewTask(bool withSystem)
		{
			PhysicalDisk disk = new PhysicalDisk("PhysicalDrive0") { LogicalDisks = new LogicalDisksList() };
			disk.LogicalDisks.Add(new LogicalDisk("D:") { FileSystem = "NTFS", Size = 10L << 30, Migrate = true, Index = 1 });
			// The tools run against this computer, reached at the first address its own host name
			// resolves to.
			InvComputer source = new InvComputer(Dns.GetHostAddresses(Dns.GetHostName())[0].ToString()) { PhysicalDisks = new PhysicalDisksList { disk } };
			if (withSystem)
			{
				LogicalDisk system = new LogicalDisk("C:") { FileSystem = "NTFS", Size = 40L << 30, Migrate = true, ContainsOs = true };
				system.OsInfo.Version = OsVersion.WinXP;
				system.OsInfo.WindowsFolder = "WINDOWS";
				system.OsInfo.HalType = HalType.Undefined;
				disk.LogicalDisks.Add(system);
				// C: is added after D:, so the list is sorted back into the volumes' order.
				disk.LogicalDisks.Sort();
				source.SystemDisks.Add("C:");
			}
			// Mono passes the tool's arguments through shell rules: only a quoted path (one with a space) keeps the
			// backslashes that the task puts into a shared folder's image path.
			string target = Path.Combine(TestApplication.Root, "Virtual Machines " + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(target);
			MigrationTask task = new MigrationTask(MigrationMode.Manual) { SourceServer = source, TargetVMName = "srv01",
				TargetType = MigrationTask.TargetTypeCodes.NetworkSharedFolder, TargetFolder = target + "/" };
			task.X2VMigrationOptions.VmType = VmType.Vmware;
			task.X2VMigrationOptions.AdapterType = AdapterType.Lsi;
			return task;
		}

		/// <summary>
		/// Only the last log item counts: an earlier exception is replaced by a later item's,
		/// including its null.
		/// </summary>
		private static Exception LastError(BaseMigrationTaskManager manager)
		{
			Exception last = null;
			for (var items = manager.MigrationLog.ItemsEnumerator; items.MoveNext();)
				last = items.Current.Exception;
			return last;
		}

		[Fact]
		public void CaptureRunsToCompletionWithItsProgress()
		{
			TaskManager manager = new TaskManager(NewTask(false));
			manager.Run();

			Assert.Null(LastError(manager));
			Assert.Equal(MigrationTaskStatus.Succeeded, manager.Task.Status);
			foreach (CaptureToolState state in Enum.GetValues(typeof(CaptureToolState)))
			{
				Assert.Equal(MigrationProgressItemStatus.Succeeded, manager.MigrationProgress[state].Status);
				Assert.Equal(100f, manager.MigrationProgress[state].Percentage);
			}
			// A successful capture leaves no .hmb file beside the first image.
			Assert.False(File.Exists(manager.Task.GetTargetImageFileName(0, true) + ".hmb"));
		}

		[Fact]
		public void StopBreaksTheMigrationToolPartWay()
		{
			TaskManager manager = new TaskManager(NewTask(true));
			// Stop is queued to the pool so that it is not run inside the raising of
			// ProgressChanged.
			manager.MigrationProgress.ProgressChanged += delegate(object sender, MigrationProgressChangedEventArgs e)
			{
				if (e.ChangedItem.State is MigrationToolState && e.ChangedItem.Status == MigrationProgressItemStatus.Running)
					ThreadPool.QueueUserWorkItem(delegate { manager.Stop(); });
			};
			manager.Run();

			Assert.Equal(MigrationTaskStatus.Stopped, manager.Task.Status);
			Assert.Equal("The migration was cancelled.", LastError(manager).Message);
			Assert.Equal(MigrationProgressItemStatus.Succeeded, manager.MigrationProgress[CaptureToolState.WaitingForClient].Status);
			Assert.Equal(MigrationProgressItemStatus.Stopped, manager.MigrationProgress[MigrationToolState.Preparing].Status);
			// Strictly between 0 and 100: the tool had reported progress and had not finished when
			// it was stopped.
			Assert.InRange(manager.MigrationProgress[MigrationToolState.Preparing].Percentage, 1f, 99f);
			Assert.Equal(0f, manager.MigrationProgress[MigrationToolState.Completing].Percentage);
			Assert.Equal(manager.Task.GetTargetImageFileName(0, false), manager.Task.DisksForMigration[0].MountedDeviceInfo);
		}

		[Fact]
		public void TwoTasksWaitingEachForAnotherVolumeOfARunningCaptureBothGoOnWhenItEnds()
		{
			// Holds the capture for both volumes; the empty callback means it never had to wait.
			CaptureToolLocker running = new CaptureToolLocker(NewTask(true));
			running.Wait(delegate { });
			CountdownEvent paused = new CountdownEvent(2);
			CaptureToolLocker[] waiting = new CaptureToolLocker[2];
			Thread[] waits = new Thread[2];
			for (int i = 0; i < 2; i++)
			{
				MigrationTask task = NewTask(true);
				// Task 0 drops volume 0 and task 1 drops volume 1, so each waiting task shares
				// exactly one volume with the running one.
				task.DisksForMigration[i].Migrate = false;
				CaptureToolLocker locker = waiting[i] = new CaptureToolLocker(task);
				// The callback runs when the locker has to wait; Pulse releases the capture once
				// Wait returns.
				waits[i] = new Thread(() => { locker.Wait(delegate { paused.Signal(); }); locker.Pulse(); });
				waits[i].Start();
			}
			// Both must be waiting before the running capture ends, or the test would not show
			// them resuming from it.
			Assert.True(paused.Wait(TimeSpan.FromSeconds(10)));

			running.Pulse();
			// The join results are recorded first, then any locker still waiting is cancelled so
			// that the final joins cannot hang.
			bool[] resumed = { waits[0].Join(TimeSpan.FromSeconds(10)), waits[1].Join(TimeSpan.FromSeconds(10)) };
			foreach (CaptureToolLocker locker in waiting)
				locker.Cancel();
			foreach (Thread wait in waits)
				wait.Join();
			Assert.Equal(new[] { true, true }, resumed);
		}

		[Fact]
		public void LicenceServiceRefusesAndNoToolRuns()
		{
			// The real activator asks the licence service; it is reset in the finally so other
			// tests run without one.
			InvApplication.ProductActivator = new Dravelin.Valmezo.Client.Tools.Implements.License.ValmezoActivator();
			try
			{
				TaskManager manager = new TaskManager(NewTask(false));
				manager.Run();

				Assert.Equal(MigrationTaskStatus.Failed, manager.Task.Status);
				Assert.Equal(LicenseServerResponseCode.SerialNumberNotFound, Assert.IsType<ProductActivationException>(LastError(manager)).ErrorCode);
				// The licence is checked before the capture tool starts, so not even its first
				// state runs.
				Assert.Equal(MigrationProgressItemStatus.NotStarted, manager.MigrationProgress[CaptureToolState.Preparing].Status);
			}
			finally
			{
				InvApplication.ProductActivator = null;
			}
		}

		[Fact]
		public void MigrationToolReportsItsProgressToCompletion()
		{
			MigrationTask task = NewTask(true);
			// One byte past the maximum length; the unused tail stays zero and is trimmed off
			// below.
			byte[] id = new byte[InvProtocol.SessionIdMaxLength + 1];
			Assert.NotEqual(0, InvProtocol.CreateSessionId(Encoding.ASCII.GetBytes("VCNV-0000"), 0, id, id.Length));
			MigrationTool tool = new MigrationTool(Encoding.ASCII.GetString(id).TrimEnd('\0'), task);
			MigrationProgress progress = new MigrationProgress();
			progress.AddStates(typeof(MigrationToolState));

			Exception error = null;
			Thread run = new Thread(() =>
			{
				// The exception is kept and asserted on the test thread, because one escaping this
				// thread would not fail the test.
				try { tool.MigrateAdapter(task.DisksForOsMigration[0]); }
				catch (Exception e) { error = e; }
			});
			run.Start();
			// Polls every 100 ms while the tool runs, as the manager's status timer does.
			while (!run.Join(100))
			{
				var status = tool.GetToolStatus();
				if (status != null)
					progress.UpdateToolProgress(tool.GetToolStatesType(), status);
			}
			Assert.Null(error);
			foreach (MigrationToolState state in Enum.GetValues(typeof(MigrationToolState)))
			{
				Assert.Equal(100f, progress[state].Percentage);
				Assert.Equal(MigrationProgressItemStatus.Succeeded, progress[state].Status);
			}
			// Once the tool has ended it has no status left to report.
			Assert.Null(tool.GetToolStatus());
		}
	}
}
