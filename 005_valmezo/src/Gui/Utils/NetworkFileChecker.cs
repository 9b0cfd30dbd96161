/*
 * Validates a target file path for a migration and prepares the migration task's target from it.
 * The one-argument Check requires the parent directory to exist and classifies the path as a
 * `\\server\share\...` network path or a local one. It records server, share name and file type,
 * which the three properties then expose. The three-argument Check runs it first and sets the
 * task's target server. It then asks about low free space, shares a local folder when source and
 * target machines differ, and rejects a target on a disk being migrated. Every rejection is an
 * HmbValidationException carrying a translated message.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Computer.Utils;
using Dravelin.SharedCore.Utils;

namespace Dravelin.Valmezo.Client.Gui.Utils
{
    class NetworkFileChecker
    {
        /// <summary>
        /// Matches `\\server\share\rest`, where server and share contain no backslash and at least
        /// one character follows the share. For example, `\\host\data\vm\a.vmdk` gives server
        /// "host" and share "data". `\\host\data` alone does not match.
        /// </summary>
        static readonly Regex PathRegex = new Regex(@"^\\\\(?<server>[^\\]+)\\(?<share>[^\\]+)\\.+$", RegexOptions.Compiled);
        string server;
        string shareName;
        FileType fileType;

        public string Server
        {
            get
            {
                return server;
            }
        }


        public string ShareName
        {
            get
            {
                return shareName;
            }
        }

        public FileType FileType
        {
            get
            {
                return fileType;
            }
        }

        public void Check(string fileName)
        {

            // Only the containing directory must exist, so the file itself may be new.
            if ( !Directory.Exists(Path.GetDirectoryName(fileName)) )
            {
                Log.WarnFormat("Directory does not exist: {0}", Path.GetDirectoryName(fileName));
                throw new HmbValidationException(Translator.GetString("MW_FolderDoesNotExist"));
            }

            Match match = PathRegex.Match(fileName);
            if (!match.Success)
            {
                // A non-UNC path is accepted only when local shares may be created; otherwise the
                // user must pick a shared folder.
                if (!LocalShareUserAccount.CreateValmezoShares)
                {
                    throw new HmbValidationException(Translator.GetString("MW_SpecifySharedFolder"));
                }

                // A local path targets this machine under a generated share name: a GUID as 32 hex
                // digits without dashes, plus a trailing "$". The share is not created here; the
                // three-argument Check creates it.
                server = Environment.MachineName;
                shareName = Guid.NewGuid().ToString().Replace("-", "") + "$";
                fileType = Dravelin.Valmezo.Client.Gui.Utils.FileType.Local;
            }
            else
            {
                // The match is kept even if the name checks below fail, so the fields are updated
                // before any later exception.
                server = match.Groups["server"].Value;
                shareName = match.Groups["share"].Value;
                fileType = Dravelin.Valmezo.Client.Gui.Utils.FileType.Network;
            }

            // Rejects names that have no base name, such as `...\.vmdk` or a path ending in a
            // backslash.
            if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(fileName)))
            {
                throw new HmbValidationException(Translator.GetString("MW_EmptyFileName"));
            }

            if (Path.GetFileName(fileName).IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
            {
                throw new HmbValidationException(Translator.GetString("MW_WrongPathChars"));
            }
        }

        /// <summary>
        /// Must be called with the task whose target is being chosen. It mutates TargetServer,
        /// TargetShare and the per-disk TargetShare values as side effects of validation.
        /// </summary>
        public void Check(UserControl control, string fileName, MigrationTask task)
        {
            string pathForAdd = fileName;
            // If fileName names an existing file, its directory is used for the free-space query
            // and the share. Otherwise fileName itself is treated as that folder.
            if (File.Exists(fileName))
            {
                pathForAdd = Path.GetDirectoryName(fileName);
            }
            // Runs first so that server, shareName and fileType describe this fileName before they
            // are used below.
            Check(fileName);

            task.TargetServer = new InvComputer(server);

            // Check free space
            long FreeBytesAvailable = 0;
            long TotalNumberOfBytes = 0;
            long TotalNumberOfFreeBytes = 0;
            // Only TotalNumberOfFreeBytes is used below; it is the free space of the volume
            // holding pathForAdd.
            KernelWrapper.GetDiskFreeSpaceEx(pathForAdd, ref FreeBytesAvailable, ref TotalNumberOfBytes, ref TotalNumberOfFreeBytes);
            long usedSize = 0;
            // A flat target file reserves each disk's full size; otherwise only its used bytes
            // count. For example, a 100 GB disk with 40 GB free adds 100 GB when flat and 60 GB
            // when not.
            foreach (LogicalDisk disk in task.DisksForMigration)
            {
                if (task.FlatTargetFile)
                {
                    usedSize += disk.Size;
                }
                else
                {
                    usedSize += disk.Size - disk.FreeSpace;
                }
            }

            // Adds a 5% margin: 60 GB of data needs more than 63 GB free to pass silently.
            // Answering Yes continues anyway; answering No rejects the path.
            if ((usedSize) * 1.05 > TotalNumberOfFreeBytes)
            {
                if (InvMessageBox.ShowQuestion(control, Translator.GetString("MQ_NotEnoughFreeSpace")) == DialogResult.No)
                    throw new HmbValidationException(Translator.GetString("MW_SelectAnotherDisk"));
            }


            // A local target for a task whose source machine differs is exposed as a share.
            // Without permission to create shares, a UNC path is required.
            if (fileType == FileType.Local && !task.SourceServer.Equals(task.TargetServer))
            {
                if (LocalShareUserAccount.CreateValmezoShares)
                {
                    // Sharing a whole drive is refused, for example when fileName is `C:\` and so
                    // equals its own root.
                    if (Path.GetPathRoot(pathForAdd) == fileName)
                    {
                        throw new HmbValidationException(Translator.GetString("MW_RootSelect"));
                    }

                    Log.InfoFormat("Create share \"{0}\" to local path \"{1}\"", shareName, pathForAdd);
                    LocalShareUserAccount.AddUserShare(pathForAdd, shareName);

                    // Plain string concatenation, so TargetFolder must already end with a
                    // separator for this to match pathForAdd.
                    if (task.TargetFolder + task.TargetVMName == pathForAdd)
                    {
                        task.TargetShare = shareName;
                    }
                    // Each disk whose target image lies directly in pathForAdd gets the full UNC
                    // form, `\\server\share`.
                    for (int i = 0; i < task.DisksForMigration.Count; i++)
                    {
                        if (Path.GetDirectoryName(task.GetTargetImageFileName(i, true)) == pathForAdd)
                        {
                            task.DisksForMigration[i].TargetShare = string.Format("\\\\{0}\\{1}", server, shareName);
                        }


                    }
                }
                else
                {
                    throw new HmbValidationException(Translator.GetString("MW_SupplyUNCPath"));
                }
            }

            // On a same-machine migration, the target's drive letter must not belong to a disk
            // being migrated. For example, "D:" is compared with each disk name.
            if (task.SourceServer.Equals(task.TargetServer))
            {
                string diskName;

                if (fileType == FileType.Network)
                {
                    // For a network path, the drive comes from the share's local path on the
                    // target server. For a local path it comes from the first two characters of
                    // fileName.
                    Share share = ComputerResourcesHelper.GetShare(task.TargetServer, shareName);
                    diskName = share.Path.Substring(0, 2);
                }
                else
                {
                    diskName = fileName.Substring(0, 2);
                }

                foreach (LogicalDisk disk in task.DisksForMigration)
                {
                    if (disk.Name == diskName)
                    {
                        throw new HmbValidationException(Translator.GetString("MW_TargetFileOnDiskToMigrate"));
                    }
                }
            }
        }
    }
}
