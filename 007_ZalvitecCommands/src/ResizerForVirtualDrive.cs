using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Globalization;
using System.IO;

using Zalvitec.Ssh;
using RemoteControllUtils;

namespace Zalvitec.Commands
{
    /// <summary>
    /// Resize Virtual Machine Disk.
    /// </summary>
    public class ResizerForVirtualDrive
    {
        /// <summary>
        /// Delegate for event LogForAllDrive.
        /// </summary>
        public delegate void DelegateForResizer(string msg);

        /// <summary>
        /// Delegate for event LogForNtfscompact.
        /// </summary>
        public delegate void DelegateForCompactedLog(Stream stream);

        /// <summary>
        /// Delegate for event EventGetCurrentDrive.
        /// </summary>
        public delegate void DelegateForDigital(int msg);

        /// <summary>
        /// Delegate for event EventXMLErrorsAndWarnings.
        /// </summary>
        public delegate void DelegeteForXMLWarningOrError(EnumForWarningAndError msg);

        /// <summary>
        /// If it's necessary to interrupt working of Resizer.  
        /// </summary>
        private static bool breakResizer = false;

        /// <summary>
        /// For send debug log.
        /// </summary>
        private DelegateForResizer eLogForAllDrive;

        /// <summary>
        /// For send debug log for ntfscompact.
        /// </summary>
        private DelegateForCompactedLog eLogForNtfscompact;

        /// <summary>
        /// Link on layer for run command.
        /// </summary>
        private CommandLayer cLayer = null;

        /// <summary>
        /// Event which will call if will start handler for drive.
        /// </summary>
        private DelegateForResizer eCurentDrive;

        /// <summary>
        /// Information about position in work.
        /// </summary>
        private DelegateForDigital eCurentPercent;

        /// <summary>
        /// Information about position in work.
        /// </summary>
        private DelegateForDigital eCurrentWork;

        /// <summary>
        /// Information about errors and warnings.
        /// </summary>
        private DelegeteForXMLWarningOrError eXMLErrorsAndWarnings;

        //========================Connect and path information.======================
        /// <summary>
        /// Adress of ESX.
        /// </summary>
        private string ipHost = null;

        /// <summary>
        /// Login on ESX.
        /// </summary>
        private string login = null;

        /// <summary>
        /// Password for login.
        /// </summary>
        private string password = null;

        /// <summary>
        /// Password on root for connect to ESX.
        /// </summary>
        private string rootPassword = null;

        /// <summary>
        /// Port on ESX, for connect using parse coomand.
        /// </summary>
        private int portTCP = 0;

        /// <summary>
        /// Path To ntfsresize on ESX.
        /// </summary>
        private string pathToNtfsresize = "/usr/local/sbin/ntfsresize";

        /// <summary>
        /// Path to parted on ESX.
        /// </summary>
        private string pathToParted = "/usr/local/sbin/parted";

        /// <summary>
        /// Path to vmkfstools on ESX.
        /// </summary>
        private string pathToVmkfstools = "/usr/sbin/vmkfstools";

        /// <summary>
        /// Path to vmdkresizer on ESX.
        /// </summary>
        private string pathToVmdkResizer = "/usr/local/sbin/vmdkresizer";

        /// <summary>
        /// Path to ntfscompact on ESX.
        /// </summary>
        private string pathToNtfscompact = "/usr/local/sbin/ntfscompact";
        //========================Connect and path information.======================


        /// <summary>
        /// List with information about disk in the drive.
        /// </summary>
        private List<VirtualDiskSpecificator> diskSpecificator = new List<VirtualDiskSpecificator>();

      

        /// <summary>
        /// VMDK - file which will be create in the end of drive.
        /// </summary>
        private long trailer = 1024 * 1024;

        /// <summary>
        /// Name of the virtual machine that RunVirtualMachine powers on after a run that is not
        /// cancelled.
        /// </summary>
        private string vmName = null;

        /// <summary>
        /// Information about size which you need move in bytes.
        /// </summary>
        private long sizeForMoveOfAllDisk = 0;

        /// <summary>
        /// Information from parted for other functions.
        /// </summary>
        private string output = string.Empty;

        /// <summary>
        /// Information about percent of all move and resize for disk.
        /// </summary>
        private int percentDrive = 0;

        /// <summary>
        /// Information about percent of move and resize for disk.
        /// </summary>
        private int percentDisk = 0;

        /// <summary>
        /// Information about percent of move and resize for disk.
        /// </summary>
        private int percentDriveEnd = 0;

        /// <summary>
        /// Information about percent of move and resize for disk.
        /// </summary>
        private int percentDiskEnd = 0;

        /// <summary>
        /// Information about number the disks which will compaction from ntfs.
        /// </summary>
        private int numberDiskForNtfsCompakt = 0;

        /// <summary>
        /// Number of disk for compaction.
        /// </summary>
        private int checkDiskForNtfsCompakt = 0;

        /// <summary>
        /// Information about compaction the volume of NTFS.
        /// </summary>
        private bool compacted = false;

        /// <summary>
        /// Information about compacted log.
        /// </summary>
        private bool logForCompacted = false;

        /// <summary>
        /// Flag equals true if parted move is end work.
        /// </summary>
        private bool workPrtedIsEnd = false;

        /// <summary>
        /// breakResizer is static, so constructing any instance clears a cancel that was requested
        /// for another one.
        /// </summary>
        public ResizerForVirtualDrive()
        {
            breakResizer = false;
        }

        /// <summary>
        /// Adress of ESX.
        /// </summary>
        public string IpHost
        {
            get { return ipHost; }
            set { ipHost = value; }
        }

        /// <summary>
        /// Login on ESX.
        /// </summary>
        public string Login
        {
            get { return login; }
            set { login = value; }
        }

        /// <summary>
        /// Password for login.
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// Password on root for connect to ESX.
        /// </summary>
        public string RootPassword
        {
            get { return rootPassword; }
            set { rootPassword = value; }
        }

        /// <summary>
        /// Port on ESX, for connect using parse coomand.
        /// </summary>
        public int PortTCP
        {
            get { return portTCP; }
            set { portTCP = value; }
        }

        /// <summary>
        /// Size VMDK - file which will be create in the end of drive.
        /// </summary>
        public long Trailer
        {
            get { return trailer; }
            set { trailer = value; }
        }

        /// <summary>
        /// Information about name of Virtual Machine.
        /// </summary>
        public string VmName
        {
            get { return vmName; }
            set { vmName = value; }
        }

        /// <summary>
        /// Information about disk in the Drive.
        /// </summary>
        public List<VirtualDiskSpecificator> DiskSpecificator
        {
            get { return diskSpecificator; }
            set { diskSpecificator = value; }
        }

        /// <summary>
        /// Information about compaction the volume of NTFS.
        /// </summary>
        public bool Compacted
        {
            get { return compacted; }
            set { compacted = value; }
        }

        /// <summary>
        /// Information about compacted log.
        /// </summary>
        public bool LogForCompacted
        {
            get { return logForCompacted; }
            set { logForCompacted = value; }
        }

        /// <summary>
        /// Run command for interrupt work the resizer.
        /// </summary>
        public static void BreakResizer()
        {
            // Static, so it cancels every instance at once. The loops check it between steps; a
            // shell command already running is not interrupted.
            breakResizer = true;
        }

        /// <summary>
        /// Run command for resizing the volums.
        /// </summary>
        /// <returns>Returns all the information about the disk.</returns>
        public List<VirtualDiskSpecificator> RunScript()
        {
            // Order matters: duplicates are merged and sorted, then paths are set, then partition
            // tables are read. Drives whose table cannot be read are dropped before the empty
            // check.
            cLayer = new CommandLayer(ipHost, login, password, rootPassword, portTCP);
            SortAllDriveAndDisc();// Sorting the list.
            GetPathForAllDrive();// Getting the path to the disk.

            GetInfoForAllDrive(); // Getting the information on all volumes.

            if (diskSpecificator.Count == 0)//If the list is empty.
            {
                return diskSpecificator;
            }

            // If compaction fails without a cancel, moving and resizing are skipped, but the VM is
            // still powered on below.
            if (RunNtfscompactAll())//NTFS compaction check.
            {
                if (!breakResizer)
                {
                    RunAllMoveAndResize();//Move and resize the volume.
                }
            }

            if (breakResizer)//If it's necessary to interrupt.
            {
                XMLStatisticEvent(EnumForWarningAndError.OnClickCancel);
            }
            else
            {
                RunVirtualMachine();
            }
            // Cleared here so the next run does not start out cancelled.
            breakResizer = false;
            return diskSpecificator;
        }

        /// <summary>
        /// Move and resize volumes.
        /// </summary>
        protected void RunAllMoveAndResize()
        {
            // Re-reads file sizes and tables and computes target sizes. Drives that fail any of
            // those steps are removed from the list.
            GetAllInfoForAllDrive();//Getting information on all volumes.
            // Stage number 9. If a stage listener exists, it also clears the current drive name
            // and sets progress to 0.
            SendInfoNumberWork(9);

            for (int i = 0; i < diskSpecificator.Count; i++) //Moving all of the volume.
            {
                if (breakResizer)//ON Cancel press.
                {
                    return;
                }
                // Sets the progress band for drive i before its work starts, because the
                // move-progress thread reads these fields.
                GetPercentStartAndEndCurrentDrive(i);//Getting the percent start and end for the drive. 
                RunDriveMoveAndResize(diskSpecificator[i]);//Work with the Drive.
            }
            SendInfoPercentWork(100);
        }

        /// <summary>
        /// Work with the Drive.
        /// </summary>
        /// <param name="diskSpecificator">Information for drive </param>
        private void RunDriveMoveAndResize(VirtualDiskSpecificator diskSpecificator)
        {
            // Partitions are shrunk first to make room. The table is then re-read and new offsets
            // are computed from the shrunk layout.
            RunAllDiskMinimization(diskSpecificator);//We minimize all disk which are necessary.
            GetAllInfoForAllDrive();//Update information.
            GetNewOfssetsForAllDisk(diskSpecificator);//Set of new Ofsset the disk.
            if (breakResizer)//ON Cancel press.
            {
                return;
            }
            // When the image file grows, it is extended first so partitions have space to move
            // into. When it shrinks, the truncation comes last, using a size recomputed from the
            // final partition sizes.
            if (diskSpecificator.VirtualDriveSize <= diskSpecificator.NewVirtualDriveSize)
            {
                RunTruncate(diskSpecificator.VirtualDriveDiscriptorPath, diskSpecificator.NewVirtualDriveSize);//Truncate the vmdk - file.

                StartMoveAllDisk(diskSpecificator); //Move all disks in volume.                     

                if (breakResizer) //ON Cancel press.
                {
                    return;
                }

                RunAllDiskMaximization(diskSpecificator);//Maximization all disks for move volume. 
                if (breakResizer) //ON Cancel press.
                {
                    return;
                }
                // Offsets are recomputed because maximization changed partition sizes.
                GetNewOfssetsForAllDisk(diskSpecificator);//Set of new Ofsset the disk.

                StartMoveAllDisk(diskSpecificator);//Move all disks in volume. 
            }
            else
            {
                StartMoveAllDisk(diskSpecificator);//Move all disks in volume.

                if (breakResizer) //ON Cancel press.
                {
                    return;
                }

                RunAllDiskMaximization(diskSpecificator);//Maximization all disks for move volume. 
                if (breakResizer) //ON Cancel press.
                {
                    return;
                }
                GetNewOfssetsForAllDisk(diskSpecificator);//Set new Ofsset the disk.

                StartMoveAllDisk(diskSpecificator);//Move all disks in volume. 
                if (breakResizer) //ON Cancel press.
                {
                    return;
                }

                // The new size is recomputed from the final NewSizeInByte values plus the trailer,
                // so nothing in use lies beyond the truncation point.
                GetNewSizeForDrive(diskSpecificator);//Get new size for volume.
                RunTruncate(diskSpecificator.VirtualDriveDiscriptorPath, diskSpecificator.NewVirtualDriveSize);//Truncate the vmdk - file.
            }

        }

        /// <summary>
        /// Run ntfscompacted for volume.
        /// </summary>
        /// <returns>Work was succesfull and errors didn't find.</returns>
        protected bool RunNtfscompactAll()
        {
            // Stage number 8. A failure is reported as NtfsCompacted, and the false return stops
            // all move and resize work.
            if (compacted)//User want the compaction.
            {
                SendInfoNumberWork(8);
                if (!Ntfscompacted())
                {
                    SendInfoPercentWork(100);
                    XMLStatisticEvent(EnumForWarningAndError.NtfsCompacted);
                    return false;
                }
                SendInfoPercentWork(100);// Work was succesfull.
            }
            return true;
        }

        /// <summary>
        /// Run compactions NTFS file systems drive.
        /// </summary>
        /// <returns>Work was succesfull and errors didn't find.</returns>
        protected bool Ntfscompacted()
        {
            // Two passes: the first counts the eligible partitions so the second can report
            // progress against a known total. Extended entries are never counted or compacted.
            numberDiskForNtfsCompakt = 0;
            checkDiskForNtfsCompakt = 0;
            bool succeeded = true;
            for (int i = 0; i < diskSpecificator.Count; i++)
            {
                for (int j = 0; j < diskSpecificator[i].StructForDisk.Count; j++)
                {
                    if (diskSpecificator[i].StructForDisk[j].DiskType.Equals("extended"))
                    {
                        continue;
                    }
                    // Unlike the second pass, this comparison is case-sensitive. It matches
                    // because GetInfoForDrive stores file system names in lower case.
                    if (diskSpecificator[i].StructForDisk[j].FileSystem.Equals("ntfs") && diskSpecificator[i].StructForDisk[j].Optimization)
                    {
                        numberDiskForNtfsCompakt++;// Increase the number of disks that you need ntfscompact.
                    }
                }
            }

            //============================Ntfscompact==============================
            for (int i = 0; i < diskSpecificator.Count; i++)
            {
                for (int j = 0; j < diskSpecificator[i].StructForDisk.Count; j++)
                {
                    if (breakResizer) //ON Cancel press.
                    {
                        return false;
                    }

                    if (diskSpecificator[i].StructForDisk[j].DiskType.Equals("extended"))
                    {
                        continue;
                    }

                    if ((diskSpecificator[i].StructForDisk[j].FileSystem.ToLower().Equals("ntfs")) && diskSpecificator[i].StructForDisk[j].Optimization) //If backuping for NTFS files system.
                    {
                        checkDiskForNtfsCompakt++;// Increase the number of disks that you need ntfscompact.
                        SetCurentInfoView(diskSpecificator[i].StructForDisk[j].NameDrive);// Send in the VMwareCapacityGuy about start work on drive.
                        string time = GetCurrentDateString();// Get a current time.
                        // The progress thread polls the shared output field, so it is started
                        // before the command and aborted as soon as the command returns.
                        Thread th = StartThreadForGeterPercent(new ParameterizedThreadStart(GetPercentForNtfscompact));//Run thread for geting the percent.

                        succeeded = RunNtfsCompact(diskSpecificator[i], j, time);// Start ntfscompact.

                        th.Abort();//Stop thread for get percent because work did.
                        // The log path is the drive path plus the same timestamp passed to -t,
                        // plus ".log".
                        LogEventNtfsCompacted(diskSpecificator[i].VirtualDrivePath + time + ".log");//Send stream with ntfscompacted's log.
                        if (numberDiskForNtfsCompakt == 0)//If no disk for ntfscompact. 
                        {
                            SendInfoPercentWork(100);
                        }
                        else
                        {
                            // Example: the 2nd of 5 partitions is done, giving 200 / 5 = 40.
                            SendInfoPercentWork((checkDiskForNtfsCompakt * 100) / numberDiskForNtfsCompakt);
                        }
                        if (!succeeded)//If error at start ntfscompact.
                        {
                            // The first failure ends the pass. Partitions after it are not
                            // compacted.
                            return succeeded;
                        }
                    }
                }
            }
            //============================Ntfscompact==============================
            return succeeded;
        }

        /// <summary>
        /// Start NTFScompact
        /// </summary>
        /// <param name="diskSpecificator">Information for the disk</param>
        /// <param name="number">Number the disk</param>
        /// <param name="time">The time to name the file log ntfscompacted</param>
        /// <returns>Work was succesfull and errors didn't find.</returns>
        private bool RunNtfsCompact(VirtualDiskSpecificator diskSpecificator, int number, string time)
        {
            // -o is the partition start in bytes. -d and -t are added only when the log is wanted,
            // and -t uses the same timestamp that names the log file.
            string commandntfsCompakt = null;
            if (logForCompacted)
            {
                commandntfsCompakt = string.Format("'{0}' -o {1} '{2}' -d -t '{3}'",
                                                   pathToNtfscompact, diskSpecificator.StructForDisk[number].OfssetOfStart, EscapeShellArgument(diskSpecificator.VirtualDrivePath), time);
            }
            else
            {
                commandntfsCompakt = string.Format("'{0}' -o {1} '{2}'",
                                               pathToNtfscompact, diskSpecificator.StructForDisk[number].OfssetOfStart, EscapeShellArgument(diskSpecificator.VirtualDrivePath));
            }
            LogEvent(commandntfsCompakt);
            string answer = cLayer.RunShellCode(commandntfsCompakt, ref output);
            LogEvent(answer);            
            // Success means the answer is not exactly "error" (ignoring case). Any other text
            // counts as success.
            return !answer.ToLower().Equals("error");
        }

        /// <summary>
        /// Percent for start and end Virtual Drive.
        /// </summary>
        /// <param name="number">Last volume number.</param>
        private void GetPercentStartAndEndCurrentDrive(int number)
        {
            // percentDrive is the cumulative share of all move work up to and including drive
            // number. percentDriveEnd is the share before it. Example: SizeForMove of 30, 50 and
            // 20, total 100, number 1 gives percentDrive 80 and percentDriveEnd 30. With a total
            // of 0, percentDrive keeps its old value and percentDriveEnd stays 0.
            percentDriveEnd = 0;
            long a = 0;
            for (int i = 0; i <= number; i++)
            {
                a += diskSpecificator[i].SizeForMove; 
            }
            if (sizeForMoveOfAllDisk != 0)
            {
                a = (a * 100) / sizeForMoveOfAllDisk;

                percentDrive = Convert.ToInt32(a);
                a = 0;
                for (int i = 0; i < number; i++)
                {
                    a += diskSpecificator[i].SizeForMove;
                }
                a = (a * 100) / sizeForMoveOfAllDisk;
                percentDriveEnd = Convert.ToInt32(a);
            }
        }

        /// <summary>
        /// If it's necessary resize the file system.
        /// </summary>
        /// <param name="diskSpecificator">Information about disk for work.</param>
        /// <param name="number">Number of disk.</param>
        private void RunFileSystemResizing(VirtualDiskSpecificator diskSpecificator, int number)
        {
            // Nothing is done when the target equals the current size.
            if (diskSpecificator.StructForDisk[number].Size == diskSpecificator.StructForDisk[number].NewSizeInByte)
            {
                return;
            }
            // For NTFS, ntfsresize changes the file system and raw_resize then changes only the
            // partition entry. For other file systems, parted's resize handles both at once.
            if (diskSpecificator.StructForDisk[number].FileSystem.Equals("ntfs"))
            {
                RunNtfsResizing(diskSpecificator, number);//Resize NTFS
                RunPartedRawResize(diskSpecificator, number);
            }
            else
            {
                RunPartedResizeFileSystem(diskSpecificator, number);
            }
        }

        /// <summary>
        /// Minimization for disk whith need small size.
        /// Call this function before work with disk because new information will be obtained after.
        /// </summary>
        /// <param name="diskSpecificator">Information about disk for work.</param>
        private void RunAllDiskMinimization(VirtualDiskSpecificator diskSpecificator)
        {
            // Only shrinking happens here; growth waits until after the move. Logical partitions
            // are handled inside RunExtendedDiskMinimization, not as separate entries.
            for (int i = 0; i < diskSpecificator.StructForDisk.Count; i++)
            {
                if (breakResizer) //ON Cancel press.
                {
                    return;
                }
                if (diskSpecificator.StructForDisk[i].DiskType.Equals("primary"))
                {
                    if (diskSpecificator.StructForDisk[i].NewSizeInByte < diskSpecificator.StructForDisk[i].Size)
                    {
                        RunFileSystemResizing(diskSpecificator, i);
                    }
                }

                if (diskSpecificator.StructForDisk[i].DiskType.Equals("extended"))
                {
                    RunExtendedDiskMinimization(diskSpecificator, i);
                }                
            }
        }

        /// <summary>
        /// Before run minimization you must run this funtion.
        /// This run function will give you information of the new size and the ofsset of disks.
        /// </summary>
        /// <param name="diskSpecificator">Information about disk for work.</param>
        protected void StartMoveAllDisk(VirtualDiskSpecificator diskSpecificator)
        {
            //=====================Pass by all disk on the Virtual Drive.================
            if (diskSpecificator.StructForDisk.Count <= 0)
            {
                return;
            }
            // Each primary or extended partition is moved only if its target range does not
            // overlap a neighbour's current range. A blocked partition is skipped; a successful
            // move re-runs this pass, which gives it another try.
            for (int i = 0; i < diskSpecificator.StructForDisk.Count; i++)
            {
                //============================Getting disk for move========================                
                bool moveFlag = false;
                if (breakResizer) //ON Cancel press.
                {
                    return;
                }

                if (!diskSpecificator.StructForDisk[i].DiskType.Equals("primary") && !diskSpecificator.StructForDisk[i].DiskType.Equals("extended"))
                {
                    continue;
                }

                if (i != 0)
                {
                    for (int j = i - 1; j >= 0; j--)
                    {
                        if (diskSpecificator.StructForDisk[j].DiskType.Equals("logical"))// No  logical disk be here.
                        {
                            continue;
                        }
                        else
                        {
                            // Blocked if the previous non-logical partition still ends past the
                            // new start. Example: previous ends at 1000 and the new start is 900,
                            // so it is blocked.
                            if (diskSpecificator.StructForDisk[j].Size + diskSpecificator.StructForDisk[j].OfssetOfStart > diskSpecificator.StructForDisk[i].NewOfssetOfStart)//If we need move with up.
                            {
                                moveFlag = true;
                            }
                            break;
                        }
                    }
                }

                if (i + 1 < diskSpecificator.StructForDisk.Count)
                {
                    for (int j = i + 1; j < diskSpecificator.StructForDisk.Count; j++)
                    {
                        if (diskSpecificator.StructForDisk[j].DiskType.Equals("logical"))// No  logical disk be here.
                        {
                            continue;
                        }
                        else
                        {
                            // Blocked if the next non-logical partition starts before new start
                            // plus current size.
                            if (diskSpecificator.StructForDisk[j].OfssetOfStart < (diskSpecificator.StructForDisk[i].NewOfssetOfStart + diskSpecificator.StructForDisk[i].Size)) //If we need move down.
                            {
                                moveFlag = true;
                            }
                            break;
                        }
                    }
                }

                // moveFlag is true when the target overlaps a neighbour; this partition waits for
                // a later pass.
                if (moveFlag)//If we needn't move the disk.
                {
                    continue;
                }

                //Start move Disk.
                if (diskSpecificator.StructForDisk[i].DiskType.Equals("primary"))
                {
                    if (diskSpecificator.StructForDisk[i].OfssetOfStart != diskSpecificator.StructForDisk[i].NewOfssetOfStart)
                    {
                        StartMovePrimaryDisk(diskSpecificator, i);
                    }
                }
                if (diskSpecificator.StructForDisk[i].DiskType.Equals("extended"))
                {
                    // An extended partition needs work if either its start or its end changes.
                    if (!(diskSpecificator.StructForDisk[i].OfssetOfStart == diskSpecificator.StructForDisk[i].NewOfssetOfStart) || !(((diskSpecificator.StructForDisk[i].OfssetOfStart + diskSpecificator.StructForDisk[i].Size) == (diskSpecificator.StructForDisk[i].NewOfssetOfStart + diskSpecificator.StructForDisk[i].NewSizeInByte))))
                    {
                        StartMoveExtendedDisk(diskSpecificator, i);
                    }
                }                
            }
        }

        /// <summary>
        /// Start move Primary and Logical disks.
        /// </summary>
        /// <param name="diskSpecificator">Information about disk for work.</param>
        /// <param name="number">Number of disk.</param>
        private void StartMovePrimaryDisk(VirtualDiskSpecificator diskSpecificator, int number)
        {
            // percentDisk estimates this move's share of the drive's move volume, leaving out the
            // other partitions that stay in place. Example: SizeForMove 100 and 40 bytes of
            // unmoved others gives 60.
            if (!diskSpecificator.StructForDisk[number].DiskType.Equals("primary"))
            {
                return;
            }
            if (diskSpecificator.SizeForMove != 0)
            {
                long lostOurSector = 0; // Information about empty sector which we lost to set new disk.

                for (int i = 0; i < diskSpecificator.StructForDisk.Count; i++)
                {
                    if (diskSpecificator.StructForDisk[i].OfssetOfStart != diskSpecificator.StructForDisk[i].NewOfssetOfStart || diskSpecificator.StructForDisk[i].DiskType.Equals("extended"))
                    {
                        continue;
                    }
                    if (number != i)
                    {
                        lostOurSector += diskSpecificator.StructForDisk[i].Size;
                    }
                }

                long percent = (diskSpecificator.SizeForMove - lostOurSector) * 100 / diskSpecificator.SizeForMove; // Percent for this disk.
                percentDisk = Convert.ToInt32(percent);
            }

            SetCurentInfoView(diskSpecificator.StructForDisk[number].NameDrive);
            Thread th = StartThreadForGeterPercent(new ParameterizedThreadStart(GetPercentForMoveDisk));
            // NTFS data is copied with raw_move. Other file systems are moved by a parted resize
            // to the new range.
            if (diskSpecificator.StructForDisk[number].FileSystem.ToLower().Equals("ntfs"))
            {
                RunPartedRawMove(diskSpecificator, number);
            }
            else
            {
                RunPartedMove(diskSpecificator, number);
            }
            th.Abort();
            percentDiskEnd = percentDisk;
            // Once this partition reaches its target, the whole pass runs again, because
            // partitions skipped earlier may now fit.
            if (diskSpecificator.StructForDisk[number].OfssetOfStart == diskSpecificator.StructForDisk[number].NewOfssetOfStart)
            {
                StartMoveAllDisk(diskSpecificator);//Run function again because drive have change.
            }
        }

        /// <summary>
        /// Start move Extended disks.
        /// </summary>
        /// <param name="diskSpecificator">Information for the disk</param>
        /// <param name="number">Number the disk</param>
        protected void StartMoveExtendedDisk(VirtualDiskSpecificator diskSpecificator, int number)
        {
            //If to reduce disk.
            StructForVirtualDisk localDiskSpecificator = diskSpecificator.StructForDisk[number];

            // The new values are set on localDiskSpecificator and assigned into the list only
            // after parted reports no error.
            string Resize = string.Empty;
            // Moving toward the start: the end moves out only when the new range reaches past the
            // old end. Otherwise the old end is kept so the logical partitions inside stay
            // covered. Example: old start 1000, size 500 (end 1499), new start 800, new size 600
            // gives an end of 1399, so the end stays 1499 and the size becomes 700.
            if (diskSpecificator.StructForDisk[number].NewOfssetOfStart < diskSpecificator.StructForDisk[number].OfssetOfStart)
            {
                if (diskSpecificator.StructForDisk[number].NewOfssetOfStart + diskSpecificator.StructForDisk[number].NewSizeInByte > diskSpecificator.StructForDisk[number].OfssetOfStart + diskSpecificator.StructForDisk[number].Size)
                {//If we need to increase the size.
                    Resize = string.Format("'{0}' '{1}' unit b resize {2} {3} {4}", pathToParted, EscapeShellArgument(diskSpecificator.VirtualDrivePath),
                                                diskSpecificator.StructForDisk[number].NumberDiskInDrive, diskSpecificator.StructForDisk[number].NewOfssetOfStart,
                                            diskSpecificator.StructForDisk[number].NewSizeInByte + diskSpecificator.StructForDisk[number].NewOfssetOfStart - 1);

                    localDiskSpecificator.OfssetOfStart = diskSpecificator.StructForDisk[number].NewOfssetOfStart;
                    localDiskSpecificator.Size = diskSpecificator.StructForDisk[number].NewSizeInByte;
                }
                else  //If we need move the disk.
                {
                    Resize = string.Format("'{0}' '{1}' unit b resize {2} {3} {4}", pathToParted, EscapeShellArgument(diskSpecificator.VirtualDrivePath),
                                                    diskSpecificator.StructForDisk[number].NumberDiskInDrive, diskSpecificator.StructForDisk[number].NewOfssetOfStart,
                                            diskSpecificator.StructForDisk[number].Size + diskSpecificator.StructForDisk[number].OfssetOfStart - 1);

                    localDiskSpecificator.OfssetOfStart = diskSpecificator.StructForDisk[number].NewOfssetOfStart;
                    localDiskSpecificator.Size = (diskSpecificator.StructForDisk[number].Size + diskSpecificator.StructForDisk[number].OfssetOfStart) - diskSpecificator.StructForDisk[number].NewOfssetOfStart;
                }
            }
            else
            {
                // Moving toward the end: the start is left alone and the end is set to the new
                // end. The logical partitions are offered a move before this resize and again
                // after it.
                StartMoveLogicalDisk(diskSpecificator, number);
                Resize = string.Format("'{0}' '{1}' unit b resize {2} {3} {4}", pathToParted, EscapeShellArgument(diskSpecificator.VirtualDrivePath),
                                            diskSpecificator.StructForDisk[number].NumberDiskInDrive, diskSpecificator.StructForDisk[number].OfssetOfStart,
                                            diskSpecificator.StructForDisk[number].NewOfssetOfStart + diskSpecificator.StructForDisk[number].NewSizeInByte - 1);


                localDiskSpecificator.Size = diskSpecificator.StructForDisk[number].NewOfssetOfStart + diskSpecificator.StructForDisk[number].NewSizeInByte - diskSpecificator.StructForDisk[number].OfssetOfStart;
            }

            string strAnswer = RunShellCodeAndLog(Resize);
            if (strAnswer.ToLower().Equals("error"))
            {
                XMLStatisticEvent(EnumForWarningAndError.PartedResize);
            }
            else
            {
                diskSpecificator.StructForDisk[number] = localDiskSpecificator;//Change information for disk
                StartMoveLogicalDisk(diskSpecificator, number);
                // After the extended partition is moved to its target, the full pass runs again.
                if (RunPartedMove(diskSpecificator, number) && diskSpecificator.StructForDisk[number].OfssetOfStart == diskSpecificator.StructForDisk[number].NewOfssetOfStart)
                {
                    StartMoveAllDisk(diskSpecificator);
                }
            }
        }

        /// <summary>
        /// Start move logical disks.
        /// </summary>
        /// <param name="diskSpecificator">Information for the disk</param>
        /// <param name="number">Number the disk</param>
        protected VirtualDiskSpecificator StartMoveLogicalDisk(VirtualDiskSpecificator diskSpecificator, int number)
        {
            // Walks the logical partitions right after the extended one at number and stops at the
            // first non-logical entry. Each one must keep its OfssetForPreviousDisk gap after the
            // previous partition (after the extended start for the first), and must neither run
            // into the next logical partition nor extend past the extended partition's end.
            for (int i = number + 1; i < diskSpecificator.StructForDisk.Count; i++)
            {
                bool moveFlag = false;
                if (!(diskSpecificator.StructForDisk[i].DiskType.Equals("logical")))
                {
                    break;
                }
                else
                {
                    if (!(diskSpecificator.StructForDisk[i].OfssetOfStart == diskSpecificator.StructForDisk[i].NewOfssetOfStart))
                    {
                        if (i - 1 == number)
                        {
                            if ((diskSpecificator.StructForDisk[i - 1].OfssetOfStart + diskSpecificator.StructForDisk[i].OfssetForPreviousDisk) > diskSpecificator.StructForDisk[i].NewOfssetOfStart)
                            {
                                moveFlag = true;
                            }
                        }
                        else
                        {
                            if ((diskSpecificator.StructForDisk[i - 1].OfssetOfStart + diskSpecificator.StructForDisk[i - 1].Size + diskSpecificator.StructForDisk[i].OfssetForPreviousDisk) > diskSpecificator.StructForDisk[i].NewOfssetOfStart)
                            {
                                moveFlag = true;
                            }
                        }
                        if ((i + 1) < diskSpecificator.StructForDisk.Count)
                        {
                            if (diskSpecificator.StructForDisk[i + 1].DiskType.Equals("logical"))
                            {
                                if ((diskSpecificator.StructForDisk[i].NewOfssetOfStart + diskSpecificator.StructForDisk[i].Size + diskSpecificator.StructForDisk[i - 1].OfssetForPreviousDisk)
                                    > diskSpecificator.StructForDisk[i + 1].OfssetOfStart)
                                {
                                    moveFlag = true;
                                }
                            }
                            else
                            {
                                if ((diskSpecificator.StructForDisk[number].OfssetOfStart + diskSpecificator.StructForDisk[number].Size)
                                    < diskSpecificator.StructForDisk[i].NewOfssetOfStart + diskSpecificator.StructForDisk[i].Size)
                                {
                                    moveFlag = true;
                                }
                            }
                        }
                        else
                        {
                            if ((diskSpecificator.StructForDisk[number].OfssetOfStart + diskSpecificator.StructForDisk[number].Size)
                                < diskSpecificator.StructForDisk[i].NewOfssetOfStart + diskSpecificator.StructForDisk[i].Size)
                            {
                                moveFlag = true;
                            }
                        }
                    }
                    else
                    {
                        continue;
                    }
                    if (moveFlag)
                    {
                        continue;
                    }

                    // Same progress share as in StartMovePrimaryDisk, computed for logical
                    // partition i.
                    if (diskSpecificator.SizeForMove != 0)
                    {
                        long lostOurSector = 0; // Information about empty sector which we lost to set new disk.

                        for (int j = 0; j < diskSpecificator.StructForDisk.Count; j++)
                        {
                            if (diskSpecificator.StructForDisk[j].OfssetOfStart != diskSpecificator.StructForDisk[j].NewOfssetOfStart || diskSpecificator.StructForDisk[j].DiskType.Equals("extended"))
                            {
                                continue;
                            }
                            if (i != j)
                            {
                                lostOurSector += diskSpecificator.StructForDisk[j].Size;
                            }
                        }

                        long percent = (diskSpecificator.SizeForMove - lostOurSector) * 100 / diskSpecificator.SizeForMove; // Percent for this disk.
                        percentDisk = Convert.ToInt32(percent);
                    }

                    SetCurentInfoView(diskSpecificator.StructForDisk[i].NameDrive);
                    Thread th = StartThreadForGeterPercent(new ParameterizedThreadStart(GetPercentForMoveDisk));
                    if (diskSpecificator.StructForDisk[i].FileSystem.ToLower().Equals("ntfs"))
                    {
                        RunPartedRawMove(diskSpecificator, i);
                    }
                    else
                    {
                        RunPartedMove(diskSpecificator, i);
                    }
                    th.Abort();
                    percentDiskEnd = percentDisk;
                    if (diskSpecificator.StructForDisk[i].OfssetOfStart == diskSpecificator.StructForDisk[i].NewOfssetOfStart)
                    {
                        // Once this partition reaches its target, the scan restarts from the same
                        // extended partition, because blocked partitions may now fit.
                        StartMoveLogicalDisk(diskSpecificator, number);//Run function again because drive have change.
                    }
                }
            }
            // Returns the same object it was given, after editing it in place.
            return diskSpecificator;
        }

        /// <summary>
        /// Run shellCode and mark down this event in log.
        /// </summary>
        /// <param name="commandLine">Command line</param>
        /// <returns>Answer</returns>
        private string RunShellCodeAndLog(string commandLine)
        {
            LogEvent(commandLine);
            string strAnswer = cLayer.RunShellCode(commandLine);
            LogEvent(strAnswer);
            return strAnswer;
        }

        /// <summary>
        /// Escape value for use inside single quotes in shell command.
        /// </summary>
        /// <param name="value">Value for escape.</param>
        /// <returns>Escaped value.</returns>
        private static string EscapeShellArgument(string value)
        {
            // The result is meant to go inside single quotes. Null passes through and formats as
            // empty text.
            if (value == null)
            {
                return value;
            }
            return value.Replace("'", "'\\''");
        }

        /// <summary>
        /// Truncate file.
        /// </summary>
        /// <param name="newSize">New Size in bytes for new size.</param>
        /// <param name="diskDiscriptor">Path to discriptor file of VM disk.</param>
        /// <returns>Bool value if truncate success. False - if error.</returns>
        private bool Vmkfstools(long newSize, string diskDiscriptor)
        {
            // Bytes are converted to whole MiB, rounding down. Example: 1,572,864,000 / 1,048,576
            // = 1500, giving "-X 1500M"; any remainder is dropped.
            long size = newSize / (1024 * 1024);

            string commandLine = string.Format("'{0}' -X {1}M '{2}'", pathToVmkfstools, size, EscapeShellArgument(diskDiscriptor));
            string strAnswer = RunShellCodeAndLog(commandLine);
            // False only when the answer is exactly "failed" (ignoring case).
            if (strAnswer.ToLower().Equals("failed"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Truncate file. 
        /// </summary>
        /// <param name="diskDiscriptor">Path to discriptor file of VM disk.</param>
        /// <param name="newImageSize">New Size in bytes for new size.</param>
        /// <returns>Always true.</returns>
        private bool RunTruncate(string diskDiscriptor, long newImageSize)
        {
            // The answer is only logged. The method always returns true.
            string commandLine = string.Format("'{0}' -d '{1}' -s {2}", pathToVmdkResizer, EscapeShellArgument(diskDiscriptor), newImageSize);
            RunShellCodeAndLog(commandLine);
            return true;
        }

        /// <summary>
        /// Start NTFSResize
        /// </summary>
        /// <param name="diskSpecificator">Information for the disk</param>
        /// <param name="number">Number the disk</param>
        private void RunNtfsResizing(VirtualDiskSpecificator diskSpecificator, int number)
        {
            // -s is the new size in bytes and -o the partition start in bytes.
            string ntfsResize = string.Format("'{0}' -f -s {1} -o {2} -l 1 '{3}'", pathToNtfsresize,
                                  diskSpecificator.StructForDisk[number].NewSizeInByte, diskSpecificator.StructForDisk[number].OfssetOfStart, EscapeShellArgument(diskSpecificator.VirtualDrivePath));

            StructForVirtualDisk localDiskSpecificator = diskSpecificator.StructForDisk[number];
            string strAnswer = string.Empty;

            strAnswer = RunShellCodeAndLog(ntfsResize);

            // On error, NewSizeInByte is reset to Size so later steps treat this partition as
            // unchanged. On success, Size takes the new value.
            if (strAnswer.ToLower().Contains("error"))//Ntfsresize have a problem.
            {
                localDiskSpecificator.NewSizeInByte = diskSpecificator.StructForDisk[number].Size;
                diskSpecificator.StructForDisk[number] = localDiskSpecificator;
                XMLStatisticEvent(EnumForWarningAndError.NtfsResizer);
            }
            else
            {
                localDiskSpecificator.Size = diskSpecificator.StructForDisk[number].NewSizeInByte;
                diskSpecificator.StructForDisk[number] = localDiskSpecificator;
            }
        }

        /// <summary>
        /// Possible delta of the drive with NTFS file system.
        /// </summary>
        /// <param name="diskPath">Path to VM file.</param>        
        /// <param name="diskInfo">Information about disk.</param>
        /// <returns>Possible size on bytes.</returns>
        protected long GetPosibleNtfsDelta(string diskPath, StructForVirtualDisk diskInfo)
        {
            // Returns -1 if ntfsresize is missing or if either probe reports an error. Callers
            // treat -1 as "no lower bound".
            string strAnswer = cLayer.RunShellIfFileExist(pathToNtfsresize);
            if (strAnswer.Contains("ERROR"))
            {
                LogEvent("ntfsresize not found");
                return -1;
            }

            string execString = string.Format("'{0}' -f -i -n -o {1} -l 1 '{2}'", pathToNtfsresize, diskInfo.OfssetOfStart, EscapeShellArgument(diskPath));
            strAnswer = RunShellCodeAndLog(execString);
            if (strAnswer.ToLower().Contains("error"))
            {
                return -1;
            }
            string[] str = strAnswer.Split(' ');//Spliter for result of ntfsresize.
            // Takes the third-from-last space-separated token of the ntfsresize info output as the
            // minimum size. If the output format is different, it reads the wrong token or throws
            // FormatException.
            long value = Convert.ToInt64(str[str.Length - 3]);

            execString = string.Format("'{0}' -i -o {1} '{2}'", pathToNtfscompact, diskInfo.OfssetOfStart, EscapeShellArgument(diskPath));
            string pattern = "Last used:\\s+\\d+";
            Regex reg = new Regex(pattern);
            strAnswer = RunShellCodeAndLog(execString);

            if (strAnswer.ToLower().Contains("error"))
            {
                return -1;
            }
            Match match = reg.Match(strAnswer);
            pattern = "\\d+";
            reg = new Regex(pattern);
            // If there is no "Last used" line, match.Value is empty and Convert.ToInt64 throws
            // FormatException.
            match = reg.Match(match.Value);

            long lastUsed = Convert.ToInt64(match.Value);
            // Adds two cluster sizes as a margin, then returns the larger of the two estimates.
            // Example: value 5,000,000 and lastUsed 4,990,000 with 4096-byte clusters gives
            // 4,998,192, so 5,000,000 is returned.
            lastUsed = lastUsed + diskInfo.ClusterSize * 2;
            if (lastUsed > value)
            {
                return (lastUsed);
            }
            return value;
        }

        /// <summary>
        /// Start parted raw resize.
        /// </summary>
        /// <param name="diskSpecificator">Information for the disk</param>
        /// <param name="number">Number the disk</param>
        /// <returns>Resized Successfully or no.</returns>
        private bool RunPartedRawResize(VirtualDiskSpecificator diskSpecificator, int number)
        {
            // The start is kept and the end is the last byte, inclusive. Example: start 1,048,576
            // with new size 2,097,152 gives end 3,145,727.
            string rawResizetParted = string.Format("'{0}' '{1}' unit b raw_resize {2} {3} {4}", pathToParted, EscapeShellArgument(diskSpecificator.VirtualDrivePath),
                                                                 diskSpecificator.StructForDisk[number].NumberDiskInDrive,
                                                                 diskSpecificator.StructForDisk[number].OfssetOfStart,
                                                                 diskSpecificator.StructForDisk[number].OfssetOfStart + diskSpecificator.StructForDisk[number].NewSizeInByte - 1);

            string strAnswer = RunShellCodeAndLog(rawResizetParted);
            if (strAnswer.ToLower().Equals("error"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Function raw move NTFS file system.
        /// </summary>
        /// <param name="diskSpecificator">Information about disk.</param>
        /// <param name="number">Number of disk.</param>
        /// <returns>Is moved disk.</returns>
        private bool RunPartedRawMove(VirtualDiskSpecificator diskSpecificator, int number)
        {
            string rawMoveParted = string.Format("'{0}' '{1}' unit b raw_move {2} {3}", pathToParted, EscapeShellArgument(diskSpecificator.VirtualDrivePath),
                                                diskSpecificator.StructForDisk[number].NumberDiskInDrive,
                                                diskSpecificator.StructForDisk[number].NewOfssetOfStart);

            LogEvent(rawMoveParted);
            // output is passed by reference so the progress thread can read percentages while
            // parted runs.
            string strAnswer = cLayer.RunShellCode(rawMoveParted, ref output);
            LogEvent(strAnswer);
            // Counted as success if the output contains "100%", or if it is anything other than
            // exactly "error". On success the recorded start is set to the target.
            if (!strAnswer.Contains("100%"))
            {
                if (strAnswer.ToLower().Equals("error"))
                {
                    return false;
                }
            }

            StructForVirtualDisk localDiskSpecificator = diskSpecificator.StructForDisk[number];

            localDiskSpecificator.OfssetOfStart = localDiskSpecificator.NewOfssetOfStart;

            diskSpecificator.StructForDisk[number] = localDiskSpecificator;
            return true;
        }

        /// <summary>
        /// Start parted resize with file system resiz.e
        /// </summary>
        /// <param name="diskSpecificator">Information for the disk</param>
        /// <param name="number">Number the disk</param>
        protected void RunPartedResizeFileSystem(VirtualDiskSpecificator diskSpecificator, int number)
        {
            string Resize = string.Format("'{0}' '{1}' unit b resize {2} {3} {4}", pathToParted, EscapeShellArgument(diskSpecificator.VirtualDrivePath), diskSpecificator.StructForDisk[number].NumberDiskInDrive,
                 diskSpecificator.StructForDisk[number].OfssetOfStart, (diskSpecificator.StructForDisk[number].NewSizeInByte + diskSpecificator.StructForDisk[number].OfssetOfStart) - 1);
            string strAnswer = RunShellCodeAndLog(Resize);
            StructForVirtualDisk localDiskSpecificator = diskSpecificator.StructForDisk[number];

            // On error, the target is reset to the current size and PartedResize is reported. On
            // success, Size takes the new value.
            if (strAnswer.ToLower().Equals("error"))
            {
                localDiskSpecificator.NewSizeInByte = diskSpecificator.StructForDisk[number].Size;
                diskSpecificator.StructForDisk[number] = localDiskSpecificator;
                XMLStatisticEvent(EnumForWarningAndError.PartedResize);
            }
            else
            {
                localDiskSpecificator.Size = diskSpecificator.StructForDisk[number].NewSizeInByte;
                diskSpecificator.StructForDisk[number] = localDiskSpecificator;
            }

        }

        /// <summary>
        /// Function move empry file system.
        /// </summary>
        /// <param name="diskSpecificator">Information about disk.</param>
        /// <param name="number">Number of disk.</param>
        /// <returns>IS disk moved.</returns>
        protected bool RunPartedMove(VirtualDiskSpecificator diskSpecificator, int number)
        {
            // A parted resize to a new range moves the partition.
            string Move = string.Format("'{0}' '{1}'  unit b resize  {2} {3} {4}", pathToParted, EscapeShellArgument(diskSpecificator.VirtualDrivePath),
                              diskSpecificator.StructForDisk[number].NumberDiskInDrive, diskSpecificator.StructForDisk[number].NewOfssetOfStart,
                              (diskSpecificator.StructForDisk[number].NewOfssetOfStart + diskSpecificator.StructForDisk[number].NewSizeInByte - 1));

            LogEvent(Move);
            string strAnswer = cLayer.RunShellCode(Move, ref output);
            LogEvent(strAnswer);
            // The start is recorded only when parted prints nothing. Other output without "error"
            // returns true and keeps the old start, which callers compare against
            // NewOfssetOfStart.
            if (strAnswer.Length == 0)
            {
                StructForVirtualDisk localDiskSpecificator = diskSpecificator.StructForDisk[number];
                localDiskSpecificator.OfssetOfStart = localDiskSpecificator.NewOfssetOfStart;

                diskSpecificator.StructForDisk[number] = localDiskSpecificator;
            }
            else
            {
                if (strAnswer.ToLower().Contains("error"))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Get information for all Virtual Drive.
        /// </summary>
        protected void GetInfoForAllDrive()
        {
            // Drives whose table could not be read, and so have no partitions, are left out of the
            // new list.
            List<VirtualDiskSpecificator> tmpDiskSpec = new List<VirtualDiskSpecificator>();
            foreach (VirtualDiskSpecificator diskSpec in diskSpecificator)
            {
                diskSpec.SetPathToVmdkFiles(); // Setting path to Virtual Drive.                
                GetInfoForDrive(diskSpec);// Getting information for Drive
                if (diskSpec.StructForDisk.Count != 0)
                {
                    tmpDiskSpec.Add(diskSpec);
                }
            }
            diskSpecificator = tmpDiskSpec;
        }

        /// <summary>
        /// Getting information for Virtual Drives.
        /// </summary>
        /// <param name="diskSpecificator">Information about disks and drive.</param>
        private void GetInfoForDrive(VirtualDiskSpecificator diskSpecificator)
        {
            string commandLine = string.Format("'{0}' '{1}' unit b print", pathToParted, EscapeShellArgument(diskSpecificator.VirtualDrivePath));

            // parted runs on a worker thread that is polled every 500 ms. If it shows a
            // Retry/Cancel prompt, it would wait for input, so the thread is aborted and whatever
            // output exists is parsed.
            Thread th = new Thread(RunPartedForGetInfo);
            List<Object> parameters = new List<object>();
            parameters.Add(this);
            parameters.Add(commandLine);
            th.Start(parameters);
            while (th.IsAlive)
            {
                Thread.Sleep(500);
                if (output.Contains("Retry/Cancel"))
                {
                    th.Abort();
                    break;
                }
            }
            string input = output;
            LogEvent(output);
            // Any "error" in the output clears the partitions. Callers then drop the drive.
            if (input.ToLower().Contains("error"))
            {
                diskSpecificator.StructForDisk.Clear();
                return;
            }

            // Reads the two byte counts from the "Sector size" line and keeps the smaller.
            // Example: 512B/4096B gives 512.
            string pattern = "Sector\\s+size\\s+\\D+\\d+B\\D\\d+B";
            Regex reg = new Regex(pattern);
            Match match = reg.Match(input);
            pattern = "\\d+";
            reg = new Regex(pattern);

            MatchCollection matches = reg.Matches(match.Value);

            if (Convert.ToInt32(matches[0].Value) > Convert.ToInt32(matches[1].Value))
            {
                diskSpecificator.SizeOfSector = Convert.ToInt32(matches[1].Value);
            }
            else
            {
                diskSpecificator.SizeOfSector = Convert.ToInt32(matches[0].Value);
            }

            // Matches the partition rows: number, start, end and size in bytes, then the type and
            // file system words.
            pattern = "\\r\\n\\s+\\d+\\s+\\d+B\\s+\\d+B\\s+\\d+B\\w*\\w*\\w*\\w*[^\\r\\n]*";
            reg = new Regex(pattern);
            matches = reg.Matches(input);
            int j = 0;
            List<StructForVirtualDisk> tmpList = new List<StructForVirtualDisk>();
            for (int i = 0; i < matches.Count; i++)
            {
                pattern = "(\\d+[^B])|([\\S]\\w+)";
                reg = new Regex(pattern);
                // Field order is 0 number, 1 start, 2 end, 3 size, 4 type, 5 file system. Indices
                // 2 and 3 are read without a count check.
                MatchCollection fields = reg.Matches(matches[i].Value);
                StructForVirtualDisk tmpStruct;
                // An existing entry at the same position is reused, so fields not set here, such
                // as Optimization and Quote, carry over. Extended rows always get a new entry.
                if (diskSpecificator.StructForDisk.Count > j && !fields[4].Value.Equals("extended"))
                {
                    tmpStruct = diskSpecificator.StructForDisk[j];
                }
                else
                {
                    tmpStruct = new StructForVirtualDisk();
                }
                tmpStruct.NumberDiskInDrive = Convert.ToInt32(fields[0].Value);
                tmpStruct.OfssetOfStart = Convert.ToInt64(fields[1].Value);
                tmpStruct.Size = Convert.ToInt64(fields[3].Value);
                if (fields.Count > 4)
                {
                    tmpStruct.DiskType = fields[4].Value.ToLower();
                }

                if (fields.Count > 5)
                {
                    tmpStruct.FileSystem = fields[5].Value.ToLower();
                    if (tmpStruct.FileSystem.Equals("ntfs"))
                    {
                        tmpStruct.ClusterSize = GetClusterSizeForNtfs(diskSpecificator.VirtualDrivePath, tmpStruct);
                    }
                }

                if (i != 0)
                {
                    if (tmpStruct.DiskType.Equals("logical"))
                    {
                        if (tmpList[tmpList.Count - 1].DiskType.Equals("extended"))
                        {
                            // The gap from the extended start to its first logical partition.
                            tmpStruct.OfssetForPreviousDisk = tmpStruct.OfssetOfStart - tmpList[tmpList.Count - 1].OfssetOfStart;
                        }

                        if (tmpList[tmpList.Count - 1].DiskType.Equals("logical"))
                        {
                            // Between consecutive logical partitions, a fixed gap of 32256 bytes
                            // is assumed.
                            tmpStruct.OfssetForPreviousDisk = 32256;
                        }
                    }
                }
                tmpList.Add(tmpStruct);
                j++;

            }
            diskSpecificator.StructForDisk = tmpList;
        }

        /// <summary>
        /// Run parted for get info.
        /// </summary>
        /// <param name="objct">List with link on resizer and command line for parted.</param>
        protected static void RunPartedForGetInfo(Object objct) 
        {
            List<Object> parameters;
            ResizerForVirtualDrive localResizer;
            string partedCommandLine;
            parameters = objct as List<Object>;
            if(parameters == null)
            {
                return;
            }
            localResizer = parameters[0] as ResizerForVirtualDrive;
            partedCommandLine = parameters[1] as string;
            if(localResizer == null || partedCommandLine == null)
            {
                return;
            }
            // The same field is passed by reference and then overwritten with the return value.
            // GetInfoForDrive reads it while this call is still running.
            localResizer.output = localResizer.cLayer.RunShellCode(partedCommandLine, ref localResizer.output);
        }

        /// <summary>
        /// Function get Cluster Size in ntfs file system.
        /// </summary>
        /// <param name="diskPath">Path to VM file.</param>        
        /// <param name="diskInfo">Information about disk.</param>
        /// <returns>Cluster size on bytes.</returns>
        protected int GetClusterSizeForNtfs(string diskPath, StructForVirtualDisk diskInfo)
        {
            //==============================running ntfsresize================
            string strAnswer = string.Empty;

            // Returns -1 if ntfsresize is missing or reports an error. Otherwise it parses
            // "Cluster size : N bytes".
            strAnswer = cLayer.RunShellIfFileExist(pathToNtfsresize);

            if (strAnswer.Contains("ERROR"))
            {
                LogEvent("ntfsresize not found");
                return -1;
            }


            string execString = string.Format("'{0}' -f -i -o {1} -l 1 '{2}'", pathToNtfsresize, diskInfo.OfssetOfStart, EscapeShellArgument(diskPath));
            strAnswer = RunShellCodeAndLog(execString);

            if (strAnswer.ToLower().Contains("error"))
            {
                return -1;
            }

            string pattern = "Cluster size\\s+:\\s+\\d+\\s*bytes";
            Regex rg = new Regex(pattern);
            Match mt = rg.Match(strAnswer);
            pattern = "\\d+";
            rg = new Regex(pattern);
            mt = rg.Match(mt.Value);
            return Convert.ToInt32(mt.Value);
        }

        /// <summary>
        /// Minimization for Extended disks with logical.
        /// </summary>
        /// <param name="diskSpecificator">Information about disk for work.</param>
        /// <param name="number">Number of disk.</param>
        protected bool RunExtendedDiskMinimization(VirtualDiskSpecificator diskSpecificator, int number)
        {
            if (!diskSpecificator.StructForDisk[number].DiskType.Equals("extended"))
            {
                return false;
            }

            // With no logical partitions, the extended partition shrinks straight to the trailer
            // size.
            if((number + 1 == diskSpecificator.StructForDisk.Count) || 
                (!diskSpecificator.StructForDisk[number+1].DiskType.Equals("logical")))
            {
                return RunExtendedResizeMinimization(diskSpecificator, number);
            }

            int j;            
            for (j = number + 1; j < diskSpecificator.StructForDisk.Count; j++)// Set the size of logical disks.
            {
                if (!(diskSpecificator.StructForDisk[j].DiskType.Equals("logical")))
                {
                    break;
                }

                // First, the file system of each logical partition is shrunk if its target is
                // smaller.
                if (diskSpecificator.StructForDisk[j].NewSizeInByte < diskSpecificator.StructForDisk[j].Size)// Change the size if the new size is smaller.
                {
                    RunFileSystemResizing(diskSpecificator, j);
                }
            }

            for (j = number + 1; j < diskSpecificator.StructForDisk.Count; j++)// Move logical disks.
            {
                if (!diskSpecificator.StructForDisk[j].DiskType.Equals("logical"))
                {
                    break;
                }
                // The table is re-read before each move because the previous move changed the
                // offsets.
                GetInfoForDrive(diskSpecificator);//Update information.
                RunLogicalMoveForMinimization(diskSpecificator, j);//Move logical disk.  
            }
            GetInfoForDrive(diskSpecificator);//Update information.
            // The final re-read gives the extended shrink the real end of its last logical
            // partition.
            return RunExtendedResizeMinimization(diskSpecificator, number);
        }

        /// <summary>
        /// Resize the extended disks.
        /// </summary>
        /// <param name="diskSpecificator">Information about disk for work.</param>
        /// <param name="number">Number of disk.</param>
        protected bool RunExtendedResizeMinimization(VirtualDiskSpecificator diskSpecificator, int number)
        {
            long newSize = 0;
            if (!diskSpecificator.StructForDisk[number].DiskType.Equals("extended"))
            {
                return false;
            }

            // newSize is the trailer size when there are no logical partitions. Otherwise it runs
            // from the extended start to the end of the last logical partition. Example: extended
            // start 1,000,000 and last logical at 1,100,000 with size 500,000 gives 600,000.
            if (!((number + 1) != diskSpecificator.StructForDisk.Count && diskSpecificator.StructForDisk[number + 1].DiskType.Equals("logical")))
            {
                newSize = trailer;
            }
            else
            {
                for (int i = number + 1; i < diskSpecificator.StructForDisk.Count; i++)// Set the size of logical disks.
                {
                    if (i + 1 == diskSpecificator.StructForDisk.Count)
                    {
                        newSize = diskSpecificator.StructForDisk[i].Size + diskSpecificator.StructForDisk[i].OfssetOfStart - diskSpecificator.StructForDisk[number].OfssetOfStart;
                        break;
                    }
                    if (!diskSpecificator.StructForDisk[i + 1].DiskType.Equals("logical"))
                    {
                        newSize = (diskSpecificator.StructForDisk[i].Size + diskSpecificator.StructForDisk[i].OfssetOfStart) - diskSpecificator.StructForDisk[number].OfssetOfStart;

                        break;
                    }
                }
            }

            string Resize = string.Format("'{0}' '{1}' unit b resize {2} {3} {4}", pathToParted, EscapeShellArgument(diskSpecificator.VirtualDrivePath),
                                                     diskSpecificator.StructForDisk[number].NumberDiskInDrive, diskSpecificator.StructForDisk[number].OfssetOfStart,
                                                     newSize + diskSpecificator.StructForDisk[number].OfssetOfStart - 1);

            string strAnswer = RunShellCodeAndLog(Resize);
            if (strAnswer.ToLower().Equals("error"))
            {
                return false;
            }
            StructForVirtualDisk localDiskSpecificator = diskSpecificator.StructForDisk[number];
            localDiskSpecificator.Size = newSize;
            diskSpecificator.StructForDisk[number] = localDiskSpecificator;//Change information for disk       
            return true;
        }

        /// <summary>
        /// Move logical disks in extended disks for minimization.
        /// </summary>        
        /// <param name="diskSpecificator">Information about disk for work.</param>
        /// <param name="number">Number of disk.</param>
        private bool RunLogicalMoveForMinimization(VirtualDiskSpecificator diskSpecificator, int number)
        {
            // Packs the logical partition right after its predecessor plus its gap: the extended
            // start for the first, the previous partition's end for the others.
            StructForVirtualDisk localDiskSpecificator = diskSpecificator.StructForDisk[number];
            StructForVirtualDisk localDiskSpecificator2 = diskSpecificator.StructForDisk[number - 1];
            if (localDiskSpecificator2.DiskType.Equals("extended"))
            {
                localDiskSpecificator2 = diskSpecificator.StructForDisk[number - 1];
                localDiskSpecificator.NewOfssetOfStart = localDiskSpecificator2.OfssetOfStart + localDiskSpecificator.OfssetForPreviousDisk;
            }
            else
            {
                localDiskSpecificator2 = diskSpecificator.StructForDisk[number - 1];
                localDiskSpecificator.NewOfssetOfStart = localDiskSpecificator2.OfssetOfStart + localDiskSpecificator2.Size + localDiskSpecificator.OfssetForPreviousDisk;
            }
            diskSpecificator.StructForDisk[number] = localDiskSpecificator;
            localDiskSpecificator2 = diskSpecificator.StructForDisk[number];
            if (localDiskSpecificator2.NewOfssetOfStart == localDiskSpecificator2.OfssetOfStart)
            {
                return true;
            }

            localDiskSpecificator2 = diskSpecificator.StructForDisk[number];

            if (localDiskSpecificator2.FileSystem.ToLower().Equals("ntfs"))
            {
                RunPartedRawMove(diskSpecificator, number);
            }
            else
            {
                RunPartedMove(diskSpecificator, number);
            }
            return true;
        }

        /// <summary>
        /// Disk size maximization for move.
        /// </summary>
        /// <param name="diskSpecificator">Information about disk for work.</param>
        protected bool RunAllDiskMaximization(VirtualDiskSpecificator diskSpecificator)
        {
            // Only partitions whose target is larger are grown. Extended entries are skipped,
            // while the logical partitions inside them are handled as their own entries.
            for (int i = 0; i < diskSpecificator.StructForDisk.Count; i++)
            {
                if (diskSpecificator.StructForDisk[i].NewSizeInByte > diskSpecificator.StructForDisk[i].Size)
                {
                    if (breakResizer) //ON Cancel press.
                    {
                        return false;
                    }
                    if (diskSpecificator.StructForDisk[i].DiskType.Equals("extended"))
                    {
                        continue;
                    }
                    RunFileSystemResizing(diskSpecificator, i);
                }
            }
            return true;
        }

        /// <summary>
        /// Set new size for work with disks.
        /// </summary>
        private void GetNewSizeForDrive(VirtualDiskSpecificator diskSpecificator)
        {
            // The first partition's start, plus the new sizes of primary and extended partitions
            // (logical ones are inside their extended size), plus the trailer. Example: 1,048,576
            // + 10,000,000 + 5,000,000 + 1,048,576 = 17,097,152.
            long newSize = diskSpecificator.StructForDisk[0].OfssetOfStart;// Start position of the drive.

            for (int i = 0; i < diskSpecificator.StructForDisk.Count; i++)
            {
                if (diskSpecificator.StructForDisk[i].DiskType.Equals("extended"))
                {
                    newSize += diskSpecificator.StructForDisk[i].NewSizeInByte;
                }

                if (diskSpecificator.StructForDisk[i].DiskType.Equals("primary"))
                {
                    newSize += (diskSpecificator.StructForDisk[i].NewSizeInByte);
                }
            }

            diskSpecificator.NewVirtualDriveSize = newSize + trailer;
        }

        /// <summary>
        /// Get size for VM drive by path.
        /// </summary>
        /// <param name="diskSpecificator">Information about drive which gets the size in bytes.</param>
        private void GetSizeForDrive(VirtualDiskSpecificator diskSpecificator)
        {
            string strAnswer = cLayer.RunShellGetFileSize(diskSpecificator.VirtualDrivePath);

            LogEvent("Size of file = " + strAnswer + " Bytes");
            // A non-numeric answer makes Convert.ToInt64 throw.
            diskSpecificator.VirtualDriveSize = Convert.ToInt64(strAnswer);
        }

        /// <summary>
        /// Get possible delta size by ntfsresize or offset of next partition and size.                    
        /// </summary>
        /// <param name="diskPath">Path to VM file.</param>       
        /// <param name="diskInfo">Information from parted.</param>
        /// <returns>Possible size.</returns>
        protected long GetPossibleDeltaSize(string diskPath, StructForVirtualDisk diskInfo)
        {
            // Extended partitions return 0. Non-NTFS partitions always get -1 from
            // GetPosibleOtherDelta.
            if (diskInfo.DiskType.ToLower().Equals("extended"))
            {
                return 0;
            }

            if (diskInfo.FileSystem.ToLower().Equals("ntfs"))
            {
                return GetPosibleNtfsDelta(diskPath, diskInfo);
            }
            else
            {
                return GetPosibleOtherDelta(diskPath, diskInfo.OfssetOfStart);
            }
        }

        /// <summary>
        /// Get New size for all logic disc.
        /// </summary>
        protected void GetNewSizeForAllLogicDisk(VirtualDiskSpecificator diskSpecificator)
        {
            // Primary and logical targets are computed first, because an extended target is the
            // sum of its logical targets.
            for (int i = 0; i < diskSpecificator.StructForDisk.Count; i++)
            {
                if (diskSpecificator.StructForDisk[i].DiskType.Equals("primary") || diskSpecificator.StructForDisk[i].DiskType.Equals("logical")) //If we have primary or lagical disk.
                {
                    GetNewSizeForPrimaryDisk(diskSpecificator, i);
                }
            }

            for (int i = 0; i < diskSpecificator.StructForDisk.Count; i++)
            {
                if (diskSpecificator.StructForDisk[i].DiskType.Equals("extended")) //If we have extended disk.
                {
                    GetNewSizeForExtendedDisk(diskSpecificator, i);
                }
            }
        }

        /// <summary>
        /// Get new point for primary disk.
        /// </summary>
        private void GetNewSizeForPrimaryDisk(VirtualDiskSpecificator diskSpecificator, int number)
        {
            if (!(diskSpecificator.StructForDisk[number].DiskType.Equals("primary") || diskSpecificator.StructForDisk[number].DiskType.Equals("logical")))
            {
                return;
            }

            StructForVirtualDisk local = diskSpecificator.StructForDisk[number];
            long newPosition;
            long deltaSize;

            if (diskSpecificator.StructForDisk[number].Optimization) //If user wants change New size
            {
                // The target is used space grown by Quote percent, raised to the tool's minimum if
                // that is larger. When shrinking, it is raised again to 110% of the minimum if
                // that is larger, then rounded up to a whole sector. Example: used 8,000,000 with
                // Quote 25 gives 10,000,000; minimum 9,500,000 times 1.1 is 10,450,000; with
                // 512-byte sectors that becomes 10,450,432.
                newPosition = diskSpecificator.StructForDisk[number].SizeUsedSpace * ((diskSpecificator.StructForDisk[number].Quote) + 100) / 100;//Size used + quote.
                deltaSize = GetPossibleDeltaSize(diskSpecificator.VirtualDrivePath, diskSpecificator.StructForDisk[number]);//Ireal delta size.      
                if (deltaSize < newPosition)
                {
                    local.NewSizeInByte = newPosition;
                }
                else
                {
                    local.NewSizeInByte = deltaSize;
                }

                if (local.NewSizeInByte < local.Size)//If Ireal less than that we can reduce it.
                {
                    // With a minimum of -1 (probe failed), 1.1 times it rounds to -1, so the
                    // quota-based target stands.
                    if (Convert.ToInt64(Convert.ToDouble(deltaSize) * 1.1) > local.NewSizeInByte)
                    {
                        local.NewSizeInByte = Convert.ToInt64(Convert.ToDouble(deltaSize) * 1.1);
                    }
                }

                local.NewSizeInByte = JustifyOnSector(local.NewSizeInByte, diskSpecificator.SizeOfSector);
                diskSpecificator.StructForDisk[number] = local;
            }
            else //If user doesn't want change New size.
            {
                local.NewSizeInByte = local.Size;
                diskSpecificator.StructForDisk[number] = local;
            }
        }

        /// <summary>
        /// Get start point and new size for extended disks.
        /// </summary>
        private void GetNewSizeForExtendedDisk(VirtualDiskSpecificator diskSpecificator, int number)
        {
            StructForVirtualDisk local = diskSpecificator.StructForDisk[number];
            if (!diskSpecificator.StructForDisk[number].DiskType.Equals("extended"))
            {
                return;
            }
            // The target starts at 32256 and adds each logical partition's target size plus its
            // gap.
            local.NewSizeInByte = 32256;// Start size for extended disks.
            if (diskSpecificator.StructForDisk.Count <= (number + 1)) // No logical disks.
            {
                diskSpecificator.StructForDisk[number] = local;//Change the size of disks.
                return;
            }
            for (int i = number + 1; i < diskSpecificator.StructForDisk.Count; i++)//If it has logical disks.
            {
                if (!diskSpecificator.StructForDisk[i].DiskType.Equals("logical"))
                {
                    break;
                }
                local.NewSizeInByte += diskSpecificator.StructForDisk[i].NewSizeInByte + diskSpecificator.StructForDisk[i].OfssetForPreviousDisk;
            }
            diskSpecificator.StructForDisk[number] = local;//Change the size of disks.
        }

        /// <summary>
        /// Get possible size for other files system.
        /// </summary>
        /// <param name="diskPath">Path to VM file.</param>
        /// <param name="offset">Offset for start checking.</param>
        /// <returns>Possible size on bytes.</returns>
        protected long GetPosibleOtherDelta(string diskPath, long offset)
        {
            return -1;
        }

        /// <summary>
        /// Set new point for start for all disks 
        /// </summary>
        protected void GetNewOfssetsForAllDisk(VirtualDiskSpecificator diskSpecificator)
        {
            // The first partition keeps its start. Primary and extended partitions are packed
            // after the previous non-logical partition's new end. Logical partitions follow the
            // extended start or the previous logical partition, plus their gap. An empty list
            // throws at index 0, so callers pass only drives that have partitions.
            StructForVirtualDisk local = diskSpecificator.StructForDisk[0];
            local.NewOfssetOfStart = diskSpecificator.StructForDisk[0].OfssetOfStart;
            diskSpecificator.StructForDisk[0] = local;

            for (int i = 1; i < diskSpecificator.StructForDisk.Count; i++)
            {
                if (diskSpecificator.StructForDisk[i].DiskType.Equals("primary") || diskSpecificator.StructForDisk[i].DiskType.Equals("extended"))
                {
                    local = diskSpecificator.StructForDisk[i];
                    for (int j = i - 1; j >= 0; j--)
                    {
                        if (diskSpecificator.StructForDisk[j].DiskType.Equals("primary") || diskSpecificator.StructForDisk[j].DiskType.Equals("extended"))
                        {
                            local.NewOfssetOfStart = diskSpecificator.StructForDisk[j].NewOfssetOfStart + diskSpecificator.StructForDisk[j].NewSizeInByte;
                            diskSpecificator.StructForDisk[i] = local;
                            break;
                        }
                    }
                }
                if (diskSpecificator.StructForDisk[i].DiskType.Equals("logical"))
                {
                    local = diskSpecificator.StructForDisk[i];
                    if (diskSpecificator.StructForDisk[i - 1].DiskType.Equals("extended"))
                    {
                        local.NewOfssetOfStart = diskSpecificator.StructForDisk[i - 1].NewOfssetOfStart + diskSpecificator.StructForDisk[i].OfssetForPreviousDisk;
                    }
                    else
                    {
                        local.NewOfssetOfStart = diskSpecificator.StructForDisk[i - 1].NewOfssetOfStart + diskSpecificator.StructForDisk[i - 1].NewSizeInByte + diskSpecificator.StructForDisk[i].OfssetForPreviousDisk;
                    }
                    diskSpecificator.StructForDisk[i] = local;
                }
            }
        }

        /// <summary>
        /// Get information for all drive.
        /// </summary>
        private void GetAllInfoForAllDrive()
        {
            // A drive is dropped if its file size is not positive, if it has no partitions, or if
            // its computed new size is not positive.
            List<VirtualDiskSpecificator> tmpDiskSpec = new List<VirtualDiskSpecificator>();
            for (int i = 0; i < diskSpecificator.Count; i++)
            {
                GetSizeForDrive(diskSpecificator[i]);

                if (diskSpecificator[i].VirtualDriveSize <= 0)
                {
                    LogEvent("Error:");
                    LogEvent(diskSpecificator[i].VirtualDrivePath);
                    LogEvent("Size of drive = " + diskSpecificator[i].VirtualDriveSize.ToString());                    
                    continue;
                }

                GetInfoForDrive(diskSpecificator[i]);
                if (diskSpecificator[i].StructForDisk.Count == 0)
                {
                    LogEvent("Error:");
                    LogEvent(diskSpecificator[i].VirtualDrivePath);
                    LogEvent("Logic disks don't found");
                    continue;
                }

                GetNewSizeForAllLogicDisk(diskSpecificator[i]);
                GetNewSizeForDrive(diskSpecificator[i]);// Getting new size for drive.
                
                if (diskSpecificator[i].NewVirtualDriveSize <= 0)
                {
                    LogEvent("Error:");
                    LogEvent(diskSpecificator[i].VirtualDrivePath);
                    LogEvent("New size of drive = " + diskSpecificator[i].VirtualDriveSize.ToString());
                    continue;
                }
                tmpDiskSpec.Add(diskSpecificator[i]);
            }
            diskSpecificator = tmpDiskSpec;
            LogEvent("====================================================================");
        }

        /// <summary>
        /// Get size of all disk for MOVE!!!
        /// </summary>
        /// <returns>All size disk which need move.</returns>
        private long GetMoveSizeOfAllDisc()
        {
            // For each partition that changes start, adds the smaller of its old and new sizes.
            // Extended entries are skipped because their logical partitions are counted
            // themselves.
            long allSize = 0;
            for (int i = 0; i < diskSpecificator.Count; i++)
            {
                GetNewOfssetsForAllDisk(diskSpecificator[i]);
                for (int j = 0; j < diskSpecificator[i].StructForDisk.Count; j++)
                {
                    if (diskSpecificator[i].StructForDisk[j].DiskType.Equals("extended"))
                    {
                        continue;
                    }
                    if (diskSpecificator[i].StructForDisk[j].OfssetOfStart == diskSpecificator[i].StructForDisk[j].NewOfssetOfStart)
                    {
                        continue;
                    }
                    if (diskSpecificator[i].StructForDisk[j].Size > diskSpecificator[i].StructForDisk[j].NewSizeInByte)
                    {
                        diskSpecificator[i].SizeForMove += diskSpecificator[i].StructForDisk[j].NewSizeInByte;
                    }
                    else
                    {
                        diskSpecificator[i].SizeForMove += diskSpecificator[i].StructForDisk[j].Size;
                    }
                }
                allSize += diskSpecificator[i].SizeForMove;
            }
            sizeForMoveOfAllDisk = allSize;
            return allSize;
        }

        /// <summary>
        /// Set path for all drive.
        /// </summary>
        private void GetPathForAllDrive()
        {
            foreach (VirtualDiskSpecificator diskSpec in diskSpecificator)
            {
                diskSpec.SetPathToVmdkFiles();
            }
        }

        /// <summary>
        /// Sorting list with the disk and drive.
        /// </summary>
        protected void SortAllDriveAndDisc()
        {
            // Drives that are Equal are merged, gaining any partitions they do not already
            // contain. Null or empty drives are dropped, then both levels are sorted by the types'
            // own comparison.
            List<VirtualDiskSpecificator> tmpDiskSpec = new List<VirtualDiskSpecificator>();
            foreach (VirtualDiskSpecificator diskSpec in diskSpecificator)
            {
                if (tmpDiskSpec.Contains(diskSpec))
                {
                    for (int i = 0; i < tmpDiskSpec.Count; i++)
                    {
                        if (tmpDiskSpec[i].Equals(diskSpec))
                        {
                            foreach (StructForVirtualDisk disk in diskSpec.StructForDisk)
                            {
                                if (!tmpDiskSpec[i].StructForDisk.Contains(disk))
                                {
                                    tmpDiskSpec[i].StructForDisk.Add(disk);
                                }
                            }
                            break;
                        }
                    }
                }
                else
                {
                    if (diskSpec != null && diskSpec.StructForDisk.Count != 0)
                    {
                        tmpDiskSpec.Add(diskSpec);
                    }
                }
            }
            for (int i = 0; i < tmpDiskSpec.Count; i++)
            {
                if (tmpDiskSpec[i] != null)
                {
                    tmpDiskSpec[i].StructForDisk.Sort();
                }
            }
            tmpDiskSpec.Sort();
            diskSpecificator = tmpDiskSpec;
        }

        /// <summary>
        /// Justify a point on sector.
        /// </summary>
        /// <param name="justify">Justiied size without justifying.</param>
        /// <param name="sizeSector">Size sector.</param>
        /// <returns>Justiied on sector size.</returns>
        protected long JustifyOnSector(long justify, int sizeSector)
        {
            // Rounds up to a whole multiple of the sector size. Example: 1000 with 512-byte
            // sectors gives 1024. A sector size of 0 throws DivideByZeroException.
            long sizeSectorLong = Convert.ToInt64(sizeSector);
            long rez = justify / sizeSectorLong;
            if (justify % sizeSectorLong != 0)
            {
                rez++;
            }
            rez = rez * sizeSectorLong;
            return rez;
        }

        /// <summary>
        /// Get current data.
        /// </summary>
        /// <returns>Current data in string format.</returns>
        protected string GetCurrentDateString()
        {
            // A new DateTimeFormatInfo is culture-independent. Blanking the separators keeps the
            // pattern at index 11 usable in a file name, and three-digit milliseconds are
            // appended.
            DateTimeFormatInfo dtfi = new DateTimeFormatInfo();
            dtfi.DateSeparator = "";
            dtfi.TimeSeparator = "";
            DateTime dateTime = DateTime.Now;
            string[] str = dateTime.GetDateTimeFormats(dtfi);
            return string.Format("{0}-{1:D3}", str[11], dateTime.Millisecond);
        }

        /// <summary>
        /// Start thread for geting the percent of prived working.
        /// </summary>
        /// <param name="value">Function for run.</param>
        /// <returns>Pointer on thread.</returns>
        protected Thread StartThreadForGeterPercent(ParameterizedThreadStart value)
        {
            // Clears the output left by the previous command so the new progress thread does not
            // report an old percentage. The thread waits while the output is null.
            if (output != null)
            {
                if (output.Length != 0)
                {
                    output = null;
                }
            }
            Thread th = new Thread(value);// Thread for Get Percent NtfsCompacted.
            th.Start(this);
            return th;
        }

        /// <summary>
        /// Log stream with ntfscompacted log.
        /// </summary>
        /// <param name="path">Disk file.</param>
        public void LogEventNtfsCompacted(string path)
        {
            // Runs only when both compaction and its log are on. The remote log is downloaded into
            // memory, deleted on the host, and the stream is passed to the listener.
            lock (this)
            {
                if (logForCompacted && compacted)
                {
                    Stream stream = new MemoryStream();
                    cLayer.DownloadFileOfESX(path, stream);
                    cLayer.RunShellCode(string.Format("rm -f '{0}'", EscapeShellArgument(path)));
                    if (eLogForNtfscompact != null)
                    {
                        eLogForNtfscompact(stream);
                    }
                }
            }
        }

        /// <summary>
        /// Send percent for startVM.
        /// </summary>
        /// <param name="obj">Link on classs.</param>
        protected static void SendPercentForStartVM(Object obj)
        {
            ResizerForVirtualDrive localResizerForVirtualDrive = obj as ResizerForVirtualDrive;
            // 101 steps at 600 ms each take about 60.6 s, close to the 60 s wait in
            // RunVirtualMachine.
            for (int i = 0; i <= 100; i++)
            {
                localResizerForVirtualDrive.SendInfoPercentWork(i);
                Thread.Sleep(600);
            }
        }

        /// <summary>
        /// Get percent for ntfscompact.
        /// </summary>
        /// <param name="obj">Link on classs.</param>
        protected static void GetPercentForNtfscompact(Object obj)
        {
            ResizerForVirtualDrive localResizerForVirtualDrive = (ResizerForVirtualDrive)obj;
            string localoutput = string.Empty;
            while (true)
            {
                if (localResizerForVirtualDrive.output == null)
                {
                    continue;
                }

                // Uses the last percentage found in the output, since it is the most recent.
                Regex reg = new Regex("[0-9]{1,3}%");
                MatchCollection matches = reg.Matches(localResizerForVirtualDrive.output);

                if (matches.Count == 0)
                {
                    continue;
                }
                reg = new Regex("[0-9]{1,3}");

                matches = reg.Matches(matches[matches.Count - 1].Value);

                int percentNtfsCompacted = Convert.ToInt32(matches[0].Value);
                if (localResizerForVirtualDrive.numberDiskForNtfsCompakt == 0)
                {
                    return;
                }
                // Overall progress is the finished partitions plus the current partition's
                // fraction. Example: 3 partitions, the 2nd at 50%, gives (100 + 50) / 3 = 50.
                int localPercent = ((100 * (localResizerForVirtualDrive.checkDiskForNtfsCompakt - 1)) + percentNtfsCompacted) / localResizerForVirtualDrive.numberDiskForNtfsCompakt;

                if (localPercent <= 100)
                {
                    localResizerForVirtualDrive.SendInfoPercentWork(localPercent);
                }
                if (localPercent > 100)
                {
                    return;
                }
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Get percent for move disk.
        /// </summary>
        /// <param name="obj">Link on classs.</param>
        private static void GetPercentForMoveDisk(Object obj)
        {
            ResizerForVirtualDrive localResizerForVirtualDrive = (ResizerForVirtualDrive)obj;
            int prePercent = 0;
            while (true)
            {
                if (localResizerForVirtualDrive.output == null)
                {
                    continue;
                }                

                Regex reg = new Regex("[0-9]{1,3}%");
                MatchCollection matches = reg.Matches(localResizerForVirtualDrive.output);

                if (matches.Count == 0)
                {
                    continue;
                }
                reg = new Regex("[0-9]{1,3}");

                matches = reg.Matches(matches[matches.Count - 1].Value);
                 
                int percentResizeAndMove = Convert.ToInt32(matches[0].Value);

                // At 100% the move is done and the caller sets the final values.
                if (percentResizeAndMove >= 100)//Chicking. Drive will move ofssets in 100%.
                {
                    return;
                }

                int delta = localResizerForVirtualDrive.percentDrive - localResizerForVirtualDrive.percentDriveEnd;// Percents of work with all Drive. 
                int rel = localResizerForVirtualDrive.percentDisk - localResizerForVirtualDrive.percentDiskEnd; // relative percent for move and resize.
                if (100 + localResizerForVirtualDrive.percentDiskEnd == 0)
                {
                    continue;
                }

                // Maps the tool's percent into this drive's band. Example: driveEnd 30 and drive
                // 80 give delta 50; disk 60 and diskEnd 0 give rel 60; at 50% that is 30 + 50 × 30
                // / 100 = 45.
                int percentForDrive = localResizerForVirtualDrive.percentDriveEnd + (delta * ((rel * percentResizeAndMove / 100) + localResizerForVirtualDrive.percentDiskEnd) / 100);// Full percent.

                // Only changes are sent, and values above 100 are never sent.
                if ((percentForDrive != prePercent) && percentForDrive <= 100)
                {
                    localResizerForVirtualDrive.SendInfoPercentWork(percentForDrive);
                    prePercent = percentForDrive;
                }
                if (percentForDrive > 100)
                {
                    return;
                }
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Function for send information about number  work.
        /// </summary>
        /// <param name="number">Number for work.</param>
        private void SendInfoNumberWork(int number)
        {
            // The drive name and percent are reset only when a stage listener is attached.
            if (eCurrentWork != null)
            {
                eCurrentWork(number);
                SetCurentInfoView(null);
                SendInfoPercentWork(0);
            }
        }

        /// <summary>
        /// Send percent progress work.
        /// </summary>
        /// <param name="percent">Percent for work.</param>
        private void SendInfoPercentWork(int percent)
        {
            if (eCurentPercent != null)
            {
                eCurentPercent(percent);
            }
        }

        /// <summary>
        /// Send information about current work disk.
        /// </summary>
        /// <param name="disk">Name of current disk.</param>
        protected void SetCurentInfoView(string disk)
        {
            if (eCurentDrive != null)
            {
                eCurentDrive(disk);
            }
        }

        /// <summary>
        /// Send event for log.
        /// </summary>
        /// <param name="log">Debug</param>
        protected void LogEvent(string log)
        {
            if (eLogForAllDrive != null)
            {
                eLogForAllDrive(log);
            }
        }

        /// <summary>
        /// Send event for XML.
        /// </summary>
        /// <param name="msg">Enum for messege.</param>
        protected void XMLStatisticEvent(EnumForWarningAndError msg)
        {
            if (eXMLErrorsAndWarnings != null)
            {
                eXMLErrorsAndWarnings(msg);
            }
        }

        /// <summary>
        /// Deligate for any event throw the background
        /// </summary>
        public event DelegateForResizer LogForAllDrive
        {
            add
            {
                eLogForAllDrive += value;
            }
            remove
            {
                eLogForAllDrive -= value;
            }
        }

        /// <summary>
        /// Deligate for event which returns log from ntfscompact..
        /// </summary>
        public event DelegateForCompactedLog LogForNtfscompact
        {
            add
            {
                eLogForNtfscompact += value;
            }
            remove
            {
                eLogForNtfscompact -= value;
            }
        }

        /// <summary>
        /// Deligate for event which will call it if will start handler for drive.
        /// </summary>
        public event DelegateForResizer EventGetCurrentDiskWorked
        {
            add
            {
                eCurentDrive += value;
            }
            remove
            {
                eCurentDrive -= value;
            }
        }

        /// <summary>
        /// Deligate for event which will call it if will work progress work.
        /// </summary>
        public event DelegateForDigital PercentForWork
        {
            add
            {
                eCurentPercent += value;
            }
            remove
            {
                eCurentPercent -= value;
            }
        }

        /// <summary>
        /// Deligate for event which will call it if will progress work.
        /// </summary>
        public event DelegateForDigital NumberWork
        {
            add
            {
                eCurrentWork += value;
            }
            remove
            {
                eCurrentWork -= value;
            }
        }

        /// <summary>
        /// Deligate for event which will call it if was any errors and warnings.
        /// </summary>
        public event DelegeteForXMLWarningOrError EventXMLErrorsAndWarnings
        {
            add
            {
                eXMLErrorsAndWarnings += value;
            }
            remove
            {
                eXMLErrorsAndWarnings -= value;
            }
        }

        /// <summary>
        /// Run Virtual Machine.
        /// </summary>
        private void RunVirtualMachine()
        {
            SetCurentInfoView(IpHost);
            SendInfoNumberWork(10);
            Thread th = new Thread(new ParameterizedThreadStart(SendPercentForStartVM));
            th.Start(this);
            
            // Power-on is attempted only if the connection succeeds. The 60 s wait and the final
            // 100% happen either way.
            ESXRemoteController remote = ConnectToEsx();

            if (remote != null)
            {
                PowerOn(remote, VmName);
            }
            Thread.Sleep(60000);
            th.Abort();
            SendInfoPercentWork(100);
        }

        /// <summary>
        /// Connect to ESX.
        /// </summary>
        /// <returns>Connected controller or null.</returns>
        private ESXRemoteController ConnectToEsx()
        {
            string answer = null;
            try
            {
                ESXRemoteController remote = new ESXRemoteController();
                // Connects as root with RootPassword to the host's /sdk endpoint over https. A
                // false result returns null.
                if (!remote.connect("durian", "https://" + IpHost + "/sdk", "root", RootPassword))
                {
                    answer = remote.GetLastError();
                    return null;
                }
  
                return remote;
            }
            catch (Exception ex)
            {
                LogEvent(answer);
                LogEvent(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Disconnect from ESX.
        /// </summary>
        /// <param name="remote">ESXRemoteController.</param>
        private void DisconnectFromEsx(ESXRemoteController remote)
        {

            remote.disconect();
        }

        /// <summary>
        /// Power on VM.
        /// </summary>
        /// <param name="remote">ESXRemoteController.</param>
        /// <param name="vmName">Name of VM.</param>
        private void PowerOn(ESXRemoteController remote, string vmName)
        {

            remote.PowerOnVM(vmName);
        }
    }
}
