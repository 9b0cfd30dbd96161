/*
 * Runs one Linux migration task on a BackgroundWorker. Start clears progress and log, registers
 * the progress states, marks the task running and launches DoMigration. DoMigration checks out,
 * validates license and task, captures the disk, and optionally loads a driver, mounts the image
 * and migrates, then checks in, undoing the check-out on any failure. Worker status changes go
 * through ReportProgress and are applied to Task.Status in OnMigrationStatusChanged. Stop breaks
 * the running tool and requests cancellation; CheckCancellation calls between steps turn that
 * request into an exception, so the final status becomes Stopped rather than Failed.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Timers;

using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Process;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Linux;
using Dravelin.SharedCore.Tools;
using Dravelin.Valmezo.Client.Tools.Implements.Capture;
using Dravelin.Valmezo.Client.Common.Objects.Linux;
using Dravelin.SharedCore.License.Containers;
using Dravelin.SharedCore.License;
using Dravelin.SharedCore.Tools.Implementation.Capture;
using Dravelin.SharedCore.Tools.Implementation.Migration;
using VimApi;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Computer;

namespace Dravelin.Valmezo.Client.Tools.MigrationProcess
{
    public class LinuxMigrationTaskManager : BaseMigrationTaskManager
    {
        /// <summary>
        /// Start takes this lock with Monitor.TryEnter, so a concurrent call returns at once
        /// instead of waiting.
        /// </summary>
        readonly object startLock = new object();

        /// <summary>
        /// Timer period in milliseconds. The timer is one-shot and is restarted by its own handler.
        /// </summary>
        private static readonly int StatusCheckInterval = 200;
        MigrationLog migrationLog;
        MigrationTasksCountLocker migrationTasksCountLocker;
        CaptureToolLocker captureToolLocker;
        System.Timers.Timer statusCheckerTimer;

        BackgroundWorker migrationWorker;
        DateTime startTime = DateTime.MinValue;

        /// <summary>
        /// Read under errorLocker by CheckCancellation to choose between the generic failure
        /// message and the cancelled message.
        /// </summary>
        string errorObject = "";
        object errorLocker = new object();

        public LinuxMigrationTaskManager(MigrationTask task)
            : this(task, null, null)
        {
        }
        /// <summary>
        /// Continues an existing manager's task, reusing its progress and log objects.
        /// </summary>
        public LinuxMigrationTaskManager(BaseMigrationTaskManager manager)
            : this(manager.Task, manager.MigrationProgress, manager.MigrationLog)
        {
        }

        public LinuxMigrationTaskManager(MigrationTask task, MigrationProgress migrationProgress, MigrationLog migrationLog)
            : base(task, migrationProgress, migrationLog)
        {
            migrationWorker = new BackgroundWorker();
            migrationWorker.WorkerReportsProgress = true;
            migrationWorker.WorkerSupportsCancellation = true;
            migrationWorker.DoWork += new DoWorkEventHandler(DoMigration);
            // Status reports carry the MigrationTaskStatus as UserState with 0 percent, and this
            // handler applies it to Task.Status.
            migrationWorker.ProgressChanged += new ProgressChangedEventHandler(OnMigrationStatusChanged);
            migrationWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(MigrationCompleted);

            // The base receives the log as passed, while this field gets a new log when none was
            // given.
            this.migrationLog = migrationLog != null ? migrationLog : new MigrationLog();

            statusCheckerTimer = new System.Timers.Timer(StatusCheckInterval);
            statusCheckerTimer.Elapsed += new ElapsedEventHandler(StatusCheckerTimerMethod);
            // With AutoReset off the timer fires once per start, so ticks never overlap; the
            // handler re-arms it.
            statusCheckerTimer.AutoReset = false;
        }

        /// <summary>
        /// Turns a pending cancellation into a MigrationTaskException so DoMigration unwinds
        /// through undo-checkout and its finally block. Callers place it between steps because the
        /// worker only sees cancellation when it checks.
        /// </summary>
        private void CheckCancellation()
        {
            if (migrationWorker.CancellationPending)
            {
                lock (errorLocker)
                {
                    if (errorObject != null)
                        throw new MigrationTaskException("Migration failed");
                    throw new MigrationTaskException(Translator.GetString("ME_MigrationCancelled"));
                }
            }
        }

        /// <summary>
        /// Passed to CaptureToolLocker.Wait so statuses raised while waiting go through the
        /// worker's progress channel.
        /// </summary>
        private void ChangeTaskStatus(MigrationTaskStatus status)
        {
            migrationWorker.ReportProgress(0, status);
        }

        private void LogMigrationStart()
        {

        }

        private void OnMigrationProgressChanged(object sender, LinuxMigrationProgressChangedEventArgs e)
        {
            MigrationProgress.UpdateToolProgress(e.StatesType, e.Status);
        }

        private void OnMigrationStatusChanged(object sender, ProgressChangedEventArgs e)
        {
            Task.Status = (MigrationTaskStatus)e.UserState;
        }

        /// <summary>
        /// Runs after DoMigration ends. The EndMigration hook runs first; then an error left by
        /// DoWork marks the task Failed and is rethrown from this handler.
        /// </summary>
        private void MigrationCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            EndMigration();

            if (e.Error != null)
            {
                Task.Status = MigrationTaskStatus.Failed;
                throw e.Error;
            }
        }

        /// <summary>
        /// Empty hook for derived managers, called before the error check when the worker
        /// completes.
        /// </summary>
        protected virtual void EndMigration()
        {
        }

        /// <summary>
        /// The body is empty. The finally only re-arms the one-shot timer, so it keeps ticking
        /// every 200 ms until DoMigration's finally stops it.
        /// </summary>
        private void StatusCheckerTimerMethod(object sender, ElapsedEventArgs e)
        {
            try
            {

            }
            finally
            {
                statusCheckerTimer.Start();
            }
        }

        /// <summary>
        /// Marks the task StopPending, asks the current tool to break, then requests worker
        /// cancellation. If BreakExecution throws an InvException, the method returns without
        /// requesting cancellation.
        /// </summary>
        public void Stop()
        {
            Task.Status = MigrationTaskStatus.StopPending;

            if (CurrentTool != null)
            {
                try
                {
                    CurrentTool.BreakExecution();
                }
                catch (InvException)
                {
                    return;
                }
            }

            if (migrationWorker.IsBusy)
                migrationWorker.CancelAsync();
        }

        /// <summary>
        /// Captures the disk with LinuxCaptureTool after waiting on CaptureToolLocker. CurrentTool
        /// is set while the tool runs so Stop can break it. The capture progress item is completed
        /// in every case, with a status from ResolveToolCompleteStatus.
        /// </summary>
        protected override void CaptureDisks()
        {
            bool succeeded = true;

            MigrationProgress.PauseToolProgress(CaptureToolState.Running);

            CaptureToolLocker.Wait(ChangeTaskStatus);

            try
            {
                // Only one disk is captured; the loop and the per-disk progress fields are driven
                // by this count.
                int diskCount = 1;

                MigrationProgress.Disks = diskCount;

                migrationWorker.ReportProgress(0, MigrationTaskStatus.Running);

                MigrationProgress.StartToolProgress(CaptureToolState.Running);

                for (int diskNumber = 0; diskNumber < diskCount; diskNumber++)
                {
                    MigrationProgress.CurrentDisk = diskNumber;

                    Task.CurrentVolume = diskNumber;

                    CheckCancellation();
                    LinuxCaptureTool captureTool = new LinuxCaptureTool(migrationId, Task);

                    CurrentTool = captureTool;

                    captureTool.CaptureDisks();
                    // After capture, the VSS writers and registry progress items are set paused.
                    MigrationProgress.PauseToolProgress(CaptureToolState.CaptureVssWriters);
                    MigrationProgress.PauseToolProgress(CaptureToolState.CaptureRegistry);
                }
            }
            catch (InvValidationException)
            {
                succeeded = false;
                throw;
            }
            catch (InvException exception)
            {
                succeeded = false;

                throw new MigrationTaskException(Translator.GetString("ME_CapturingFailed"), exception);
            }
            finally
            {
                // Cleared so a later Stop does not break a finished tool.
                CurrentTool = null;

                MigrationProgress.CompleteToolProgress(typeof(CaptureToolState), ResolveToolCompleteStatus(succeeded));
            }
        }

        /// <summary>
        /// Success gives Succeeded; a failure gives Stopped if cancellation is pending and Failed
        /// otherwise.
        /// </summary>
        private MigrationProgressItemStatus ResolveToolCompleteStatus(bool succeeded)
        {
            if (!succeeded)
            {
                if (!migrationWorker.CancellationPending)
                {
                    return MigrationProgressItemStatus.Failed;
                }
                else 
                {
                    return MigrationProgressItemStatus.Stopped;
                }
            }

            return MigrationProgressItemStatus.Succeeded;
        }

        /// <summary>
        /// Worker body. InvException is logged and swallowed, Win32Exception is swallowed only for
        /// one error code, and anything else is logged and rethrown. Each error path sets e.Cancel,
        /// so the finally reports Stopped or Failed instead of Succeeded.
        /// </summary>
        private void DoMigration(object sender, DoWorkEventArgs e)
        {
            // Stays false in this method and is handed to FinishConfigureSourceMachine.
            bool isClosing = false;

            try
            {
                startTime = DateTime.Now;
                Log.InfoFormat("Start time: {0}", startTime);

                CreateMigrationId();

                LogMigrationStart();
                
                	try
					{
                    // Stays null when no product activator exists and is passed that way to
                    // CheckMigrationRestrictions.
                    ILicenseInfo licenseInfo = null;
                    if (InvApplication.ProductActivator != null)
                    {
                        licenseInfo = InvApplication.ProductActivator.GetLicenseInfo();
                    }
				

                    DoCheckOut();

                    CheckCancellation();

                    CheckMigrationRestrictions(licenseInfo);

                    //check other things before start
                    CheckTaskBeforeStart();

                    CheckCancellation();

                    migrationWorker.ReportProgress(0, MigrationTaskStatus.Running);

                    CaptureDisks();

                    CheckCancellation();

                    // The nested finally blocks undo in reverse order: the image is unmounted
                    // before the driver is unloaded, even if migration fails.
                    if (Task.NeedsOsMigration)
                    {
                        CheckCancellation();

                        LoadDriver();
                        try
                        {
                            CheckCancellation();

                            MountImage();
                            try
                            {
                                CheckCancellation();

                                DoMigration();

                                CheckCancellation();

                                CompleteMigration();
                            }
                            finally
                            {
                                UnmountImage();
                            }
                        }
                        finally
                        {
                            UnloadDriver();
                        }
                    }

                    DoCheckIn();
                }
                catch (Exception)
                {
                    DoUndoCheckOut();

                    throw;
                }
            }
            catch (InvException exception)
            {
                e.Cancel = true;

                Log.Error(exception);

                migrationLog.AddItem(exception);
            }
            catch (System.ComponentModel.Win32Exception exception)
            {
                e.Cancel = true;

                Log.Error(exception);

                migrationLog.AddItem(new InvException(exception.Message));

                // Only a Win32Exception with this exact error code is swallowed; any other one
                // propagates to RunWorkerCompleted.
                if (exception.ErrorCode != -2147467259) throw;
            }
            catch (Exception exception)
            {
                e.Cancel = true;

                Log.Error(exception);

                throw;
            }
            finally
            {
                // Runs on every path, so source cleanup, timing, stopping the status timer and the
                // final status report happen even after a rethrow.
                FinishConfigureSourceMachine(isClosing);
                Task.MigrationTime = DateTime.Now - startTime;
                Log.InfoFormat("Start time: {0} Stop time:{1} Elapsed time:{2}", startTime, DateTime.Now, Task.MigrationTime);

                statusCheckerTimer.Stop();

                // No error gives Succeeded; an error with cancellation pending gives Stopped,
                // otherwise Failed.
                MigrationTaskStatus status = !e.Cancel ? MigrationTaskStatus.Succeeded :
                    (migrationWorker.CancellationPending ? MigrationTaskStatus.Stopped : MigrationTaskStatus.Failed);
                migrationWorker.ReportProgress(0, status);

                LogMigrationFinish(status);
            }
        }

        private void LogMigrationFinish(MigrationTaskStatus status)
        {
            Log.InfoFormat("Migration finished: {0}\n\n", status);
        }

        /// <summary>
        /// Registers the capture states in separate-image mode and the migration states before
        /// starting the worker, then starts the status timer.
        /// </summary>
        public override void Start()
        {
            if (Monitor.TryEnter(startLock))
            {
                try
                {
                    // A task that is already running is left alone; otherwise progress and log are
                    // cleared for a fresh run.
                    if (Task.IsRunning) return;

                    MigrationProgress.Clear();

                    MigrationLog.Clear();

                    Task.OneTimeMigrationJobDone = false;

                    MigrationProgress.AddStateSeparateImageMode(CaptureToolState.Running);
                    MigrationProgress.AddStateSeparateImageMode(CaptureToolState.CaptureParameters);
                    MigrationProgress.AddStateSeparateImageMode(CaptureToolState.CaptureVssWriters);

                    MigrationProgress.AddState(MigrationToolState.RemoteAgentController);
                    MigrationProgress.AddState(MigrationToolState.Registry);

                    Task.Status = MigrationTaskStatus.Running;

                    migrationWorker.RunWorkerAsync();

                    statusCheckerTimer.Start();
                }
                finally
                {
                    Monitor.Exit(startLock);
                }
            }
        }
    }
}
