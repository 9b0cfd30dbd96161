using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Common.Entity;
using Dravelin.SharedCore.OperatingSystems;
using Dravelin.SharedCore.Enums;
using Dravelin.SharedCore.Wmi;
using Dravelin.SharedCore.Tools.Implementation.FileSystem;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Tools.Implementation.Conversion.Common;
using Dravelin.SharedCore.Tools.Implementation.VSE;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Tools.Implementation.Computer.Esx;
using Dravelin.SharedCore.Tools.Implementation.Computer.Common;
using Dravelin.SharedCore.Tools.Implementation.Source.Common;
using Dravelin.SharedCore.Tools.Implementation.Target.Common;
using Dravelin.SharedCore.Tools.Implementation.Source.CommonOs;
using Dravelin.SharedCore.Tools.Implementation.Target.ESX;
using Dravelin.SharedCore.Tools.Implementation.Target.XenServer;
using Dravelin.SharedCore.Tools.Implementation.OperationSystems.Helpers;
using Dravelin.SharedCore.Tools.Implementation.Source.Physical.Windows;
using Dravelin.SharedCore.Vmware.Esx;
using Dravelin.SharedCore.Tools.Implementation.Source.Virtual.Windows;
using Dravelin.SharedCore.Tools.Implementation.Target.VirtualPc;
using Dravelin.SharedCore.VirtualMachineConfiguration.Store;
using Dravelin.SharedCore.VirtualMachineConfiguration.Devices;
using Dravelin.SharedCore.Vmware.VmConfig;
using Dravelin.SharedCore.Vmware.VmConfig.Fields;
using Ini;
using Dravelin.SharedCore.VirtualMachineConfiguration;
using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;
using Dravelin.SharedCore.Vmware.Esx.Post;
using Dravelin.SharedCore.Xen;
using Dravelin.SharedCore.Tools.Implementation.Traffic.Virtual.Esx;
using Dravelin.SharedCore.Tools.Implementation.Conversion.Impl;
using Dravelin.SharedCore.Tools.Interfaces;
using Dravelin.SharedCore.Tools.Implementation.Source.Virtual.VirtualPc;
using Dravelin.SharedCore.Tools.Implementation.Source.Virtual.Xen;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Tools.Implementation.OperationResults;
using XenAPI;
using Dravelin.SharedCore.Tools.Implementation.VSE.Entity;
using Dravelin.SharedCore.Vmware.Exceptions;
using Dravelin.SharedCore.Tools.Implementation.Computer.Common.Config;
using Dravelin.SharedCore.Tools.Implementation.StorageSpace;
using Dravelin.SharedCore.Tools.Interfaces.Core;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common.Interfaces;
using Dravelin.SharedCore.VSS;
using Dravelin.SharedCore.Compression;
using Dravelin.SharedCore.Tools.Implementation.Traffic.Physical.Windows;
using Dravelin.SharedCore.Tools.Implementation.Conversion.Info.Notification;
using VMware.Vim;
using Common.Logging;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common.Result;
using Dravelin.SharedCore.Tools.Implementation.Base;
using Dravelin.SharedCore.NetworkLayer;
using Dravelin.SharedCore.Tools.Interfaces.Base;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Process
{
    public class MigrationTasksCountLocker
    {
        static readonly object TasksCountLock = new object();
        static int TasksCount = 0;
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
                            if (task.SourceServer.Name == null)
                            {
                                wait = false;
                                break;
                            }

                            this.keySourceServer = task.SourceServer.Name;
                            this.keyTargetServer = task.TargetType == MigrationTask.TargetTypeCodes.ESXServer || task.TargetType == MigrationTask.TargetTypeCodes.XENServer
                                ? "ESX: " + task.EsxServer.Address : task.TargetServer.Name;

                            int sourceServerUsesCount = TasksUsingSameServerCount.Contains(keySourceServer) 
                                ? (int)TasksUsingSameServerCount[keySourceServer] : 0;

                            int targetServerUsesCount = TasksUsingSameServerCount.Contains(keyTargetServer)
                                ? (int)TasksUsingSameServerCount[keyTargetServer] : 0;

                            if (UserSettings.Current.LimitRunningTasksUsingSameServer &&
                                Math.Max(sourceServerUsesCount, targetServerUsesCount) >= UserSettings.Current.MaxRunningTasksUsingSameServer)
                            {
                                changeTaskStatusHandler(MigrationTaskStatus.Paused);
                                Monitor.Pulse(TasksCountLock);
                                Monitor.Wait(TasksCountLock);
                            }
                            else
                            {
                                TasksUsingSameServerCount[keySourceServer] = ++sourceServerUsesCount;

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
                    wait = false;
                    Monitor.PulseAll(TasksCountLock);
                }
            }
        }
    }
}
