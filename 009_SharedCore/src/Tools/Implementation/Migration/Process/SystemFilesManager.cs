/*
 * Finishes a migration by making each migrated OS volume bootable. CompleteMigration builds the
 * boot.ini text once and checks whether any source system disk is among the migrated disks. For
 * each disk in DisksForOsMigration it then finds a bootable source volume for that OS version.
 * When no source system disk is migrated and the bootable volume differs from the OS volume, the
 * files in SystemFiles are copied from the bootable volume. Then WinVista and Win2K8 volumes get
 * their loader updated through InvProtocol, and the others get boot.ini written. The percentage
 * field carries progress across these steps.
 */
using System;
using System.IO;
using System.Text;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Tools;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Computer.Utils;
using Dravelin.SharedCore.Protocols.Service;
using Dravelin.SharedCore.Protocols;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Serialization;
using Dravelin.SharedCore.Net;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Process
{
    internal class SystemFilesManager
    {
        private MigrationTask task;
        private MigrationProgress progress;
        private MigrationLog log;

        /// <summary>
        /// Reported to MigrationProgress; reset by CompleteMigration and advanced per system file.
        /// </summary>
        private float percentage;

        /// <summary>
        /// Filled by CompleteMigration before any disk is handled; WriteBootIni writes whatever it
        /// holds.
        /// </summary>
        private string bootIniContent = null;

        /// <summary>
        /// Paths relative to a volume root; each is copied only when it exists on the source, and
        /// Boot\BCD goes into the target's Boot subfolder.
        /// </summary>
        private static readonly string[] SystemFiles = new string[]
        {
            "autoexec.bat",
            "config.sys",
            "io.sys",
            "msdos.sys",
            "ntdetect.com",
            "ntldr",
            "arcsetup.exe",
            "arcldr.exe",
            @"Boot\BCD"
        };

        #region Constructors

        public SystemFilesManager(MigrationTask task, MigrationProgress progress, MigrationLog log)
        {
            this.task = task;
            this.progress = progress;
            this.log = log;
        }

        #endregion

        #region Methods

        #region Complete phase

        private bool CopySystemFiles(string sourceBootablePath, string targetSystemDiskPath)
        {
            bool result = true;
            // Opened once for the whole loop and disposed after it, including when a failure
            // breaks out.
            using (RemoteConnection connection = new RemoteConnection(task.SourceServer))
            {
                connection.Open();

                foreach (string file in SystemFiles)
                {
                    string sourceFile = Path.Combine(sourceBootablePath, file);
                    string targetFile = Path.Combine(targetSystemDiskPath, file);

                    progress.UpdateToolProgress(MigrationToolState.Completing, percentage,
                        Translator.GetString("MI_SystemFileCopying").Replace("{source}", sourceFile).
                        Replace("{target}", targetFile));

                    try
                    {
                        // Both file-system exception types are wrapped in InvException so the one
                        // handler below logs them, sets result to false and stops the loop at the
                        // first failure.
                        try
                        {
                            if (File.Exists(sourceFile))
                            {
                                // Clearing attributes first keeps a read-only or hidden target
                                // from blocking the overwrite.
                                if (File.Exists(targetFile))
                                {
                                    File.SetAttributes(targetFile, FileAttributes.Normal);
                                }
                                File.Copy(sourceFile, targetFile, true);
                            }
                        }
                        catch (UnauthorizedAccessException e)
                        {
                            throw new InvException(e.Message, e);
                        }
                        catch (IOException e)
                        {
                            throw new InvException(e.Message, e);
                        }
                    }
                    catch (InvException e)
                    {
                        result = false;

                        MigrationTaskException ex = new MigrationTaskException(Translator.GetString("ME_SystemFileCopyingFailed").Replace("{file}", file), e);
                        Log.Error(ex);
                        this.log.AddItem(ex);

                        break;
                    }

                    // Advanced for each file that was copied or skipped for lack of a source, but
                    // not after a failure; with nine entries each step is MaxPercentage divided by
                    // ten.
                    percentage += MigrationProgressItem.MaxPercentage / (SystemFiles.Length + 1);
                }
            }

            return result;
        }

        private bool WriteBootIni(LogicalDisk systemDisk)
        {
            bool result = true;

            // The content goes to a temp file first and is moved into place, so the target is
            // replaced only after the new text exists on disk.
            string tempBootIniFile = Path.Combine(task.TempFolder, BootIniHelper.BootIniName);
            string targetBootIniFile = Path.Combine(systemDisk.MountedPath, BootIniHelper.BootIniName);

            progress.UpdateToolProgress(MigrationToolState.Completing, percentage,
                Translator.GetString("MI_BootIniWriting"));

            try
            {
                try
                {
                    using (StreamWriter bootIniStrrm = File.CreateText(tempBootIniFile))
                        bootIniStrrm.Write(bootIniContent);

                    // A new boot.ini gets Hidden and System; an existing one keeps its previous
                    // attributes, which are reapplied after the move.
                    FileAttributes fileAttrs = FileAttributes.Hidden | FileAttributes.System;
                    if (File.Exists(targetBootIniFile))
                    {
                        //remember original file attributes
                        fileAttrs = File.GetAttributes(targetBootIniFile);
                        //to avoid excepton when anticipate for setting same as current attribute
                        File.SetAttributes(targetBootIniFile, FileAttributes.Normal);

                        // File.Move throws when the destination exists, so the old file is deleted
                        // first.
                        File.Delete(targetBootIniFile);
                    }
                    File.Move(tempBootIniFile, targetBootIniFile);
                    File.SetAttributes(targetBootIniFile, fileAttrs);
                }
                catch (UnauthorizedAccessException e)
                {
                    throw new InvException(e.Message, e);
                }
                catch (IOException e)
                {
                    throw new InvException(e.Message, e);
                }
            }
            catch (InvException e)
            {
                result = false;

                MigrationTaskException ex = new MigrationTaskException(Translator.GetString("ME_BootIniWritingFailed"), e);
                Log.Error(ex);

                // Logs both folders so a failed write can be traced to the temp side or the target
                // side.
                Log.InfoFormat("Task TempFolder ={0}, SystemDisk MountedPath ={1}", task.TempFolder, systemDisk.MountedPath);

                log.AddItem(ex);
            }

            return result;
        }

        #region Common

        public bool CompleteMigration()
        {
            percentage = 0;

            bootIniContent = BootIniHelper.BuildBootIni(task);

            bool result = true;
            Log.Info("Completing Migration");
            // True when any source system disk is itself being migrated; then no system files are
            // copied for any OS volume.
            bool isBootMigratied = false;

            foreach (string sdisk in task.SourceServer.SystemDisks)
            {
                if (task.DisksForMigration.FindLogicalDisk(sdisk) != null)
                    isBootMigratied = true;
            }
            Log.InfoFormat("Bootable Disk Migrated :{0}", isBootMigratied);
            foreach (LogicalDisk systemDisk in task.DisksForOsMigration)
            {
                Log.InfoFormat("Processing system disk:{0} OS:{1}", systemDisk.Name, systemDisk.OsInfo.Version);
                LogicalDisksList bootableDisks =
                    task.SourceServer.FindBootableOsDisks(systemDisk.OsInfo.Version);
                LogicalDisk osDisk = bootableDisks.Count > 0 ? bootableDisks[0] : null;
                Log.InfoFormat("Bootable Disk :{0}", osDisk == null ? "none" : osDisk.Name);
                // A missing bootable volume ends the whole method with false at once, so later OS
                // volumes are not processed.
                if (osDisk == null)
                {
                    Log.WarnFormat("Can't find bootable volume for system {0}.", systemDisk.OsInfo.Version);
                    return false;
                }


                bool diskResult = true;
                // Example: bootable volume C:, OS volume D:, and no source system disk migrated:
                // the files go from C: on the source to D:'s mounted path. If D: were itself the
                // bootable volume, nothing would be copied.
                if (!isBootMigratied && (osDisk.Name != systemDisk.Name))
                {
                    string sourcePath = PathHelper.ResolveRemotePath(task.SourceServer, osDisk.Name);
                    diskResult = CopySystemFiles(sourcePath, systemDisk.MountedPath);
                    Log.InfoFormat("Copy System Files from :{0} to :{1}, result :{2}", sourcePath,
                                   systemDisk.MountedPath, diskResult);
                }

                if (diskResult)
                {
                    // Only these two versions take the loader update; every other version,
                    // including Windows7 and later values, gets boot.ini.
                    if (systemDisk.OsInfo.Version == OsVersion.WinVista
                        || systemDisk.OsInfo.Version == OsVersion.Win2K8
                        )
                    {
                        diskResult = UpdateVistaLoader(systemDisk);
                    }
                    else
                    {
                        diskResult = WriteBootIni(systemDisk);
                        Log.InfoFormat("Writing boot.ini to  :{0}, result :{1}", systemDisk.Name, diskResult);
                    }
                }
                // A failed disk marks the overall result false, but the loop goes on with the next
                // disk.
                if (!diskResult)
                    result = false;
            }
            return result;
        }
        private bool UpdateVistaLoader(LogicalDisk systemDisk)
        {
            // The fields not set here (disk number, partition number and boot parameters) keep
            // their default values.
            BootOsInfo osInfo = default(BootOsInfo);
            osInfo.systemFolder = systemDisk.OsInfo.WindowsFolder;
            // MountedDeviceInfo must hold the new disk signature and partition offset as its first
            // two ':'-separated fields, and the previous ones as its fourth and fifth
            // space-separated fields. Missing or non-numeric fields throw, and neither this method
            // nor CompleteMigration catches the exception.
            string[] parts = systemDisk.MountedDeviceInfo.Split(':');
            osInfo.diskSignature = Convert.ToInt32(parts[0]);
            osInfo.patitionOffset = Convert.ToInt64(parts[1]);


            BootOsInfo prevOsInfo = default(BootOsInfo);
            prevOsInfo.systemFolder = systemDisk.OsInfo.WindowsFolder;
            parts = systemDisk.MountedDeviceInfo.Split(' ');
            prevOsInfo.diskSignature = Convert.ToInt32(parts[3]);
            prevOsInfo.patitionOffset = Convert.ToInt64(parts[4]);

            // Any non-zero return counts as success; zero fails this disk.
            return 0 != InvProtocol.UpdateVistaLoader(systemDisk.MountedPath, prevOsInfo, osInfo);
        }
        #endregion

        #endregion

        #endregion
    }
}
