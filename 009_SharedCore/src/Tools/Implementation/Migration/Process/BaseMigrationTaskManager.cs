using System;
using System.ComponentModel;
using System.Text;
using System.Threading;

using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.License;
using Dravelin.SharedCore.Protocols;
using Dravelin.SharedCore.Tools.Implementation.BootConfigurator;
using Dravelin.SharedCore.Tools.Implementation.Capture;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Tools.InvToolContainers;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Process
{
	/// <summary>
	/// Runs a migration task: captures its disks with the capture tool, migrates the drivers of its systems with
	/// the migration tool and completes their boot, while a timer reads the running tool's progress. The product's
	/// manager overrides the licence check-out and check-in, the checks before the start and the cleanup.
	/// </summary>
	public abstract class BaseMigrationTaskManager
	{
		#region Delegates and events
		/// <summary>
		/// Changes the status of the task.
		/// </summary>
		public delegate void ChangeTaskStatusHandler(MigrationTaskStatus status);

		/// <summary>
		/// Asks whether to go on when the running tool asks about an operation (the capture tool about bad
		/// sectors); true goes on, false stops the task.
		/// </summary>
		public delegate bool CheckOperationStatusDelegate(ResponseToolStatus status);

		/// <summary>
		/// Raised when the running tool asks about an operation.
		/// </summary>
		public event CheckOperationStatusDelegate CheckOperationStatusEvent;
		#endregion

		#region Fields
		/// <summary>
		/// Milliseconds between status polls. The timer is one-shot and restarted when a poll ends,
		/// so polls never overlap.
		/// </summary>
		private static readonly int StatusCheckInterval = 200;
		/// <summary>
		/// Shared by every manager in the process. Its value before each increment is the sequence
		/// number of the session id, 0 for the first migration.
		/// </summary>
		private static int migrationCount;

		private readonly object startLock = new object();
		private readonly object currentToolLock = new object();
		private readonly MigrationTask task;
		private readonly MigrationProgress migrationProgress;
		private readonly MigrationLog migrationLog;
		private readonly BackgroundWorker migrationWorker;
		private readonly System.Timers.Timer statusCheckerTimer;
		private CaptureToolLocker captureToolLocker;
		private MigrationTasksCountLocker migrationTasksCountLocker;
		private InvTool currentTool;
		private string saveFileName;
		private bool editMode;

		/// <summary>
		/// The id of the running migration, which the tools carry.
		/// </summary>
		protected string migrationId;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseMigrationTaskManager"/> class.
		/// </summary>
		/// <param name="task">The task.</param>
		/// <param name="migrationProgress">The progress of the task, or null for a new one.</param>
		/// <param name="migrationLog">The log of the task, or null for a new one.</param>
		protected BaseMigrationTaskManager(MigrationTask task, MigrationProgress migrationProgress, MigrationLog migrationLog)
		{
			this.task = task;
			this.migrationProgress = migrationProgress ?? new MigrationProgress();
			this.migrationLog = migrationLog ?? new MigrationLog();

			migrationWorker = new BackgroundWorker();
			migrationWorker.WorkerSupportsCancellation = true;
			migrationWorker.DoWork += RunMigration;

			statusCheckerTimer = new System.Timers.Timer(StatusCheckInterval);
			// CheckToolStatus restarts the timer itself, and only while the task runs.
			statusCheckerTimer.AutoReset = false;
			statusCheckerTimer.Elapsed += delegate { CheckToolStatus(); };
			migrationTasksCountLocker = new MigrationTasksCountLocker(task);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the task.
		/// </summary>
		public MigrationTask Task
		{
			get { return task; }
		}

		/// <summary>
		/// Gets the progress of the task.
		/// </summary>
		public MigrationProgress MigrationProgress
		{
			get { return migrationProgress; }
		}

		/// <summary>
		/// Gets the errors of the task.
		/// </summary>
		public MigrationLog MigrationLog
		{
			get { return migrationLog; }
		}

		/// <summary>
		/// Gets or sets the name of the file that the task is saved in.
		/// </summary>
		public string SaveFileName
		{
			get { return saveFileName; }
			set { saveFileName = value; }
		}

		/// <summary>
		/// Gets or sets whether the task is being edited.
		/// </summary>
		public bool EditMode
		{
			get { return editMode; }
			set { editMode = value; }
		}

		/// <summary>
		/// Gets or sets the tool that runs now.
		/// </summary>
		protected InvTool CurrentTool
		{
			get { lock (currentToolLock) return currentTool; }
			set { lock (currentToolLock) currentTool = value; }
		}

		/// <summary>
		/// Gets the locker that lets one capture of the same source volumes run at a time.
		/// </summary>
		protected CaptureToolLocker CaptureToolLocker
		{
			// Created lazily so Stop can cancel it before capturing starts. Cancel does nothing
			// unless this task waits.
			get { return captureToolLocker ?? (captureToolLocker = new CaptureToolLocker(task)); }
		}
		#endregion

		#region Start and stop
		/// <summary>
		/// Starts the task in the background unless it runs.
		/// </summary>
		public virtual void Start()
		{
			// A concurrent Start returns at once instead of queueing a second run.
			if (!Monitor.TryEnter(startLock))
				return;
			try
			{
				// IsBusy also covers a worker still in its finally block.
				if (Task.IsRunning || migrationWorker.IsBusy)
					return;

				// Progress is rebuilt in the order the steps run: configure boot and reboot,
				// capture, migration, then reset boot.
				MigrationProgress.Clear();
				MigrationLog.Clear();
				// Makes the first migration command line of this run carry the one-time options.
				Task.OneTimeMigrationJobDone = false;

				if (Task.UseColdMigration)
				{
					MigrationProgress.AddState(BootConfiguratorToolState.ConfigureBoot);
					MigrationProgress.AddState(BootConfiguratorToolState.Reboot);
				}
				foreach (Enum state in Enum.GetValues(typeof(CaptureToolState)))
				{
					if (Task.SeparateImageFiles)
						MigrationProgress.AddStateSeparateImageMode(state);
					else
						MigrationProgress.AddState(state);
				}
				if (Task.NeedsOsMigration)
					MigrationProgress.AddStates(typeof(MigrationToolState));
				if (Task.UseColdMigration)
					MigrationProgress.AddState(BootConfiguratorToolState.ResetToOriginalBoot);

				Task.Status = MigrationTaskStatus.Running;
				migrationWorker.RunWorkerAsync();
				statusCheckerTimer.Start();
			}
			finally
			{
				Monitor.Exit(startLock);
			}
		}

		/// <summary>
		/// Stops the task: breaks the running tool and cancels the steps left.
		/// </summary>
		public virtual void Stop()
		{
			// The cancel flag is set before the lockers are woken, so a woken waiter meets
			// CheckCancellation and throws. The running tool is broken last, and a failure to
			// break it is only logged.
			if (!Task.IsRunning)
				return;
			Task.Status = MigrationTaskStatus.StopPending;
			migrationWorker.CancelAsync();
			migrationTasksCountLocker.Cancel();
			CaptureToolLocker.Cancel();

			InvTool tool = CurrentTool;
			if (tool != null)
			{
				try
				{
					tool.BreakExecution();
				}
				catch (InvException exception)
				{
					Log.Error(exception);
				}
			}
		}

		/// <summary>
		/// Throws when the task has been stopped.
		/// </summary>
		protected void CheckCancellation()
		{
			// RunMigration turns this into status Stopped, because CancellationPending is still
			// set.
			if (migrationWorker.CancellationPending)
				throw new MigrationTaskException(Translator.GetString("ME_MigrationCancelled"));
		}

		private void ChangeTaskStatus(MigrationTaskStatus status)
		{
			Task.Status = status;
		}

		/// <summary>
		/// A failed step counts as Stopped when a stop was asked.
		/// </summary>
		private MigrationProgressItemStatus ResolveToolCompleteStatus(bool succeeded)
		{
			if (succeeded)
				return MigrationProgressItemStatus.Succeeded;
			return migrationWorker.CancellationPending ? MigrationProgressItemStatus.Stopped : MigrationProgressItemStatus.Failed;
		}

		private void CheckToolStatus()
		{
			try
			{
				// Runs on a timer thread. The tool is read once so its status and states type come
				// from the same tool.
				InvTool tool = CurrentTool;
				Type statesType = tool != null ? tool.GetToolStatesType() : null;
				ResponseToolStatus status = statesType != null ? tool.GetToolStatus() : null;
				if (status == null)
					return;

				// The capture tool asks about bad sectors. If a handler answers true, all are
				// skipped; with no handler, or false, the task stops.
				if (status.AskCode == (int)InvToolAskCode.CTRMSkipBadSector && tool is CaptureTool)
				{
					CheckOperationStatusDelegate check = CheckOperationStatusEvent;
					if (check != null && check(status))
						((CaptureTool)tool).SkipAllBadSectors();
					else
						Stop();
					return;
				}
				MigrationProgress.UpdateToolProgress(statesType, status);
			}
			catch (InvException exception)
			{
				Log.Error(exception);
			}
			finally
			{
				if (Task.IsRunning)
					statusCheckerTimer.Start();
			}
		}
		#endregion

		#region Migration
		private void RunMigration(object sender, DoWorkEventArgs e)
		{
			MigrationTaskStatus status = MigrationTaskStatus.Failed;
			DateTime startTime = DateTime.Now;
			bool rebooting = false;
			try
			{
				// Waits for a slot to run in, showing status Paused meanwhile, then sets Running
				// back.
				migrationTasksCountLocker.Wait(ChangeTaskStatus);
				CheckCancellation();
				Task.Status = MigrationTaskStatus.Running;
				CreateMigrationId();
				Log.InfoFormat("Migration {0} started", migrationId);
				MigrationTool.CreateTaskTempFolder(Task, migrationId);
				BeginMigration();
				try
				{
					try
					{
						ILicenseInfo licenseInfo = InvApplication.ProductActivator != null ? InvApplication.ProductActivator.GetLicenseInfo() : null;
						DoCheckOut();
						CheckCancellation();
						CheckMigrationRestrictions(licenseInfo);
						CheckTaskBeforeStart();
						// FinishConfigureSourceMachine runs even if this throws, with rebooting
						// false.
						rebooting = StartConfigureSourceMachine();
						CheckCancellation();

						CaptureDisks();
						if (Task.NeedsOsMigration)
						{
							CheckCancellation();
							DoMigration();
							CheckCancellation();
							CompleteMigration();
						}
						DoCheckIn();
					}
					catch (Exception)
					{
						// The check-out is undone on any failure, a stop included, and the
						// exception is rethrown.
						DoUndoCheckOut();
						throw;
					}
				}
				finally
				{
					FinishConfigureSourceMachine(rebooting);
				}
				status = MigrationTaskStatus.Succeeded;
			}
			catch (Exception exception)
			{
				Log.Error(exception);
				// Other exceptions are wrapped so the log holds only InvException items.
				MigrationLog.AddItem(exception as InvException ?? new InvException(exception.Message, exception));
				status = migrationWorker.CancellationPending ? MigrationTaskStatus.Stopped : MigrationTaskStatus.Failed;
			}
			finally
			{
				statusCheckerTimer.Stop();
				CurrentTool = null;
				// Frees the slot before cleanup, so a waiting task can start.
				migrationTasksCountLocker.Pulse();
				try
				{
					CleanupConversion(status);
				}
				catch (Exception exception)
				{
					Log.Error(exception);
				}
				MigrationTool.DeleteTaskTempFolder(Task);
				Task.MigrationTime = DateTime.Now - startTime;
				Log.InfoFormat("Migration {0} finished: {1}", migrationId, status);
				// The final status is set only after cleanup and deletion of the temp folder.
				Task.Status = status;
				EndMigration();
			}
		}

		/// <summary>
		/// Captures the disks of the task with the capture tool, one image file at a time when the task makes separate ones.
		/// </summary>
		protected virtual void CaptureDisks()
		{
			bool succeeded = false;
			// Waits while an earlier task captures overlapping volumes of the same source server.
			// Pulse in finally releases the next one even on failure.
			CaptureToolLocker.Wait(ChangeTaskStatus);
			try
			{
				CheckCancellation();
				Task.Status = MigrationTaskStatus.Running;
				// x32 is assumed when the source's OS is unknown.
				OsArchitecture architecture = Task.SourceServer.CurrentOs != null ? Task.SourceServer.CurrentOs.OsArchitecture : OsArchitecture.x32;
				// With separate image files, one capture runs per disk, selected by
				// Task.CurrentVolume. Otherwise one capture with index 0 takes all disks.
				int diskCount = Task.SeparateImageFiles ? Task.DisksForMigration.Count : 1;
				MigrationProgress.Disks = diskCount;
				for (int disk = 0; disk < diskCount; disk++)
				{
					CheckCancellation();
					MigrationProgress.CurrentDisk = disk;
					Task.CurrentVolume = disk;
					CaptureTool captureTool = new CaptureTool(migrationId, Task, architecture);
					CurrentTool = captureTool;
					captureTool.CaptureDisks();
				}
				succeeded = true;
			}
			catch (InvException exception)
			{
				// A failure caused by a stop reports the cancellation instead of a capture
				// failure.
				CheckCancellation();
				throw new MigrationTaskException(Translator.GetString("ME_CapturingFailed"), exception);
			}
			finally
			{
				CurrentTool = null;
				CaptureToolLocker.Pulse();
				MigrationProgress.CompleteToolProgress(typeof(CaptureToolState), ResolveToolCompleteStatus(succeeded));
			}
		}

		/// <summary>
		/// Migrates the kernel, the HAL and the disk adapter's drivers of each system of the task with the migration tool.
		/// </summary>
		protected virtual void DoMigration()
		{
			bool succeeded = false;
			try
			{
				// Both preparations run before either migration, for each system.
				foreach (LogicalDisk disk in Task.DisksForOsMigration)
				{
					MigrationTool migrationTool = new MigrationTool(migrationId, Task);
					CurrentTool = migrationTool;
					migrationTool.PrepareHal(disk);
					migrationTool.PrepareAdapter(disk);
					CheckCancellation();
					if (MigrationOptions.GetNeedsPreparingFlag(disk.OsInfo.HalType))
						migrationTool.MigrateHal(disk);
					migrationTool.MigrateAdapter(disk);
				}
				succeeded = true;
			}
			catch (InvException exception)
			{
				CheckCancellation();
				throw new MigrationTaskException(Translator.GetString("ME_OsMigrationFailed"), exception);
			}
			finally
			{
				CurrentTool = null;
				MigrationProgress.CompleteToolProgress(MigrationToolState.Preparing, ResolveToolCompleteStatus(succeeded));
				MigrationProgress.CompleteToolProgress(MigrationToolState.Running, ResolveToolCompleteStatus(succeeded));
			}
		}

		/// <summary>
		/// Completes the boot of the migrated systems: their system files and boot.ini or Vista loader.
		/// </summary>
		protected virtual void CompleteMigration()
		{
			MigrationProgress.StartToolProgress(MigrationToolState.Completing);
			bool succeeded = new SystemFilesManager(Task, MigrationProgress, MigrationLog).CompleteMigration();
			MigrationProgress.CompleteToolProgress(MigrationToolState.Completing, ResolveToolCompleteStatus(succeeded));
			if (!succeeded)
				throw new MigrationTaskException(Translator.GetString("ME_OsMigrationFailed"));
		}
		#endregion

		#region Steps for the product's manager
		/// <summary>
		/// Creates the id of the migration from the product's serial number and the count of migrations run.
		/// </summary>
		protected virtual void CreateMigrationId()
		{
			string serialNumber = InvApplication.ProductActivator != null ? InvApplication.ProductActivator.SerialNumber : string.Empty;
			// The extra byte leaves room for the terminator. The trailing nulls are trimmed off,
			// and a zero return means no id was made.
			byte[] buffer = new byte[InvProtocol.SessionIdMaxLength + 1];
			if (InvProtocol.CreateSessionId(Encoding.ASCII.GetBytes(serialNumber ?? string.Empty),
				Interlocked.Increment(ref migrationCount) - 1, buffer, buffer.Length) == 0)
				throw new MigrationTaskException(Translator.GetString("ME_MigrationIdCreationFailed"));
			migrationId = Encoding.ASCII.GetString(buffer).TrimEnd('\0');
		}

		/// <summary>
		/// Runs before the migration.
		/// </summary>
		protected virtual void BeginMigration()
		{
		}

		/// <summary>
		/// Runs when the migration has ended, whatever its status.
		/// </summary>
		protected virtual void EndMigration()
		{
		}

		/// <summary>
		/// Checks out the licence of the migration.
		/// </summary>
		protected virtual void DoCheckOut()
		{
		}

		/// <summary>
		/// Checks in the licence of a migration that has succeeded.
		/// </summary>
		protected virtual void DoCheckIn()
		{
		}

		/// <summary>
		/// Gives back the licence of a migration that has failed.
		/// </summary>
		protected virtual void DoUndoCheckOut()
		{
		}

		/// <summary>
		/// Checks the task against the restrictions of the licence.
		/// </summary>
		/// <param name="info">The licence, or null without a product activator.</param>
		protected virtual void CheckMigrationRestrictions(ILicenseInfo info)
		{
		}

		/// <summary>
		/// Checks the task before it starts.
		/// </summary>
		protected virtual void CheckTaskBeforeStart()
		{
		}

		/// <summary>
		/// Configures the source machine before the capture (for a cold migration).
		/// </summary>
		/// <returns>Whether the source machine is rebooting.</returns>
		protected virtual bool StartConfigureSourceMachine()
		{
			return false;
		}

		/// <summary>
		/// Sets the source machine back after the migration.
		/// </summary>
		/// <param name="rebooting">Whether the source machine was rebooted.</param>
		protected virtual void FinishConfigureSourceMachine(bool rebooting)
		{
		}

		/// <summary>
		/// Removes what the migration has left on the target.
		/// </summary>
		/// <param name="status">How the migration has ended.</param>
		protected virtual void CleanupConversion(MigrationTaskStatus status)
		{
		}

		/// <summary>
		/// Loads the driver that mounts the captured image, before the systems of the image are migrated.
		/// </summary>
		protected virtual void LoadDriver()
		{
		}

		/// <summary>
		/// Mounts the captured image.
		/// </summary>
		protected virtual void MountImage()
		{
		}

		/// <summary>
		/// Unmounts the captured image.
		/// </summary>
		protected virtual void UnmountImage()
		{
		}

		/// <summary>
		/// Unloads the driver that has mounted the captured image.
		/// </summary>
		protected virtual void UnloadDriver()
		{
		}
		#endregion
	}
}
