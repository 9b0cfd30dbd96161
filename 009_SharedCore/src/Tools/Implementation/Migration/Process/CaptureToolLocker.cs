/*
 * Makes migration tasks on the same source server take turns when their disks overlap by name.
 * Wait registers the locker in a static list and, if a locker already registered for that server
 * shares a disk, reports Paused and blocks on the locker's own monitor. Pulse removes the caller
 * and wakes the waiting lockers on that server that overlap its disks. Cancel wakes only the
 * caller's own blocked Wait. Wait must come before Pulse, since Pulse removes the entry that Wait
 * added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Process
{
    public class CaptureToolLocker
    {
        #region Variables
        /// <summary>
        /// Shared by all instances and also used as their lock; holds every locker that has called
        /// Wait and not yet Pulse.
        /// </summary>
        private static readonly List<CaptureToolLocker> CaptureToolLockers = new List<CaptureToolLocker>();

        private readonly object waitForCaptureLock = new object();

        private MigrationTask task;
        /// <summary>
        /// Changed under waitForCaptureLock; true only while this locker's Wait is blocked or about
        /// to block.
        /// </summary>
        private bool waitForCapture;
        private List<string> disksToMigrate = null;
        #endregion

        #region Properties
        private List<string> DisksToMigrate
        {
            get
            {
                // Built once from the task's disks and cached, so later changes to the task's disk
                // list are not seen.
                if (this.disksToMigrate == null)
                {
                    this.disksToMigrate = new List<string>();
                    foreach (Computer.LogicalDisk d in this.task.DisksForMigration)
                        this.disksToMigrate.Add(d.Name);
                }
                return this.disksToMigrate;
            }
        }
        #endregion

        #region Constructors
        public CaptureToolLocker(MigrationTask task)
        {
            this.task = task;
        }
        #endregion

        #region Methods
        public void Wait(BaseMigrationTaskManager.ChangeTaskStatusHandler changeTaskStatusHandler)
        {
            lock (waitForCaptureLock)
            {
                // The own lock is held from the check through Monitor.Wait, so a Pulse or Cancel
                // cannot come between deciding to wait and waiting; Monitor.Wait releases the lock
                // while blocked.
                this.waitForCapture = false;

                lock (CaptureToolLockers)
                {
                    foreach (CaptureToolLocker toolLocker in CaptureToolLockers)
                    {
                        if (toolLocker.task.SourceServer.Equals(task.SourceServer))
                        {
                            foreach (Computer.LogicalDisk d in toolLocker.task.DisksForMigration)
                            {
                                if (this.DisksToMigrate.Contains(d.Name))
                                {
                                    this.waitForCapture = true;
                                    break;
                                }
                            }
                            if (this.waitForCapture)
                                break;
                        }
                    }
                    // Added whether or not it must wait, so lockers that register later see it as
                    // ahead of them.
                    CaptureToolLockers.Add(this);
                }

                if (this.waitForCapture)
                {
                    changeTaskStatusHandler(MigrationTaskStatus.Paused);
                    // Returns once Pulse or Cancel clears waitForCapture and pulses this monitor.
                    System.Threading.Monitor.Wait(waitForCaptureLock);
                }
            }
        }
        public void Pulse()
        {
            lock (CaptureToolLockers)
            {
                CaptureToolLockers.Remove(this);

                bool priorTaskFound = false;
                List<string> wokenDisks = new List<string>();

                foreach (CaptureToolLocker toolLocker in CaptureToolLockers)
                {
                    if (toolLocker.task.SourceServer.Equals(task.SourceServer))
                    {
                        foreach (Computer.LogicalDisk d in toolLocker.task.DisksForMigration)
                        {
                            if (this.DisksToMigrate.Contains(d.Name))
                            {
                                lock (toolLocker.waitForCaptureLock)
                                {
                                    // A waiter is woken only if none of its disks were already
                                    // released to another waiter in this pass. Example: this task
                                    // had C and D; waiters T2 with D and T3 with C both wake. If
                                    // T3 also had D, it stays blocked until T2 calls Pulse.
                                    if (toolLocker.waitForCapture && !toolLocker.DisksToMigrate.Intersect(wokenDisks).Any())
                                    {
                                        toolLocker.waitForCapture = false;
                                        System.Threading.Monitor.Pulse(toolLocker.waitForCaptureLock);
                                        priorTaskFound = true;
                                        // Leaves only the disk loop, so the next locker is still
                                        // examined.
                                        break;
                                    }

                                }
                            }
                        }

                        if (priorTaskFound)
                            wokenDisks.AddRange(toolLocker.DisksToMigrate);
                        priorTaskFound = false;
                    }
                }
            }
        }
        public void Cancel()
        {
            lock (waitForCaptureLock)
            {
                // Cancel leaves the locker in the shared list; only Pulse removes it.
                if (waitForCapture)
                {
                    this.waitForCapture = false;
                    System.Threading.Monitor.Pulse(waitForCaptureLock);
                }
            }
        }
        #endregion
    }
}
