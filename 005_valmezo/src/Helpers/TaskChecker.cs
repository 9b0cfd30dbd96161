/*
 * Validates a migration task before it runs and reports whether it passed. CheckTask opens a modal
 * InvBackgroundTaskForm that is given this object, then returns the result field once the dialog
 * closes. PerformTask runs its checks in a fixed order: servers, licenses, operating system and
 * RAM limits, names and folders, adapter compatibility, existing folders and files, the SFTP
 * daemon version, and free space or image size. The first failing check shows a message, sets
 * result to false and returns. Several steps also change the task in place, such as clearing share
 * settings, swapping the server object, capping RAM and setting Overwrite, RunVm, RecurrentSucceed
 * or the adapter type. The private helpers reach the target through SftpClient for ESX and Xen
 * targets, and through System.IO for network shared folders.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Dravelin.Transport.Sftp;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Dravelin.SharedGui.Forms.Specialized;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Common.Background;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Application;
using Dravelin.Valmezo.Client.Gui.Common.Forms;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Xen;
using Dravelin.SharedCore.Utils;
using Dravelin.SharedCore.Esx;
using Dravelin.Valmezo.Client.Common.Objects.PE;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Dravelin.SharedCore.Linux;
using Dravelin.SharedCore.Computer;
using System.IO;
using Dravelin.Valmezo.Client.Common.Exceptions;

namespace Dravelin.Valmezo.Client.Helpers
{
    /// <summary>
    /// A background task that checks one MigrationTask. The result field starts as true and is only
    /// ever set to false, so a reused instance keeps an earlier failure.
    /// </summary>
    class TaskChecker : InvBackgroundTask
    {
        /// <summary>
        /// The task under check. PerformTask and the helpers read it and also change it, so its
        /// state after a check depends on how far the checks got.
        /// </summary>
        MigrationTask task;
        /// <summary>
        /// Owner window for the modal dialog. NetworkFileChecker.Check also receives it.
        /// </summary>
        UserControl control;
        /// <summary>
        /// Upper bound for the IDE device check in PerformTask: the disk count, plus one slot when
        /// a CD is created or the VM type is Vmware, must not exceed 4.
        /// </summary>
        private const int MaxIdeDeviceCount = 4;
        /// <summary>
        /// Compared with SourceServer.RamCount for ContinuousProtection, ServicePackRecurrentTask
        /// and Cutover tasks. A RamCount of 0 skips the comparison.
        /// </summary>
        private const int minRamCountForRcc = 500;
        /// <summary>
        /// Set by CheckTask before the dialog opens. When true, each warning text is prefixed with
        /// the translated "preparing conversion failed" message.
        /// </summary>
        private bool isPreparingConversion;
        /// <summary>
        /// Outcome that CheckTask returns. Each failing branch of PerformTask sets it to false
        /// before returning.
        /// </summary>
        private bool result = true;

        public TaskChecker(MigrationTask task, UserControl control)
        {
            this.task = task;
            this.control = control;
        }

        /// <summary>
        /// Same as CheckTask(false), so warnings carry no conversion prefix.
        /// </summary>
        public bool CheckTask()
        {
            return CheckTask(false);
        }

        /// <summary>
        /// Stores the flag first so that PerformTask can build currentOperation from it. The dialog
        /// is then shown modally over control, and result is read only after ShowDialog returns.
        /// </summary>
        public bool CheckTask(bool isPreparingConversion)
        {
            this.isPreparingConversion = isPreparingConversion;

            InvBackgroundTaskForm tf = new InvBackgroundTaskForm(this);
            tf.Initialize();
            tf.ShowDialog(control);

            return result;
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this reads as (not sector copying AND type is
        /// neither ContinuousProtection nor Cutover) OR type is ContinuousProtection.
        /// ContinuousProtection always yields true and Cutover always yields false. Any other type
        /// yields true only when UseSectorCopying is false.
        /// </summary>
        private bool vssNeeded(MigrationTask task)
        {
            return !task.UseSectorCopying && (task.TaskType != MigrationTask.TaskScheduleType.ContinuousProtection &&
                    task.TaskType != MigrationTask.TaskScheduleType.Cutover) ||
                    task.TaskType == MigrationTask.TaskScheduleType.ContinuousProtection;
        }

        /// <summary>
        /// Resets target share data from an earlier run. Disk-level and task-level TargetShare are
        /// nulled only when DisksForMigration is non-null, while TargetBlockDevices is nulled on
        /// its own.
        /// </summary>
        public void ClearOldShareSettings()
        {
            ///Очищаем старые настроки шары
            if (task.DisksForMigration != null)
            {
                foreach (LogicalDisk disk in task.DisksForMigration)
                {
                    disk.TargetShare = null;
                }
                task.TargetShare = null;
            }
            if (task.TargetBlockDevices != null)
            {
                task.TargetBlockDevices = null;
            }
        }

        /// <summary>
        /// The order of these checks matters because later steps rely on earlier ones: SourceServer
        /// is dereferenced freely after its null check, and adapter validation runs after the
        /// Lsi-to-Bus adjustment for old systems. The user-question steps may set Overwrite before
        /// later checks fail.
        /// </summary>
        public override void PerformTask()
        {
            // Built before the SourceServer null check, so the {server} placeholder falls back to
            // "unknown" when there is no source. When not preparing a conversion the prefix is
            // empty.
            string currentOperation = isPreparingConversion ?
                Translator.GetString("MW_PreparingConversionFailed").Replace("{server}", task.SourceServer != null ? task.SourceServer.Name : "unknown") : "";
            // ESX and Xen targets both need EsxServer. This is checked before
            // ClearOldShareSettings, so a missing target returns with the old share settings
            // untouched.
            if (task.TargetType == MigrationTask.TargetTypeCodes.ESXServer ||
                task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
            {
                if (task.EsxServer == null)
                {
                    InvMessageBox.ShowWarning(Program.mainForm,
                        currentOperation + Translator.GetString("MW_TargetServerNotSpecified"));
                    result = false;
                    return;
                }
            }

            // Clears the shares before any further validation, so every later failure leaves the
            // task without them.
            ClearOldShareSettings();

            if (task.SourceServer == null)
            {
                InvMessageBox.ShowWarning(Program.mainForm,
                    currentOperation + Translator.GetString("MW_SourceServerNotSpecified"));
                result = false;
                return;
            }
            // Continuous protection never starts the VM or stops the source. The ESX branch near
            // the end sets RunVm to true only for other task types.
            if (task.TaskType == MigrationTask.TaskScheduleType.ContinuousProtection)
            {
                task.RunVm
                    = task.StopSource = false;
            }
            // For non-network-folder targets with an address, the task's server object is replaced
            // by the first stored server with the same address. If storage has none, the check
            // stops with MW_ServerDeleted.
            if (task.EsxServer != null && task.EsxServer.Address != null && task.TargetType != MigrationTask.TargetTypeCodes.NetworkSharedFolder)
            {
                if (ServerStorageManager.ServerStorage.ContainServer(task.EsxServer.Address))
                {
                    task.EsxServer = ServerStorageManager.ServerStorage.GetFirstServerByAdress(task.EsxServer.Address);
                }
                else
                {
                    InvMessageBox.ShowWarning(Program.mainForm,
                        currentOperation + Translator.GetString("MW_ServerDeleted").Replace("{server}", task.EsxServer.Address));
                    result = false;
                    return;
                }
            }
            // For these VM types, any OS disk reporting an x64 architecture stops the check. The
            // first such disk ends the loop.
            if (task.X2VMigrationOptions.VmType == VmType.HostedOnline
                || task.X2VMigrationOptions.VmType == VmType.Vmware
                || task.X2VMigrationOptions.VmType == VmType.Vmware)
            {
                foreach (LogicalDisk ld in task.DisksForOsMigration)
                {
                    if (ld.OsInfo.OsArchitecture == OsArchitecture.x64)
                    {
                        InvMessageBox.ShowWarning(Program.mainForm,
                            currentOperation + Translator.GetString("MW_64BitToVirtualPC"));
                        result = false;
                        return;
                    }
                }
            }
            // Vista and Win2K8 sources are rejected. A null CurrentOs passes both checks.
            if (task.SourceServer.CurrentOs != null &&
                task.SourceServer.CurrentOs.Version == OsVersion.WinVista)
            {
                InvMessageBox.ShowWarning(Program.mainForm,
                    currentOperation + Translator.GetString("MW_VistaNotSupported"));
                result = false;
                return;
            }
            if (task.SourceServer.CurrentOs != null &&
                task.SourceServer.CurrentOs.Version == OsVersion.Win2K8)
            {
                InvMessageBox.ShowWarning(Program.mainForm,
                    currentOperation + Translator.GetString("MW_Win2K8NotSupported"));
                result = false;
                return;
            }

            // RDM cannot be combined with separate image files.
            if (task.UseRdm && task.SeparateImageFiles)
            {
                InvMessageBox.ShowWarning(Program.mainForm,
                    currentOperation + Translator.GetString("MW_RDMNoSeparate"));
                result = false;
                return;
            }
            // This warning carries no currentOperation prefix and is shown with a link. The
            // activator is cast directly, so a different activator type would throw here.
            if (!((ValmezoActivator)InvApplication.ProductActivator).ContinuousProtectionEnabled && task.TaskType == MigrationTask.TaskScheduleType.ContinuousProtection)
            {
                InvMessageBox.ShowLinkWarning(Program.mainForm, Translator.GetString("MW_ContinProtectionLicenseError"), "http://www.vendor.example/products/vConverter/", null);
                result = false;
                return;
            }

            // A TargetServer of type InvComputerPE requires the ColdMigrationEnabled license flag.
            if (task.TargetServer is InvComputerPE && !(InvApplication.ProductActivator as ValmezoActivator).ColdMigrationEnabled)
            {
                InvMessageBox.ShowWarning(Program.mainForm,
                    currentOperation + Translator.GetString("ColdMigrationLicenseError"));
                result = false;
                return;
            }
            // RamCount 0 is skipped. Otherwise, for the three listed task types, for example a
            // RamCount of 256 fails and 512 passes against the limit of 500.
            if (task.SourceServer.RamCount != 0)
            {
                if (task.TaskType == MigrationTask.TaskScheduleType.ContinuousProtection ||
                    task.TaskType == MigrationTask.TaskScheduleType.ServicePackRecurrentTask ||
                    task.TaskType == MigrationTask.TaskScheduleType.Cutover)
                {
                    if (task.SourceServer.RamCount < minRamCountForRcc)
                    {
                        InvMessageBox.ShowWarning(Program.mainForm,
                            currentOperation + Translator.GetString("MW_RamLowForRcc"));
                        result = false;
                        return;
                    }
                }
            }
            // Name rules are in CheckVMName: 1 to 80 word characters, spaces or hyphens, with no
            // outer whitespace.
            if (!CheckVMName(task.TargetVMName))
            {
                InvMessageBox.ShowWarning(Program.mainForm,
                    currentOperation + Translator.GetString("MW_InvalidVMName"));
                result = false;
                return;
            }

            // A null or empty disk list stops here, so the loops below can assume at least one
            // disk.
            if (task.DisksForMigration == null || task.DisksForMigration.Count <= 0)
            {
                InvMessageBox.ShowWarning(Program.mainForm,
                    currentOperation + Translator.GetString("MW_SourceDisksNotSpecified"));
                result = false;
                return;
            }
            // Per-disk folder rules. A non-empty folder shorter than 13 characters is rejected,
            // which also keeps the index Length - 2 in range below. A folder with leading or
            // trailing whitespace, or a space as its second-to-last character, is rejected. For
            // example, "/vmfs/volumes/ds1/" (18 characters) passes because position 16 is '1'.
            foreach (LogicalDisk disk in task.DisksForMigration)
            {
                if (disk.TargetFolder.Length > 0 && disk.TargetFolder.Length < 13)
                {
                    InvMessageBox.ShowWarning(Program.mainForm,
                        currentOperation + Translator.GetString("MW_InvalidFolder"));
                    result = false;
                    return;
                }

                if (disk.TargetFolder.Length > 0)
                {
                    if (disk.TargetFolder.Trim().Length != disk.TargetFolder.Length ||
                        disk.TargetFolder[disk.TargetFolder.Length - 2] == ' ')
                    {
                        InvMessageBox.ShowWarning(Program.mainForm,
                            currentOperation + Translator.GetString("MW_InvalidFolder"));
                        result = false;
                        return;
                    }
                }
                // Outside Xen, the image folder is created at once by plain concatenation. For
                // example, "/vmfs/volumes/ds1/" plus "web01" gives "/vmfs/volumes/ds1/web01".
                if (disk.TargetFolder.Length > 0 && task.TargetType != MigrationTask.TargetTypeCodes.XENServer)
                    // create folder to store image
                    if (!CreateFolder(task, disk.TargetFolder + task.TargetVMName))
                    {
                        InvMessageBox.ShowWarning(Program.mainForm,
                            currentOperation + Translator.GetString("ME_CreateFolderFailed"));
                        result = false;
                        return;
                    }
            }
            // The task-level folder gets the same whitespace rules as the disk folders but no
            // minimum length. An empty folder is left to the validity check further down.
            if (task.TargetFolder.Length > 0)
            {
                if (task.TargetFolder.Trim().Length != task.TargetFolder.Length ||
                    task.TargetFolder[task.TargetFolder.Length - 2] == ' ')
                {
                    InvMessageBox.ShowWarning(Program.mainForm,
                        currentOperation + Translator.GetString("MW_InvalidFolder"));
                    result = false;
                    return;
                }
            }
            // For Xen, TargetFolder must match a datastore name known to XenSpecManager.
            if (task.TargetType == MigrationTask.TargetTypeCodes.XENServer && task.EsxServer is XenServerInfo)
            {
                if (!XenSpecManager.CheckDataStoreName(task.TargetFolder, task.EsxServer as XenServerInfo))
                {
                    InvMessageBox.ShowWarning(Program.mainForm,
                        currentOperation + Translator.GetString("ME_FindDatastoreFailed"));
                    result = false;
                    return;
                }

            }
            #region network folder names
            // Network shared folders first go through NetworkFolderChecker. If that rejects the
            // name, the folder is accepted only if the process can switch its current directory to
            // it. The finally block restores the previous directory whether or not the switch
            // worked. Other targets only need a non-empty folder.
            bool targetFolderValid = false;
            if (task.TargetType == MigrationTask.TargetTypeCodes.NetworkSharedFolder)
            {
                targetFolderValid = NetworkFolderChecker.CheckNetworkFolderName(task.TargetFolder);

                if (!targetFolderValid)
                {
                    string oldDir = Environment.CurrentDirectory;
                    targetFolderValid = true;
                    try
                    {
                        Directory.SetCurrentDirectory(task.TargetFolder); // use .Net Framwork function, wot works with local and network folders
                    }
                    catch
                    {
                        targetFolderValid = false;
                    }
                    finally
                    {
                        Directory.SetCurrentDirectory(oldDir);
                    }
                }
            }
            else
            {
                targetFolderValid = !String.IsNullOrEmpty(task.TargetFolder);
            }
            #endregion

            // An invalid or empty target folder stops the check with MW_TargetFileNotSpecified.
            if (!targetFolderValid)
            {
                InvMessageBox.ShowWarning(Program.mainForm,
                    currentOperation + Translator.GetString("MW_TargetFileNotSpecified"));
                result = false;
                return;
            }
            // Applies to continuous protection and to the final step of a cutover. The final date
            // must be strictly later than start plus interval. For example, a start of 10:00 with
            // a 1 hour interval rejects a final time of 11:00 and accepts 11:01.
            if (task.TaskType == MigrationTask.TaskScheduleType.ContinuousProtection ||
                (task.TaskType == MigrationTask.TaskScheduleType.Cutover &&
                 task.DifferentTargetStep == MigrationTask.DifferentTargetStepType.Final))
            {
                if (task.FinalDateTime <= task.StartDateTime + task.SynchronizationInterval)
                {
                    InvMessageBox.ShowWarning(Program.mainForm,
                            currentOperation + Translator.GetString("MW_CutoverFinalSyncDate"));
                    result = false;
                    return;
                }
            }
            // A Xen target without UseVa must store to a storage repository whose type, looked up
            // by the TargetFolder name, is exactly "lvm".
            if (task.TargetType == MigrationTask.TargetTypeCodes.XENServer && task.EsxServer is XenServerInfo)
            {
                if (!(task.EsxServer as XenServerInfo).UseVa)
                {
                    string srType = XenVirtualAppliance.GetSRTypebyName(task.TargetFolder, task.EsxServer as XenServerInfo);
                    if (srType != "lvm")
                    {
                        InvMessageBox.ShowWarning(Program.mainForm,
                            currentOperation + Translator.GetString("MW_UseLVMonlyWithXen"));
                        result = false;
                        return;
                    }
                }
            }
            // Only the first OS disk is looked at, and the <= comparison relies on the order of
            // the OsVersion values. On such systems a task that vssNeeded flags is rejected;
            // otherwise an Lsi adapter is changed to Bus before the adapter check below.
            if (task.SourceServer != null &&
                task.SourceServer.DisksWithOs != null &&
                task.SourceServer.DisksWithOs.Count > 0 &&
                // Windows 9x have version "Unknown" when WindowsPE collecting information, but actually it is Win9x. so skip this check
                task.SourceServer.DisksWithOs[0].OsInfo.Version <= OsVersion.Win2K)
            {
                if (vssNeeded(task))
                {
                    InvMessageBox.ShowWarning(Program.mainForm,
                            currentOperation + Translator.GetString("MW_ByFileW2K"));
                    result = false;
                    return;
                }
                if (task.X2VMigrationOptions.AdapterType == AdapterType.Lsi)
                    task.X2VMigrationOptions.AdapterType = AdapterType.Bus;
            }
            // The allowed adapters depend on the source OS and the VM type (see
            // GetAcceptableAdapters). An empty list and a chosen adapter outside the list are
            // separate failures, and both are also logged.
            List<AdapterType> acceptableAdapters = GetAcceptableAdapters(task);
            if (acceptableAdapters.Count <= 0)
            {
                InvMessageBox.ShowWarning(Program.mainForm,
                            currentOperation + Translator.GetString("MW_NoCompatibleAdapter"));
                Log.Warn(currentOperation + Translator.GetString("MW_NoCompatibleAdapter"));
                result = false;
                return;
            }
            if (!acceptableAdapters.Contains(task.X2VMigrationOptions.AdapterType))
            {
                InvMessageBox.ShowWarning(Program.mainForm,
                            currentOperation + Translator.GetString("MW_WrongTypeAdapter"));
                Log.Warn(currentOperation + Translator.GetString("MW_WrongTypeAdapter"));
                result = false;
                return;
            }
                
            // Applies only when each disk gets its own image on IDE. For example, 3 disks plus a
            // CD gives 4 devices and passes, while 4 disks plus a CD gives 5 and fails.
            if (task.TargetType != MigrationTask.TargetTypeCodes.XENServer)
            {
                if (task.SeparateImageFiles && task.X2VMigrationOptions.AdapterType == AdapterType.Ide)
                {
                    int diskCount = task.DisksForMigration.Count;
                    int additional = (task.VmOptions.CreateCD || task.X2VMigrationOptions.VmType == VmType.Vmware ||
                                      task.X2VMigrationOptions.VmType == VmType.Vmware) ? 1 : 0;
                    if (diskCount + additional > MaxIdeDeviceCount)
                    {
                        InvMessageBox.ShowWarning(Program.mainForm,
                            currentOperation + Translator.GetString("MW_SpecifiedTooMuchIdeDisks"));
                        result = false;
                        return;
                    }
                }
            }
            // For Xen sector copying, the user is asked once, at the first disk being shrunk (0 <
            // Resize < Size). Any answer other than No breaks the loop, so later disks are not
            // asked about. No ends the check without a message.
            if (task.TargetType == MigrationTask.TargetTypeCodes.XENServer && task.UseSectorCopying)
            {
                foreach (LogicalDisk disk in task.DisksForMigration)
                {
                    if (disk.Resize < disk.Size && disk.Resize > 0)
                        if (InvMessageBox.ShowQuestion(Program.mainForm, 
                            Translator.GetString("MQ_XenResizeDownBlockBased")) != DialogResult.No)
                            break;
                        else
                        {//no resize - no migration
                            result = false;
                            return;
                        }
                }
            }
            // Non-Linux sources going to ESX or Xen must use NTFS on every disk. The comparison
            // ignores case through ToUpper.
            if (!(task.SourceServer is InvComputerLinux))
            {
                if (task.TargetType == MigrationTask.TargetTypeCodes.ESXServer ||
                    task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
                {
                    foreach (LogicalDisk logDisk in task.DisksForMigration)
                    {
                        if (logDisk.FileSystem.ToUpper().CompareTo("NTFS") != 0)
                        {
                            InvMessageBox.ShowWarning(Program.mainForm,
                                currentOperation + Translator.GetString("MW_NotNtfsToEsxnotSupported"));
                            result = false;
                            return;
                        }
                    }
                }
            }
            // For network shared folders, each path from UsingFiles must pass CheckFileSymbols.
            // The failing path is shown above the message.
            if (task.TargetType == MigrationTask.TargetTypeCodes.NetworkSharedFolder)
            {
                foreach (string file in task.UsingFiles())
                {
                    if (!CheckFileSymbols(task, file))
                    {
                        InvMessageBox.ShowWarning(Program.mainForm,
                            currentOperation + file + "\n" + Translator.GetString("MW_InvalidFileName"));
                        result = false;
                        return;
                    }
                }
            }
            // Runs on a first run, or always for Cutover. Outside Xen, missing resource folders
            // are created without asking the user, and the image folder TargetFolder +
            // TargetVMName is then created. Either creation failing stops the check.
            if (!task.RecurrentSucceed || task.TaskType == MigrationTask.TaskScheduleType.Cutover)
            {
                if (task.TargetType != MigrationTask.TargetTypeCodes.XENServer)
                {
                    List<string> noExistFolders = CheckFoldersExists(task);
                    if (noExistFolders.Count > 0)
                    {
                        string info = Translator.GetString("MW_TargetFoldersNotExist") + "\n\n";
                        foreach (string nof in noExistFolders)
                        {
                            info += nof + "\n";
                        }
                        info += "\n" + Translator.GetString("MW_DoYouWantToCreateIt");

                            if (!CreateFolders(task, noExistFolders))
                            {
                                InvMessageBox.ShowWarning(Program.mainForm,
                                            currentOperation + Translator.GetString("ME_CreateFolderFailed"));
                                result = false;
                                return;
                            }
                    }
                    //  create folder for image if it's not exists already created
                    if (task.TargetType != MigrationTask.TargetTypeCodes.XENServer && !CreateFolder(task, task.TargetFolder + task.TargetVMName))
                    {
                        InvMessageBox.ShowWarning(Program.mainForm,
                                currentOperation + Translator.GetString("ME_CreateFolderFailed"));
                        result = false;
                        return;
                    }
                }
            }


            // ESX target: a VM with the target name that is already powered on blocks the
            // migration.
            if (task.TargetType == MigrationTask.TargetTypeCodes.ESXServer)
            {
                EsxApi api = new EsxApi();
                if (api.IsVmOn(task.TargetVMName, task.EsxServer))
                {
                    InvMessageBox.ShowWarning(Program.mainForm,
                            currentOperation + Translator.GetString("ME_VMExistsAndOn"));
                    result = false;
                    return;
                }
            }

            // Xen target: the server must be a XenServer release, the VM must not already exist,
            // and no VM with that name may be running.
            if (task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
            {
                if (!XenSpecManager.IsXenServerRelease(task.EsxServer as XenServerInfo))
                {
                    InvMessageBox.ShowWarning(Program.mainForm,
                             currentOperation + Translator.GetString("ME_NotXenServerRel"));
                    result = false;
                    return;
                }
                if (VmHelper.VmExists(task))
                {
                    InvMessageBox.ShowWarning(Program.mainForm,
                            currentOperation + Translator.GetString("ME_VMAlreadyExists"));
                    result = false;
                    return;
                }
                if (XenSpecManager.IsVmOn(task.TargetVMName, (task.EsxServer as XenServerInfo)))
                {
                    InvMessageBox.ShowWarning(Program.mainForm,
                        currentOperation + Translator.GetString("ME_VMExistsAndOn"));
                    result = false;
                    return;
                }
            }

            // With UseVa, several disks need separate image files. For Xen, the VA VM must exist
            // and its name must be unique. For ESX, the VA name must pass
            // EsxVirtualAppliance.CheckVMName.
            if (task.EsxServer != null &&
                task.EsxServer.UseVa)
            {
                if (!task.SeparateImageFiles &&
                    task.DisksForMigration.Count > 1)
                {
                    InvMessageBox.ShowWarning(Program.mainForm,
                            currentOperation + Translator.GetString("ME_VANotSupportedSeparateFiles"));
                    result = false;
                    return;
                }

                if (task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
                {
                    if (!XenSpecManager.CheckVMExists(task.EsxServer.VaVmName, (task.EsxServer as XenServerInfo)))
                    {
                        InvMessageBox.ShowWarning(Program.mainForm,
                            currentOperation + Translator.GetString("ME_CannotFindXenVA") + " " + task.EsxServer.VaVmName);
                        result = false;
                        return;
                    }
                    if (XenSpecManager.CheckVMNameCount(task.EsxServer.VaVmName, (task.EsxServer as XenServerInfo)) > 1)
                    {
                        InvMessageBox.ShowWarning(Program.mainForm,
                            currentOperation + Translator.GetString("ME_VANameIsNotUnique"));
                        result = false;
                        return;
                    }
                }

                if (task.TargetType == MigrationTask.TargetTypeCodes.ESXServer)
                {
                    if (!EsxVirtualAppliance.CheckVMName(task.EsxServer.VaVmName, task.EsxServer))
                    {
                        InvMessageBox.ShowWarning(Program.mainForm,
                            currentOperation + Translator.GetString("ME_CannotFindEsxVA") + " " + task.EsxServer.VaVmName);
                        result = false;
                        return;
                    }
                }

            }

            // ESX with UseVa on a first run: if the VM already exists, the user chooses whether to
            // replace it. Yes sets Overwrite, and an exception from OverwritingVM is only logged,
            // so the check goes on. No ends the check.
            if (task.TargetType == MigrationTask.TargetTypeCodes.ESXServer && task.EsxServer != null &&
                task.EsxServer.UseVa && !task.RecurrentSucceed &&
                VmHelper.VmExists(task))
            {

                string info = Translator.GetString("MQ_SpecifiedVmExists") + "\n\n";
                info += task.TargetVMName + "\n";
                info += "\n" + Translator.GetString("MQ_DoYouWantToReplaceIt");

                if (InvMessageBox.ShowQuestion(Program.mainForm,info) ==
                    DialogResult.Yes)
                {
                    task.Overwrite = true;
                    try
                    {
                        EsxApi api = new EsxApi();
                        api.OverwritingVM(task.GetCurrentTargetImageFileName,task.TargetVMName,task.EsxServer);
                    }
                    catch (Exception e)
                    {
                        Log.Error("Overwriting failed", e);
                    }
                }
                else
                {
                    result = false;
                    return;
                }

            }

            // For a recurrent task that already succeeded, or for the final cutover step,
            // overwriting is disabled and existing target files are required. RecurrentSucceed is
            // then set, which makes the next block keep Overwrite false instead of asking.
            List<string> targetFilesExists = GetFilesExists(task);
            if (task.RecurrentTask && task.RecurrentSucceed ||
                (task.TaskType == MigrationTask.TaskScheduleType.Cutover &&
                 task.DifferentTargetStep == MigrationTask.DifferentTargetStepType.Final))
            {
                task.Overwrite = false;

                if (targetFilesExists.Count < 1)
                {
                    InvMessageBox.ShowWarning(Program.mainForm, Translator.GetString("ME_TargetVMNotFound"));
                    result = false;
                    return;
                }

                task.RecurrentSucceed = true;
            }

            // On a first run, existing target files are listed and the user confirms replacing
            // them. Answering anything but Yes ends the check.
            if (targetFilesExists.Count > 0)
            {
                if (task.RecurrentSucceed)
                {
                    task.Overwrite = false;
                }
                else
                {
                    string info = Translator.GetString("MQ_SpecifiedFileExists") + "\n\n";
                    foreach (string tf in targetFilesExists)
                    {
                        info += tf + "\n";
                    }
                    info += "\n" + Translator.GetString("MQ_DoYouWantToReplaceIt");

                    if (InvMessageBox.ShowQuestion(Program.mainForm, info) ==
                        DialogResult.Yes)
                    {
                        task.Overwrite = true;
                    }
                    else
                    {
                        result = false;
                        return;
                    }
                }
            }

            // For non-Linux sources, a false CheckHalType ends the check without a message from
            // this method.
            if (!(task.SourceServer is InvComputerLinux) && !(task.CheckHalType()))
            {
                result = false;
                return;
            } 
                
            // For ESX and Xen, RAM is first capped at the host's total memory. The agent is then
            // reached at VaAddress when UseVa is set and at Address otherwise. The version is
            // packed as major in the high 16 bits and minor in the low 16 bits; for example,
            // 0x00020005 is 2.5. Versions are compared major first, then minor, against
            // SftpVersion. A failed connection also ends the check.
            if (task.TargetType == MigrationTask.TargetTypeCodes.ESXServer || task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
            {
                SftpClient sftpCheck = new SftpClient();
                if (task.TargetType == MigrationTask.TargetTypeCodes.ESXServer)
                {
                    int memory = new EsxApi().GetEsxServerTotalMemory(task.EsxServer);
                    if (task.VmOptions.RamCount > memory)
                        task.VmOptions.RamCount = memory;

                    // Only ESX has this step: installing VMware tools turns on RunVm unless the
                    // task is continuous protection.
                    if (task.InstallVmwareTools && (task.TaskType != MigrationTask.TaskScheduleType.ContinuousProtection))
                        task.RunVm = true;

                    if (sftpCheck.Connect(task.EsxServer.UseVa ?
                        task.EsxServer.VaAddress : task.EsxServer.Address,
                        task.EsxServer.AgentLogin, task.EsxServer.AgentPassword,
                        task.EsxServer.Port))
                    {
                        //check daemon version
                        uint version = sftpCheck.GetVersion();
                        sftpCheck.Disconnect();
                        ushort majorVersion = (ushort)((version >> 16) & 0xffff);
                        ushort minorVersion = (ushort)(version & 0xffff);
                        Log.InfoFormat("SFTP daemon version: {0}.{1}", majorVersion, minorVersion);
                        if (majorVersion < SftpVersion.majorVersion ||
                            (majorVersion == SftpVersion.majorVersion && minorVersion < SftpVersion.minorVersion))
                        {
                            InvMessageBox.ShowError(Program.mainForm,
                                       currentOperation + Translator.GetString("ME_InvalidDaemonVersion"));
                            result = false;
                            return;
                        }
                    }
                    else
                    {
                        InvMessageBox.ShowError(Program.mainForm,
                                    currentOperation + Translator.GetString("ME_DaemonConnectFail"));
                        result = false;
                        return;
                    }
                }
                if (task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
                {
                    int memory = XenSpecManager.GetXenServerTotalMemory(task.EsxServer as XenServerInfo);
                    if (task.VmOptions.RamCount > memory)
                        task.VmOptions.RamCount = memory;

                    if (sftpCheck.Connect(task.EsxServer.UseVa ?
                        task.EsxServer.VaAddress : task.EsxServer.Address,
                        task.EsxServer.AgentLogin, task.EsxServer.AgentPassword,
                        task.EsxServer.Port))
                    {
                        //check daemon version
                        uint version = sftpCheck.GetVersion();
                        sftpCheck.Disconnect();
                        ushort majorVersion = (ushort)((version >> 16) & 0xffff);
                        ushort minorVersion = (ushort)(version & 0xffff);
                        Log.InfoFormat("SFTP daemon version: {0}.{1}", majorVersion, minorVersion);
                        if (majorVersion < SftpVersion.majorVersion ||
                            (majorVersion == SftpVersion.majorVersion && minorVersion < SftpVersion.minorVersion))
                        {
                            InvMessageBox.ShowError(Program.mainForm,
                                       currentOperation + Translator.GetString("ME_InvalidDaemonVersion"));
                            result = false;
                            return;
                        }
                    }
                    else
                    {
                        InvMessageBox.ShowError(Program.mainForm,
                                    currentOperation + Translator.GetString("ME_DaemonConnectFail"));
                        result = false;
                        return;
                    }
                }

                // Free space is checked only on a first run. FreeSpaceCheking reports through its
                // Result property.
                if (!task.RecurrentSucceed)
                {
                    FreeSpaceCheking fspCheck = new FreeSpaceCheking(task);
                    fspCheck.PerformTask();
                    if (!fspCheck.Result)
                    {
                        result = false;
                        return;
                    }
                }
            }
            else
            {
                // Other targets run the image size check and then NetworkFileChecker over each
                // resource folder. A HmbValidationException from either is shown as a warning with
                // its message and ends the check.
                try
                {
                    ImageSizeChecker.Check(task);
                }
                catch (HmbValidationException ex)
                {
                    InvMessageBox.ShowWarning(Program.mainForm,
                                       currentOperation + ex.Message);
                    result = false;
                    return;
                }
                NetworkFileChecker nfc = new NetworkFileChecker();
                try
                {
                    foreach (String nfcFolder in task.UsingResources())
                    {
                        nfc.Check(control, nfcFolder, task);
                    }

                }
                catch (HmbValidationException ex)
                {
                    InvMessageBox.ShowWarning(Program.mainForm,
                                       currentOperation + ex.Message);
                    result = false;
                    return;
                }
            }

            // Reached only when every check passed. It copies the user's naming convention and
            // gives an unnamed profile the translated "(None)" label.
            task.NamingConvention = UserSettings.Current.NamingConvention;

            if (task.TaskProfile.ProfileName == null)
            {
                task.TaskProfile.ProfileName = "(" + Translator.GetString("None") + ")";
            }
        }

        /// <summary>
        /// ESX paths fail on any of : * ? " &lt; &gt; |. Network paths skip a leading drive prefix
        /// such as "D:" before that test, so "D:\img\a.vmdk" passes while "\\srv\share\a?b" fails.
        /// Other target types always pass. Substring(0, 2) needs a path of at least two characters.
        /// </summary>
        private bool CheckFileSymbols(MigrationTask task, string file)
        {
            Regex regx = new Regex("[:*?\"<>|]");
            Regex regxcheckdrive = new Regex("[a-zA-Z]:");

            if (task.TargetType == MigrationTask.TargetTypeCodes.ESXServer &&
                regx.Match(file).Success)
            {
                return false;
            }
            else if (task.TargetType == MigrationTask.TargetTypeCodes.NetworkSharedFolder)
            {
                if (regxcheckdrive.Match(file.Substring(0, 2)).Success)
                {
                    if (regx.Match(file.Remove(0, 2)).Success)
                    {
                        return false;
                    }
                }
                else
                {
                    if (regx.Match(file).Success)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Behaviour depends on the target. A network folder is created if missing. An ESX target
        /// with UseVa creates nothing and only requires the path to start with "/vmfs/volumes".
        /// Other ESX and Xen targets go over SFTP to Address, returning true if the path already
        /// exists and otherwise creating it. Any other target type returns true without acting.
        /// Exceptions are logged and give false.
        /// </summary>
        private bool CreateFolder(MigrationTask task, string folder)
        {
            try
            {
                if (task.TargetType == MigrationTask.TargetTypeCodes.NetworkSharedFolder)
                {
                    if (!Directory.Exists(folder))
                        return Directory.CreateDirectory(folder).Exists;
                    else return true;
                }

                if (task.TargetType == MigrationTask.TargetTypeCodes.ESXServer ||
                    task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
                {
                    if (task.EsxServer.UseVa && task.TargetType == MigrationTask.TargetTypeCodes.ESXServer)
                    {
                        if (!folder.Substring(0, 13).Equals(@"/vmfs/volumes"))
                            return false;
                        return true;
                    }

                    SftpClient sftpClient = new SftpClient();
                    if (!sftpClient.Connect(task.EsxServer.Address, task.EsxServer.AgentLogin,
                        task.EsxServer.AgentPassword, task.EsxServer.Port))
                    {
                        sftpClient.Disconnect();
                        return false;
                    }

                    if (sftpClient.FileExists(folder))
                    {
                        sftpClient.Disconnect();
                        return true;
                    }

                    if (!sftpClient.CreateDir(folder))
                    {
                        sftpClient.Disconnect();
                        return false;
                    }
                    if (!sftpClient.Disconnect()) return false;
                }
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null or empty list counts as success. Creation stops at the first failure, and folders
        /// created before it stay in place.
        /// </summary>
        private bool CreateFolders(MigrationTask task, List<string> noExistfolders)
        {
            if (noExistfolders == null || noExistfolders.Count == 0)
                return true;

            foreach (String nedFolder in noExistfolders)
            {
                if (!CreateFolder(task, nedFolder))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Allows 1 to 80 characters from word characters, spaces and hyphens, then also rejects
        /// leading or trailing whitespace. For example, "web 01" passes, while " web" and "a.b"
        /// fail.
        /// </summary>
        public Boolean CheckVMName(String vmName)
        {
            Regex regx = new Regex("^[ \\w-]{1,80}$");
            if (!regx.Match(vmName).Success)
            {
                return false;
            }
            if (vmName.Trim().Length != vmName.Length)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns resource folders that do not exist, without duplicates. With UseVa, or when
        /// UsingResources returns null, it returns an empty list, so no folders get created. For
        /// ESX and Xen it connects once per folder, and a folder whose connection fails is left out
        /// rather than reported.
        /// </summary>
        private List<string> CheckFoldersExists(MigrationTask task)
        {
            List<string> result = new List<string>();
            if (task.EsxServer != null && task.EsxServer.UseVa)
            {
                return result;
            }
            if (task.UsingResources() == null)
            {
                return result;
            }
            if (task.TargetType == MigrationTask.TargetTypeCodes.ESXServer ||
               task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
            {
                SftpClient sftpClient = new SftpClient();
                try
                {
                    foreach (string Folder in task.UsingResources())
                    {
                        if (sftpClient.Connect(task.EsxServer.Address, task.EsxServer.AgentLogin,
                                               task.EsxServer.AgentPassword, task.EsxServer.Port))
                        {
                            if (!sftpClient.FileExists(Folder)
                                && !result.Contains(Folder))
                                result.Add(Folder);
                            sftpClient.Disconnect();
                        }
                        else
                            sftpClient.Disconnect();
                    }
                }
                finally
                {
                    sftpClient.Disconnect();
                }
            }

            if (task.TargetType == MigrationTask.TargetTypeCodes.NetworkSharedFolder)
            {
                foreach (string Folder in task.UsingResources())
                {
                    if (task.TargetType == MigrationTask.TargetTypeCodes.NetworkSharedFolder && !Directory.Exists(Folder) && !result.Contains(Folder))
                        result.Add(Folder);
                }
            }

            return result;
        }
       
        /// <summary>
        /// Returns target files that already exist, without duplicates. ESX with UseVa asks the
        /// virtual appliance, looking in TargetFolder. Other ESX and Xen cases connect over SFTP
        /// once per file, and a failed connection counts as "not present". Network folders use
        /// File.Exists.
        /// </summary>
        public List<string> GetFilesExists(MigrationTask task)
        {
            List<string> result = new List<string>();
            if (task.UsingFiles() == null)
            {
                return result;
            }
            if (task.TargetType == MigrationTask.TargetTypeCodes.ESXServer ||
                task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
            {
                SftpClient sftpClient = new SftpClient();
                foreach (string File in task.UsingFiles())
                {
                    if (task.EsxServer.UseVa && task.TargetType == MigrationTask.TargetTypeCodes.ESXServer)
                    {
                        EsxVirtualAppliance va = new EsxVirtualAppliance(task.EsxServer);
                        if (va.CheckFileExists(task.TargetFolder, File) && !result.Contains(File))
                            result.Add(File);
                    }
                    else
                    {
                        try
                        {
                            if (sftpClient.Connect(task.EsxServer.Address, task.EsxServer.AgentLogin,
                                                    task.EsxServer.AgentPassword, task.EsxServer.Port))
                            {
                                if (sftpClient.FileExists(File) && !result.Contains(File))
                                    result.Add(File);
                                sftpClient.Disconnect();
                            }
                            else
                                sftpClient.Disconnect();

                        }
                        finally
                        {
                            sftpClient.Disconnect();
                        }
                    }

                }
            }
            if (task.TargetType == MigrationTask.TargetTypeCodes.NetworkSharedFolder)
            {
                foreach (string File in task.UsingFiles())
                {
                    if (System.IO.File.Exists(File) && !result.Contains(File))
                        result.Add(File);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false only for a UNC path of the form \\server\share\rest. For example,
        /// "\\nas\backup\vm" gives false, while "C:\vm" or "\\nas\backup" give true.
        /// </summary>
        public static bool IsLocalPath(string path)
        {
            Regex reg = new Regex(@"^\\{2}(?<server>[^\\]+)\\(?<share>[^\\]+)\\.+$", RegexOptions.Compiled);
            Match match = reg.Match(path);

            if (match.Success)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts with every AdapterType value. RHEL5 and Win2K sources lose Lsi, and other x64
        /// sources lose Bus. The remaining adapters are then kept only if
        /// MigrationOptions.GetVmTypes lists the task's VmType, in enum order. A null task or null
        /// X2VMigrationOptions yields an empty list, which PerformTask reports as no compatible
        /// adapter.
        /// </summary>
        public static List<AdapterType> GetAcceptableAdapters(MigrationTask task)
        {
            List<AdapterType> adapters = new List<AdapterType>();
            List<AdapterType> allowedByOs = new List<AdapterType>();
            OsInfo os = null;

            foreach (AdapterType adapter in Enum.GetValues(typeof(AdapterType)))
            {
                allowedByOs.Add(adapter);
            }
            //Смотрим ОС
            if (task != null && task.SourceServer != null && task.SourceServer.CurrentOs != null)
                os = task.SourceServer.CurrentOs;
            if (os != null)
            {
                if (os.Version == OsVersion.LinuxRhel5 || os.Version == OsVersion.Win2K)
                    allowedByOs.Remove(AdapterType.Lsi);
                else if (os.OsArchitecture == OsArchitecture.x64)
                    allowedByOs.Remove(AdapterType.Bus);
            }

            //Смотрим Тип ВМ
            if (task != null && task.X2VMigrationOptions != null)
            {
                foreach (AdapterType adapter in allowedByOs)
                {
                    VmType[] acceptable = MigrationOptions.GetVmTypes(adapter);
                    if (acceptable != null)
                    {
                        foreach (VmType vmType in acceptable)
                        {
                            if (vmType == task.X2VMigrationOptions.VmType)
                            {
                                adapters.Add(adapter);
                                break;
                            }
                        }
                    }
                }
                
            }

            return adapters;
        }
    }
}
