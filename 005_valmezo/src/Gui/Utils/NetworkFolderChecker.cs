/*
 * Validates a migration target path and records its server, its share name and whether it is a UNC
 * network path or a local one. The one-argument Check parses the path and sets those three fields.
 * The task-aware Check runs it first and uses the fields to set the task's target server and
 * share, warn about free space, and create a local share when the source is another machine. It
 * also rejects a target placed on a disk being migrated. CheckNetworkFolderName is a separate
 * static test for a bare share path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer.Utils;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Computer;
using System.Windows.Forms;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Utils;
using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedCore.Xen;
using Dravelin.Valmezo.Client.Common;
using Dravelin.SharedCore.Tools;
using System.IO;
using Dravelin.Valmezo.Client.Gui.Main;

namespace Dravelin.Valmezo.Client.Gui.Utils
{
    class NetworkFolderChecker
    {
        private string server;
        public string Server
        {
            get { return server; }
        }

        private string shareName;
        public string ShareName
        {
            get { return shareName; }
        }

        private FileType fileType;
        public FileType FileType
        {
            get { return fileType; }
        }

        /// <summary>
        /// Matches exactly \\server\share with nothing after the share; the pattern in Check also
        /// accepts deeper paths.
        /// </summary>
        static readonly Regex PathRegex = new Regex(@"^\\\\(?<server>[^\\]+)\\(?<share>[^\\]+)$", RegexOptions.Compiled);

        /// <summary>
        /// Ignores one trailing backslash, so "\\srv\vms\" passes; "\\srv\vms\sub", "C:\vms", an
        /// empty string and null all give false.
        /// </summary>
        public static bool CheckNetworkFolderName(string folderName)
        {
            bool result = false;
            if (folderName != null)
            {
                string path;
                // Searching from the last index finds a backslash only when it is the final
                // character.
                if (folderName.Length > 0 && folderName.IndexOf(@"\", folderName.Length - 1) >= 0)
                {
                    path = folderName.Remove(folderName.Length - 1);
                }
                else
                {
                    path = folderName;
                }
                Match match = PathRegex.Match(path);
                if (match.Success)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Throws HmbValidationException for an unusable path, but a missing directory only logs a
        /// warning. The fields are set before the invalid-character test, so they keep the parsed
        /// values even when that test throws.
        /// </summary>
        public void Check(string fileName)
        {
            if (!Directory.Exists(fileName))
            {
                Log.WarnFormat("Directory does not exist: {0}",fileName);
            }

            // For "\\srv\vms\a\disk.vhd", this gives server "srv" and share "vms".
            Match match = Regex.Match(fileName, @"^\\\\(?<server>[^\\]+)\\(?<share>[^\\]+)(\\|$)");
            if (match.Success == false)
            {
                if (!LocalShareUserAccount.CreateValmezoShares)
                {
                    throw new HmbValidationException(Translator.GetString("MW_SpecifySharedFolder"));
                }

                this.server = Environment.MachineName;
                // A local path is given a share on this machine, named by a GUID without hyphens
                // plus "$", the Windows suffix for a hidden share; only the task-aware Check
                // creates it.
                this.shareName = Guid.NewGuid().ToString().Replace("-", "") + "$";
                this.fileType = FileType.Local;
            }
            else
            {
                this.server = match.Groups["server"].Value;
                this.shareName = match.Groups["share"].Value;
                this.fileType = FileType.Network;
            }

            // check, if file name has illegal characters
            if (Path.GetFileName(fileName).IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
            {
                throw new HmbValidationException(Translator.GetString("MW_WrongPathChars"));
            }
        }

        /// <summary>
        /// The task needs DisksForMigration and SourceServer set. This method writes TargetServer
        /// and TargetShare and may create a share, so it changes state as well as validating.
        /// </summary>
        public void Check(UserControl control, string fileName, MigrationTask task)
        {
            Check(fileName);

            task.TargetServer = new InvComputer(server);
            long freeSpace = 0;
            long totalNumberOfBytes = 0;
            long totalNumberOfFreeBytes = 0;
            long usedSize = 0;
            
            KernelWrapper.GetDiskFreeSpaceEx(Path.GetDirectoryName(fileName), ref freeSpace, ref totalNumberOfBytes, ref totalNumberOfFreeBytes);
            // check the amout of free space in target device
            foreach(LogicalDisk disk in task.DisksForMigration)
            {
                // A flat target file takes each disk's full size; otherwise only used bytes count,
                // so a 100 GB disk with 40 GB free adds 60 GB.
                if (task.FlatTargetFile)
                {
                    usedSize += disk.Size;
                }
                else
                {
                    //If VM already exists, used space already here
                    usedSize += (disk.Size - disk.FreeSpace);
                }
            }
            // Requires a 5% margin, so 200 GB of data needs 210 GB free; if the user answers yes,
            // the check goes on despite the shortfall.
            if (usedSize* 1.05> totalNumberOfFreeBytes)
            {
                if (InvMessageBox.ShowQuestion(control, Translator.GetString("MQ_NotEnoughFreeSpace")) == DialogResult.No)
                {
                    throw new HmbValidationException(Translator.GetString("MW_SelectAnotherDisk"));
                }
            }

            if (fileType == FileType.Local)
            {
                if (!task.SourceServer.Equals(task.TargetServer))
                {
                    if (LocalShareUserAccount.CreateValmezoShares)
                    {
                        // A file directly in a drive root is refused, because for "C:\x.vhd" the
                        // root and the directory are both "C:\".
                        if (Path.GetPathRoot(fileName) == Path.GetDirectoryName(fileName))
                        {
                            throw new HmbValidationException(Translator.GetString("MW_RootSelect"));
                        }
                        Log.InfoFormat("Create share \"{0}\" to local path \"{1}\"",
                            shareName, Path.GetDirectoryName(fileName));
                        task.TargetShare = shareName;
                        LocalShareUserAccount.AddUserShare(Path.GetDirectoryName(fileName), shareName);
                    }
                    else
                    {
                        throw new HmbValidationException(Translator.GetString("MW_SupplyUNCPath"));
                    }
                }
                else
                {
                    task.TargetShare = null;
                }        
            }
            else
            {
                task.TargetShare = null;
            }

            string diskName;
            Share share;
            // On the same machine, the two-character drive name comes from the share's local path
            // or from fileName, for example "D:" from "D:\vms\x.vhd". A migrated disk with that
            // name is refused as the target.
            if (task.SourceServer.Equals(task.TargetServer))
            {
                if (this.fileType == FileType.Network)
                {
                    share = ComputerResourcesHelper.GetShare(task.TargetServer, shareName);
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
