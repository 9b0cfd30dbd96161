/*
 * Keeps one in-process registry of migration task managers and saves each task, with its progress
 * and log, to its own binary file in a saves folder under local application data. LoadTasks
 * rebuilds the registry from those files, skipping tasks the current license activator does not
 * allow, while AddTask, SaveTask, RemoveTask and the edit-mode methods keep the lists and files in
 * step. Scheduled batch tasks also have their start times collected in one shared table, written
 * to a separate start-info file. The scheduler and manual start paths attach OnCheckOperation and
 * OnEndMigration to each task they launch. Two static locks are used: one guards the manager lists
 * and edit flags, the other serializes file access in the saves folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Threading;
using System.Runtime.Serialization.Formatters.Binary;
using Dravelin.Valmezo.Client.Common;
using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.Valmezo.Client.Gui.Main.License;
using Dravelin.Valmezo.Client.Helpers;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Dravelin.Valmezo.Client.Tools.MigrationProcess;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.License;
using Dravelin.SharedCore.License.Enums;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Tools.InvToolContainers;
using Dravelin.SharedCore.Tools.Implementation.Migration.Process;
using Dravelin.SharedGui.Forms;

namespace Dravelin.Valmezo.Client.Gui.Main
{
    /// <summary>
    /// Reached only through the lazily created Current instance, because the constructor is
    /// private.
    /// </summary>
    internal sealed class MigrationManager
    {
        #region Constants

        /// <summary>
        /// Every per-task file and the start-info file live directly in this folder; the folder is
        /// created on the first save.
        /// </summary>
        private static readonly string SavesFolder = Path.Combine(InvApplication.LocalApplicationDataPath, "Saves");
        /// <summary>
        /// Matches per-task save names: eight digits captured as "id", then "m" or "b", then the
        /// extension. For example, "00000012b.hmb" gives id 12. The start-info file's name does not
        /// match, so code that scans for task files skips it.
        /// </summary>
        private static readonly Regex SaveFileNameRegex = new Regex(@"^(?<id>\d{8})(m|b).hmb", RegexOptions.Compiled);
        /// <summary>
        /// Holds the serialized table of task ids and start times kept by SaveStartInfo; it is
        /// deleted whenever that table becomes empty.
        /// </summary>
        private static readonly string StartInfoFile = Path.Combine(SavesFolder, "start.hmb");
        
        /// <summary>
        /// Per-user registry key, built from the application's company and product names, under
        /// which the saved-task format number is stored.
        /// </summary>
        private static readonly string ProductRegistryKey = string.Format(@"Software\{0}\{1}", InvApplication.Company, InvApplication.Product);
        private static readonly string TasksFormatRegistryValueName = "TasksFormat";
        /// <summary>
        /// Format number that CheckTasksFormatCompatibility compares with the stored registry value
        /// and writes back when they differ.
        /// </summary>
        private static readonly int CurrentTasksFormat = 1;

        #endregion

        #region Variables

        /// <summary>
        /// Every registered task manager, manual and batch alike; the manual and batch fields below
        /// point into this same set.
        /// </summary>
        private readonly List<MigrationTaskManager> taskManagers;
        /// <summary>
        /// The single manual-mode slot; each newly added manual task replaces whatever it held.
        /// </summary>
        private MigrationTaskManager manualTaskManager;
        /// <summary>
        /// Batch-mode managers only, in the order they were added; both the scheduler and the
        /// manual batch start walk this list.
        /// </summary>
        private readonly List<MigrationTaskManager> batchTaskManagers;
        /// <summary>
        /// Highest batch id seen so far. LoadTasks raises it from file names, and SaveTask
        /// increments it to number new batch tasks.
        /// </summary>
        private int lastId;
        /// <summary>
        /// Maps task id to its scheduled start DateTime. It is filled by LoadTasks and kept current
        /// by SaveStartInfo, which writes the whole table to StartInfoFile.
        /// </summary>
        private readonly Hashtable startInfo;

        /// <summary>
        /// Guards the manager lists and each manager's EditMode so that scheduler checks and
        /// edit-mode changes do not overlap.
        /// </summary>
        private static readonly object managersLock = new object();
        /// <summary>
        /// Serializes every create, read, write and delete in the saves folder made by this class.
        /// </summary>
        private static readonly object saveLock = new object();

        #endregion

        #region Constructor

        /// <summary>
        /// Starts with empty lists and an empty start table; LoadTasks and AddTask fill them later.
        /// </summary>
        private MigrationManager()
        {
            taskManagers = new List<MigrationTaskManager>();
            batchTaskManagers = new List<MigrationTaskManager>();
            startInfo = new Hashtable();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Created on the first read of Current, with no locking around the null check.
        /// </summary>
        private static MigrationManager current = null;
        /// <summary>
        /// Current <see cref="MigrationManager"/>.
        /// </summary>
        public static MigrationManager Current
        {
            get
            {
                if (current == null)
                {
                    current = new MigrationManager();
                }
                return current;
            }
        }

        /// <summary>
        /// All started <see cref="MigrationTaskManager"/>.
        /// </summary>
        public List<MigrationTaskManager> TaskManagers
        {
            get
            {
                return taskManagers;
            }
        }

        /// <summary>
        /// Created manual <see cref="MigrationTaskManager"/>.
        /// </summary>
        public MigrationTaskManager ManualTaskManager
        {
            get
            {
                return manualTaskManager;
            }
        }

        /// <summary>
        /// All created batch <see cref="MigrationTaskManager"/>.
        /// </summary>
        public List<MigrationTaskManager> BatchTaskManagers
        {
            get
            {
                return batchTaskManagers;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Starts only new created batch <see cref="MigrationTaskManager"/> 
        /// </summary>
        public void StartNotStartedBatchTasks(UserControl control)
        {
            try
            {
                // The foreach ends at the first ProductActivationException, so batch tasks after
                // the one that threw are not tried in that call.
                foreach (MigrationTaskManager taskManager in batchTaskManagers)
                {
                    // Handlers are attached only when StartManual reports that it actually started
                    // the task, so a task that was not started gets no extra subscription.
                    if (taskManager.StartManual(control))
                    {
                        taskManager.CheckOperationStatusEvent += OnCheckOperation;
                        taskManager.SetOnlyOneEndMigrationEvent(OnEndMigration);
                    }
                }
            }
            catch (ProductActivationException ex)
            {
                // A license failure is logged, then shown either as the trial-expired dialog or as
                // a plain warning over the calling control.
                Log.Error(ex);
                if (ex.ErrorCode == LicenseServerResponseCode.TrialPeriodExpired)
                {
                    TrialPeriodExpiredDialog dialog = new TrialPeriodExpiredDialog();
                    dialog.Initialize();
                    dialog.ShowDialog();
                }
                else
                {
                    InvMessageBox.ShowWarning(control, ex.Message);
                }
            }
        }

        /// <summary>
        /// Starts batch <see cref="MigrationTaskManager"/> by scheduler.
        /// </summary>
        /// <param name="startCheckDateTime">Datetime.</param>
        public void StartBatchTasksByScheduler(DateTime prevCheckDateTime, DateTime startCheckDateTime)
        {
            // Holding managersLock keeps EnterToEditMode from switching a task into edit mode
            // while this loop is deciding whether to start it.
            lock (managersLock)
            {
                foreach (MigrationTaskManager taskManager in batchTaskManagers)
                {
                    // Skips tasks being edited, tasks already launched by the scheduler and
                    // completed tasks; only the rest are checked against the start time.
                    if (!taskManager.EditMode && !taskManager.Task.WasRunByScheduler && taskManager.Task.Status != MigrationTaskStatus.Completed)
                    {
                        // Due means the stored start time is at or before startCheckDateTime. For
                        // example, a task set for 10:00 is started by any check at 10:00 or later,
                        // as long as it is not running and its Schedule flag is on.
                        DateTime dateTime = taskManager.Task.StartDateTime;
                        // start immediatly if datetime is before or equal to current
                        if (dateTime <= startCheckDateTime && !taskManager.Task.IsRunning && taskManager.Task.Schedule)
                        {
                            taskManager.CheckOperationStatusEvent += OnCheckOperation;
                            taskManager.SetOnlyOneEndMigrationEvent(OnEndMigration);
                            // Marked before Start so the next scheduler pass does not launch it
                            // again; OnEndMigration clears this flag again after a failed hot
                            // final step.
                            taskManager.Task.WasRunByScheduler = true;
                            taskManager.Start();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Has some running <see cref="MigrationTask"/>.
        /// </summary>
        public bool HasRunningTasks
        {
            get
            {
                // Returns on the first running task found; it returns false when the list is
                // empty.
                foreach (MigrationTaskManager taskManager in taskManagers)
                {
                    if (taskManager.Task.IsRunning)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Stops all running tasks
        /// </summary>
        public void StopRunningTasks()
        {
            // Handles only running tasks; each one is stopped, marked, logged and saved in turn.
            foreach (MigrationTaskManager taskManager in taskManagers)
            {
                if (taskManager.Task.IsRunning)
                {
                    taskManager.Stop();
                    // After a stop the task is recorded as Completed, so
                    // StartBatchTasksByScheduler will not pick it up again.
                    taskManager.Task.Status = MigrationTaskStatus.Completed;
                    // Any progress step still shown as Running is turned into Failed, so the saved
                    // progress shows where the stop happened; finished and pending steps keep
                    // their status.
                    foreach (object stateId in taskManager.MigrationProgress.StatesSequence)
                    {
                        MigrationProgressItem item = taskManager.MigrationProgress[(Enum)stateId];
                        if (item.Status == MigrationProgressItemStatus.Running)
                        {
                            item.Status = MigrationProgressItemStatus.Failed;
                        }
                    }
                    string message = Translator.GetString("ME_MigrationCancelled");
                    taskManager.MigrationLog.AddItem(new InvException(message));
                    Log.Warn(message);
                    // Persists the stopped state right away; this can throw if saving fails, which
                    // ends the loop for any later tasks.
                    SaveTask(taskManager);
                }
            }
        }
  
        /// <summary>
        /// Adds <see cref="MigrationTask"/>.
        /// </summary>
        public MigrationTaskManager AddTask(MigrationTask task, bool completed)
        {
            MigrationTaskManager taskManager;
            // Only registration and the EditMode flag are set under managersLock; saving happens
            // outside the lock.
            lock (managersLock)
            {
                taskManager = AddTask(task, null, null);
                taskManager.EditMode = !completed;
            }
            // A task that is not completed stays in edit mode and is not written to disk yet. A
            // completed one leaves edit mode and is saved at once, which gives it an id and a file
            // name.
            if (completed)
            {
                SaveTask(taskManager);
            }
            return taskManager;
        }

        /// <summary>
        /// Shared by AddTask and LoadTasks. Null progress and log are passed on to the manager
        /// constructor as they are; LoadTasks passes the deserialized ones instead.
        /// </summary>
        private MigrationTaskManager AddTask(MigrationTask task, MigrationProgress progress, MigrationLog log)
        {
            MigrationTaskManager taskManager = new MigrationTaskManager(task, progress, log);
            taskManagers.Add(taskManager);
            // Manual tasks go only into the manual slot, and any other mode goes into the batch
            // list; both kinds also stay in taskManagers.
            if (task.Mode == MigrationMode.Manual)
            {
                manualTaskManager = taskManager;
            }
            else
            {
                batchTaskManagers.Add(taskManager);
            }
            return taskManager;
        }

        /// <summary>
        /// Enters to editing task mode.
        /// </summary>
        /// <returns>Can enter or not.</returns>
        public bool EnterToEditMode(MigrationTaskManager taskManager)
        {
            lock (managersLock)
            {
                // A running task cannot be edited; the false result tells the caller that edit
                // mode was refused.
                if (!taskManager.Task.IsRunning)
                {
                    taskManager.EditMode = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Exits from editing task mode.
        /// </summary>
        public void ExitFromEditMode(MigrationTaskManager taskManager)
        {
            lock (managersLock)
            {
                taskManager.EditMode = false;
            }
        }

        /// <summary>
        /// Removes <see cref="MigrationTask"/>.
        /// </summary>
        /// <param name="taskManager">Task to remove.</param>
        public void RemoveTask(MigrationTaskManager taskManager)
        {
            // The saved file and start-info entry are removed before the manager leaves the lists;
            // if deleting throws, the task stays registered.
            DeleteTask(taskManager);
            lock (managersLock)
            {
                taskManagers.Remove(taskManager);
                if (taskManager.Task.Mode == MigrationMode.Manual)
                {
                    manualTaskManager = null;
                }
                else
                {
                    batchTaskManagers.Remove(taskManager);
                }
            }
        }

        /// <summary>
        /// Returns false only on the call that first sees a different format and finds task save
        /// files in the folder. The new format is written to the registry before the files are
        /// checked. For example, with no stored value (read as 0) and a file "00000003b.hmb"
        /// present, it stores 1 and returns false; a later call finds 1 and returns true.
        /// </summary>
        public static bool CheckTasksFormatCompatibility()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ProductRegistryKey))
            {
                // A missing value reads as 0, so a first run always counts as a format change.
                int tasksFormat = (int)key.GetValue(TasksFormatRegistryValueName, 0);
                if (tasksFormat != CurrentTasksFormat)
                {
                    key.SetValue(TasksFormatRegistryValueName, CurrentTasksFormat, RegistryValueKind.DWord);
                    if (Directory.Exists(SavesFolder))
                    {
                        // Only names matching the task-file pattern count; the start-info file
                        // alone does not make the result false.
                        foreach (string file in Directory.GetFiles(SavesFolder))
                        {
                            string fileName = Path.GetFileName(file);
                            Match saveFileNameMatch = SaveFileNameRegex.Match(fileName);
                            if (saveFileNameMatch.Success)
                                return false;
                        }
                    }
                    // A format change with no saved task files counts as compatible.
                    return true;
                }
                return true;
            }
        }

        /// <summary>
        /// Loads saved tasks.
        /// </summary>
        public void LoadTasks()
        {
            // With no saves folder there is nothing to load, and lastId and startInfo stay
            // untouched.
            if (Directory.Exists(SavesFolder))
            {
                bool failed = false;
                ValmezoActivator activator = InvApplication.ProductActivator as ValmezoActivator;
                List<string> notLoadedTasks = new List<string>();

                // Files are read in ordinal name order. Zero-padded ids then load in ascending
                // order, for example "00000002b.hmb" before "00000010b.hmb", so lastId only grows
                // across the loop.
                foreach (string file in new SortedSet<string>(Directory.GetFiles(SavesFolder), StringComparer.Ordinal))
                {
                    string fileName = Path.GetFileName(file);
                    Match saveFileNameMatch = SaveFileNameRegex.Match(fileName);
                    if (saveFileNameMatch.Success)
                    {
                        // The id used is the larger of the parsed number and lastId so far. With
                        // the ordered loop this is usually the file's own number; for example,
                        // files 2 and 5 give ids 2 and 5 and leave lastId at 5.
                        int id = Math.Max(lastId, int.Parse(saveFileNameMatch.Groups["id"].Value));
                        lastId = Math.Max(lastId, id);
                        object[] objects = null;
                        try
                        {
                            // A SerializationException means the file content cannot be restored,
                            // so that file is deleted. An IOException, including one from that
                            // delete, reaches the outer catch and leaves the file on disk.
                            try
                            {
                                lock (saveLock)
                                {
                                    using (FileStream fileStream = File.OpenRead(file))
                                    {
                                        BinaryFormatter formatter = new BinaryFormatter();
                                        objects = (object[])formatter.Deserialize(fileStream);
                                    }
                                }
                            }
                            catch (SerializationException ex)
                            {
                                // Loading continues with the other files; the failure is reported
                                // only after the loop, so tasks that did load stay registered.
                                failed = true;
                                Log.Error("Failed to load serialized tasks", ex);
                                lock (saveLock)
                                {
                                    File.Delete(file);
                                }
                            }
                        }
                        catch (IOException ex)
                        {
                            failed = true;
                            Log.Error("Failed to load serialized tasks", ex);
                        }
                        // The array order task, progress, log matches what SaveTask writes.
                        if (objects != null)
                        {
                            MigrationTask migrationTask = (MigrationTask)objects[0];
                            if (CheckTaskActivator(migrationTask, activator))
                            {
                                MigrationTaskManager taskManager = AddTask(migrationTask, (MigrationProgress)objects[1], (MigrationLog)objects[2]);
                                taskManager.SaveFileName = fileName;
                                taskManager.Task.Id = id;
                                // Tasks saved while running are restored as Failed rather than as
                                // running.
                                if (taskManager.Task.IsRunning)
                                {
                                    taskManager.Task.Status = MigrationTaskStatus.Failed;
                                }
                                // Rebuilds the in-memory start table for scheduled tasks; it is
                                // not written back to disk here.
                                if (taskManager.Task.Schedule)
                                {
                                    startInfo[taskManager.Task.Id] = taskManager.Task.StartDateTime;
                                }
                            }
                            else
                            {
                                // Tasks the license does not allow are neither registered nor
                                // deleted; they are only listed for the user in a text form.
                                notLoadedTasks.Add(TaskToString(migrationTask));
                            }
                        }
                    }
                }
                // The not-loaded dialog is shown before the load-failure exception, so the user
                // sees both when both happen.
                if (notLoadedTasks.Count > 0)
                {
                    NotLoadedTasksForm form = new NotLoadedTasksForm(notLoadedTasks);
                    form.Initialize();
                    form.ShowDialog();
                }
                if (failed)
                {
                    throw new HmbException(Translator.GetString("ME_TasksLoadingFailed"));
                }
            }
        }

        /// <summary>
        /// Returns false as soon as any check finds a feature the activator does not enable, and
        /// true only if every check passes.
        /// </summary>
        public static bool CheckTaskActivator(MigrationTask migrationTask, ValmezoActivator activator)
        {
            // Each of the two named target types needs its own activator flag.
            if (migrationTask.TargetType == MigrationTask.TargetTypeCodes.ESXServer && !activator.EsxEnabled)
            {
                return false;
            }
            if (migrationTask.TargetType == MigrationTask.TargetTypeCodes.XENServer && !activator.XenEnabled)
            {
                return false;
            }
            // The three task types checked here all need the cold-migration flag; other task types
            // skip this check.
            if (migrationTask.TaskType == MigrationTask.TaskScheduleType.VMToVM)
            {
                if (!activator.ColdMigrationEnabled)
                {
                    return false;
                }
            }
            else if (migrationTask.TaskType == MigrationTask.TaskScheduleType.HMBImageToVM)
            {
                if (!activator.ColdMigrationEnabled)
                {
                    return false;
                }
            }
            else if (migrationTask.TaskType == MigrationTask.TaskScheduleType.X2VImageToVM)
            {
                if (!activator.ColdMigrationEnabled)
                {
                    return false;
                }
            }
            // The VM type in the migration options is checked against the same two target flags as
            // the target type above.
            if (migrationTask.X2VMigrationOptions.VmType == VmType.VMFS && !activator.EsxEnabled)
            {
                return false;
            }
            if (migrationTask.X2VMigrationOptions.VmType == VmType.XEN && !activator.XenEnabled)
            {
                return false;
            }
            // When per-socket licensing is on, the VMFS type and the three virtual-center types
            // are refused.
            if (migrationTask.X2VMigrationOptions.VmType == VmType.VMFS && activator.PerSocketEnabled)
            {
                return false;
            }
            if (migrationTask.X2VMigrationOptions.VmType == VmType.VMFS && activator.PerSocketEnabled)
            {
                return false;
            }
            if (migrationTask.X2VMigrationOptions.VmType == VmType.VMwareVirtualCenter && activator.PerSocketEnabled)
            {
                return false;
            }
            if (migrationTask.X2VMigrationOptions.VmType == VmType.VMwareVirtualCenterDevice && activator.PerSocketEnabled)
            {
                return false;
            }
            if (migrationTask.X2VMigrationOptions.VmType == VmType.VMwareVirtualCenterDevice2 && activator.PerSocketEnabled)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one tab-separated line per task for the not-loaded list. For example, source
        /// "srv1" with disks "C:" and "D:" and target label "T" gives "srv1 (C:, D:)\tT".
        /// </summary>
        public static string TaskToString(MigrationTask migrationTask)
        {
            // Without a source server a translated placeholder is used, and no disk list is added.
            string source = migrationTask.SourceServer != null ? migrationTask.SourceServer.Name : Translator.GetString(typeof(MigrationTask), "labelServer_Undefined");
            if (migrationTask.SourceServer != null)
            {
                List<string> diskNames = new List<string>();
                foreach (LogicalDisk disk in migrationTask.DisksForMigration)
                {
                    diskNames.Add(disk.Name);
                }
                // With no disks selected this adds " ()".
                source += string.Format(" ({0})", string.Join(", ", diskNames.ToArray()));
            }
            source += "\t";
            source += migrationTask.TargetLabel;
            return source;
        }

        /// <summary>
        /// Deletes saved task files.
        /// </summary>
        public void DeleteTasks()
        {
            // Removes every task save file and the start-info file, but leaves other files and the
            // folder itself in place.
            if (Directory.Exists(SavesFolder))
            {
                foreach (string file in Directory.GetFiles(SavesFolder))
                {
                    string fileName = Path.GetFileName(file);
                    Match saveFileNameMatch = SaveFileNameRegex.Match(fileName);
                    // The start-info file is matched by comparing full paths in lower case,
                    // because its name does not fit the task-file pattern.
                    if (saveFileNameMatch.Success || file.ToLower() == StartInfoFile.ToLower())
                    {
                        try
                        {
                            lock (saveLock)
                            {
                                File.Delete(file);
                            }
                        }
                        catch (IOException ex)
                        {
                            // An IOException on one file is logged and the loop goes on to the
                            // next file.
                            Log.Error(ex);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Saves given <see cref="MigrationTask"/>.
        /// </summary>
        /// <param name="taskManager">Task to save.</param>
        public void SaveTask(MigrationTaskManager taskManager)
        {
            // Only the first save of a manager assigns an id and file name; later saves overwrite
            // the same file.
            if (taskManager.SaveFileName == null)
            {
                // Batch tasks take the next number after lastId; manual tasks always get id 0, so
                // at most one manual file exists.
                taskManager.Task.Id = taskManager.Task.Mode != MigrationMode.Manual ? ++lastId : 0;
                // The id is padded to eight digits and followed by the lower-cased first letter of
                // the mode name. For example, batch id 7 gives "00000007b.hmb" and a manual task
                // gives "00000000m.hmb", both matching SaveFileNameRegex.
                taskManager.SaveFileName = string.Format("{0:00000000}{1}.hmb", taskManager.Task.Id, taskManager.Task.Mode.ToString().Substring(0, 1).ToLower());
            }
            string file = Path.Combine(SavesFolder, taskManager.SaveFileName);
            try
            {
                if (!Directory.Exists(SavesFolder))
                {
                    lock (saveLock)
                    {
                        Directory.CreateDirectory(SavesFolder);
                    }
                }
                try
                {
                    lock (saveLock)
                    {
                        using (FileStream fileStream = File.OpenWrite(file))
                        {
                            BinaryFormatter formatter = new BinaryFormatter();
                            // The three objects are written as one array in this order; LoadTasks
                            // casts the elements back by position.
                            formatter.Serialize(fileStream, new object[]{taskManager.Task, taskManager.MigrationProgress, taskManager.MigrationLog});
                        }
                    }
                }
                catch (SerializationException ex)
                {
                    // A file left half-written by a failed serialization is deleted before the
                    // error is reported as a saving failure.
                    Log.Error("Failed to save tasks", ex);
                    lock (saveLock)
                    {
                        File.Delete(file);
                    }
                    throw new HmbException(Translator.GetString("ME_TaskSavingFailed"), ex);
                }
            }
            catch (IOException ex)
            {
                Log.Error("Failed to save tasks", ex);
                throw new HmbException(Translator.GetString("ME_TaskSavingFailed"), ex);
            }
            // Runs only after the task file was written, so the start table changes only for tasks
            // that saved.
            SaveStartInfo(taskManager);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Deletes saved <see cref="MigrationTask"/>.
        /// </summary>
        private void DeleteTask(BaseMigrationTaskManager taskManager)
        {
            // A task that was never saved has no file and no start entry, so there is nothing to
            // remove.
            if (taskManager.SaveFileName != null)
            {
                // The schedule is reset and the start table rewritten before the file is deleted,
                // so the table is updated for this task's id first.
                if (taskManager.Task.Schedule)
                {
                    taskManager.Task.ResetSchedule();
                    SaveStartInfo(taskManager);
                }
                // A missing file gives no error from File.Delete, but other IO errors reach
                // RemoveTask's caller.
                lock (saveLock)
                {
                    File.Delete(Path.Combine(SavesFolder, taskManager.SaveFileName));
                }
            }
        }

        /// <summary>
        /// Saves the scheduled start times of batch tasks.
        /// </summary>
        /// <param name="taskManager">Changed task.</param>
        private void SaveStartInfo(BaseMigrationTaskManager taskManager)
        {
            // Only batch tasks have start-info entries; a call for a manual task does nothing.
            if (taskManager.Task.Mode == MigrationMode.Batch)
            {
                // save start info
                if (taskManager.Task.Schedule)
                {
                    // Adds or updates this task's entry; an unscheduled task has its entry removed
                    // instead, and the whole table is then written or deleted.
                    startInfo[taskManager.Task.Id] = taskManager.Task.StartDateTime;
                }
                else if (startInfo.Contains(taskManager.Task.Id))
                {
                    startInfo.Remove(taskManager.Task.Id);
                }
                try
                {
                    try
                    {
                        // An empty table deletes the file instead of writing an empty one.
                        if (startInfo.Count > 0)
                        {
                            lock (saveLock)
                            {
                                // If the file cannot be opened, the write is retried every 500 ms
                                // until 30 seconds have passed since the first attempt, which is
                                // about 60 tries, and then the last IOException is thrown.
                                DateTime dateTime = DateTime.Now;
                                TimeSpan waitTimeout = TimeSpan.FromSeconds(30);
                                while (true)
                                {
                                    try
                                    {
                                        using (FileStream fileStream = File.OpenWrite(StartInfoFile))
                                        {
                                            BinaryFormatter formatter = new BinaryFormatter();
                                            formatter.Serialize(fileStream, startInfo);
                                        }
                                        break;
                                    }
                                    catch (IOException)
                                    {
                                        // The elapsed time is measured from before the first
                                        // attempt, so time spent inside failed writes counts
                                        // toward the 30 seconds.
                                        if (DateTime.Now - dateTime > waitTimeout)
                                        {
                                            throw;
                                        }
                                        Thread.Sleep(500);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Deleting runs under the same lock as writing, so a delete cannot
                            // interleave with another save of this file.
                            lock (saveLock)
                            {
                                File.Delete(StartInfoFile);
                            }
                        }
                    }
                    catch (SerializationException ex)
                    {
                        // A failed serialization removes the partial file; LoadTasks still fills
                        // the table from the task files themselves.
                        Log.Error("Failed to save start info file", ex);
                        lock (saveLock)
                        {
                            File.Delete(StartInfoFile);
                        }
                        throw new HmbException(Translator.GetString("ME_StartInfoSavingFailed"), ex);
                    }
                }
                catch (IOException ex)
                {
                    Log.Error("Failed to save start info file", ex);
                    throw new HmbException(Translator.GetString("ME_StartInfoSavingFailed"), ex);
                }
            }
        }

        /// <summary>
        /// Asks whether to skip bad sectors at the reported offset; true (Yes) means skip, and any
        /// other answer returns false, which the message describes as ending the conversion.
        /// </summary>
        private static bool OnCheckOperation(ResponseToolStatus status)
        {
                return (InvMessageBox.ShowQuestion(Program.mainForm, "There are bad sectors starting from offset " +
                    status.CurrentOperationString + ". Do you want to skip all bad sectors ? (If you press cancel, convertion will be terminated). ", "Warning ! Bad sectors.")
                    == DialogResult.Yes);
        }

        /// <summary>
        /// Runs once per finished migration: it detaches itself, then handles a failed hot final
        /// step or sends a notification, and finally moves the start time forward for recurring
        /// tasks.
        /// </summary>
        public void OnEndMigration(MigrationTaskManager taskManager)
        {
            lock (managersLock)
            {
                // Removed first so a later run must attach it again, as both start methods do
                // through SetOnlyOneEndMigrationEvent.
                taskManager.EndMigrationEvent -= OnEndMigration;
                // Handles a failure in the final step of a recurring task that tried a hot final
                // step, the first time only, since RecurrentHotFinalFailed is then set and blocks
                // this branch next time.
                if (taskManager.Task.RecurrentTask && taskManager.Task.RecurrentFinalStep &&
                    !taskManager.Task.RecurrentHotFinalFailed && taskManager.Task.TryUseHotFinal && taskManager.Task.Status == MigrationTaskStatus.Failed)
                {
                    // final step failed
                    taskManager.Task.RecurrentHotFinalFailed = true;
                    // Clearing the flag lets StartBatchTasksByScheduler start the task again on a
                    // later check; no notification is sent for this failure.
                    taskManager.Task.WasRunByScheduler = false;
                    SaveTask(taskManager);
                }
                else if (!taskManager.Task.RecurrentIntermediateStep || UserSettings.Current.SendIntermediateMessages)
                {
                    // Intermediate steps of recurring tasks send a notification only when the user
                    // setting allows it; every other finish sends one.
                    EmailNotifier.NotifyOnConversionFinished(taskManager.Task, taskManager);
                }
                // change start time if repeatable
                if (taskManager.Task.ChangeRecurrentStartTime())
                {
                    // Saved only when ChangeRecurrentStartTime reports a change, which also
                    // updates the start table through SaveStartInfo.
                    SaveTask(taskManager);
                }
            }
        }

        #endregion
    }
}
