/*
 * Throttles batch-mode migration tasks: each task waits until both a global running-task limit and
 * a per-server limit allow it to start. All instances share one static lock, the running total and
 * a table of use counts keyed by server, and each instance remembers which keys it counted. A task
 * calls Wait before it runs and Pulse when it finishes; Pulse returns its counts and wakes one
 * waiter. Cancel releases a task that is still waiting, and PulseAll wakes every waiter so each
 * one re-checks the limits. Tasks in any other mode pass through every method unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.VirtualMachineConfiguration.Store;
using Dravelin.SharedCore.VirtualMachineConfiguration.Devices;
using Dravelin.SharedCore.VirtualMachineConfiguration;
using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;
using Dravelin.SharedCore.Xen;
using Dravelin.SharedCore.Application;
using XenAPI;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Process
{
    public class MigrationTasksCountLocker
    {
        static readonly object TasksCountLock = new object();
        static int TasksCount = 0;
        /// <summary>
        /// Maps a server key to the number of running tasks that use it. A key is removed when its
        /// count drops to zero, so any key that is present has a count of at least 1.
        /// </summary>
        static readonly Hashtable TasksUsingSameServerCount = new Hashtable();

        MigrationTask task;
        bool wait;

        string keySourceServer;
        string keyTargetServer;
        bool tasksCountIncremented;

        public MigrationTasksCountLocker(MigrationTask task)
        {
            this.task = task;
        }

        /// <summary>
        /// Blocks the calling thread until both limits have room, reporting Paused through the
        /// handler each time it has to sleep. The handler runs while TasksCountLock is held. The
        /// loop checks both limits again after every wake-up, because being pulsed does not
        /// guarantee that a slot is free.
        /// </summary>
        public void Wait(BaseMigrationTaskManager.ChangeTaskStatusHandler changeTaskStatusHandler)
        {
            if (task.Mode == MigrationMode.Batch)
            {
                wait = true;
                while (wait)
                {
                    lock (TasksCountLock)
                    {
                        if (UserSettings.Current.LimitRunningTasks &&
                            TasksCount >= UserSettings.Current.MaxRunningTasks)
                        {
                            changeTaskStatusHandler(MigrationTaskStatus.Paused);
                            Monitor.Wait(TasksCountLock);
                        }
                        else
                        {
                            // When the source has no name, the task is let through without being
                            // counted. tasksCountIncremented stays false, so a later Pulse changes
                            // nothing.
                            if (task.SourceServer.Name == null)
                            {
                                wait = false;
                                break;
                            }

                            this.keySourceServer = task.SourceServer.Name;
                            // ESXServer and XENServer targets are keyed by EsxServer.Address with
                            // an "ESX: " prefix; all other targets are keyed by the target
                            // server's name.
                            this.keyTargetServer = task.TargetType == MigrationTask.TargetTypeCodes.ESXServer || task.TargetType == MigrationTask.TargetTypeCodes.XENServer
                                ? "ESX: " + task.EsxServer.Address : task.TargetServer.Name;

                            int sourceServerUsesCount = TasksUsingSameServerCount.Contains(keySourceServer) 
                                ? (int)TasksUsingSameServerCount[keySourceServer] : 0;

                            int targetServerUsesCount = TasksUsingSameServerCount.Contains(keyTargetServer)
                                ? (int)TasksUsingSameServerCount[keyTargetServer] : 0;

                            // Math.Max lets the busier of the two servers decide. With a limit of
                            // 2, a source used by 1 task and a target used by 2 give 2, so the
                            // task pauses.
                            if (UserSettings.Current.LimitRunningTasksUsingSameServer &&
                                Math.Max(sourceServerUsesCount, targetServerUsesCount) >= UserSettings.Current.MaxRunningTasksUsingSameServer)
                            {
                                changeTaskStatusHandler(MigrationTaskStatus.Paused);
                                // Before going back to sleep, this thread passes a wake-up on to
                                // another waiter whose servers may be free even though these are
                                // not.
                                Monitor.Pulse(TasksCountLock);
                                Monitor.Wait(TasksCountLock);
                            }
                            else
                            {
                                TasksUsingSameServerCount[keySourceServer] = ++sourceServerUsesCount;

                                // When source and target share a key, that server is counted only
                                // once; Pulse applies the same test when it undoes the counts.
                                if (keySourceServer != keyTargetServer)
                                {
                                    TasksUsingSameServerCount[keyTargetServer] = ++targetServerUsesCount;
                                }

                                TasksCount++;
                                tasksCountIncremented = true;
                                wait = false;
                            }
                        }
                    }
                }
            }
        }

        public void Pulse()
        {
            if (task.Mode == MigrationMode.Batch)
            {
                lock (TasksCountLock)
                {
                    if (tasksCountIncremented)
                    {
                        // Uses the keys that Wait stored, so it subtracts exactly the counts this
                        // instance added.
                        int sourceServerUsesCount = (int)TasksUsingSameServerCount[keySourceServer] - 1;

                        if (sourceServerUsesCount > 0)
                        {
                            TasksUsingSameServerCount[keySourceServer] = sourceServerUsesCount;
                        }
                        else
                        {
                            TasksUsingSameServerCount.Remove(keySourceServer);
                        }

                        if (keySourceServer != keyTargetServer)
                        {
                            int targetServerUsesCount = (int)TasksUsingSameServerCount[keyTargetServer] - 1;
                            if (targetServerUsesCount > 0)
                            {
                                TasksUsingSameServerCount[keyTargetServer] = targetServerUsesCount;
                            }
                            else
                            {
                                TasksUsingSameServerCount.Remove(keyTargetServer);
                            }
                        }

                        TasksCount--;
                        tasksCountIncremented = false;

                        Monitor.Pulse(TasksCountLock);
                    }
                }
            }
        }

        public static void PulseAll()
        {
            lock (TasksCountLock)
            {
                Monitor.PulseAll(TasksCountLock);
            }
        }

        public void Cancel()
        {
            if (task.Mode == MigrationMode.Batch)
            {
                lock (TasksCountLock)
                {
                    // Clears this instance's flag and wakes every waiter. The cancelled task
                    // leaves its loop without being counted; the others re-check and sleep again
                    // unless the limits now allow them to start.
                    wait = false;
                    Monitor.PulseAll(TasksCountLock);
                }
            }
        }
    }
}
