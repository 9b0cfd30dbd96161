/*
 * Turns the text printed by the ARC info tool into inventory on an InvComputer and, for RAM and
 * CPU, into the VM options of a MigrationTask. ParseArcInfo first calls GetArcPaths, which
 * normalizes line endings, matches each partition line into an object array keyed by drive letter,
 * rebuilds SystemDisks and sets UniqueId, throwing if no MachineID line exists. FilterDisks then
 * reads those arrays back by position into LogicalDisk objects grouped into PhysicalDisks, so the
 * array layout written in one method and read in the other must stay in step. The RAM, CPU and
 * software parsers each read their own lines independently.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;

using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;

namespace Dravelin.SharedCore.Computer.Utils
{
    /// <summary>
    /// Parses the output of the ARC info tool (partitions, IP, RAM, CPU, installed software) into the computer and the task.
    /// </summary>
    public static partial class ArcInfoParser
    {
        #region Static Methods (8)

        // Private Methods (4) 

        /// <summary>
        /// Convert hexadecimal value to decimal (string repesentation)
        /// </summary>
        /// <param name="match">Regex match</param>
        /// <returns>Decimal string</returns>
        private static string ConvertHexNumberToDecimal(Match match)
        {
            // Parses the "hex" group as one byte and returns its decimal text, e.g. "1F" gives
            // "31"; more than two significant hex digits throw OverflowException.
            return byte.Parse(match.Groups["hex"].Value, NumberStyles.HexNumber).ToString();
        }

        /// <summary>
        /// Create resulting data
        /// </summary>
        /// <param name="computer"></param>
        /// <param name="arcInfo"></param>
        /// <returns>Arc path hashtable</returns>
        private static Hashtable GetArcPaths(InvComputer computer, string arcInfo)
        {
            Match match;
            // Keyed by drive letter, so a later line with the same letter replaces an earlier one.
            Hashtable disks = new Hashtable();
            // Cleared first so the list reflects only this parse, not earlier calls.
            computer.SystemDisks.Clear();

            // Collapses CRLF (and any run of CRs before LF) to LF so the Multiline anchors line up
            // and no CR ends up inside a line's last captured group.
            arcInfo = Regex.Replace(arcInfo, "\r*\n", "\n");

            for (int i = 0; i < PartitionRegex.Matches(arcInfo).Count; i++)
            {
                match = PartitionRegex.Matches(arcInfo)[i];

                string matchValue = match.ToString();
                int bracketIndex = matchValue.IndexOf('[');
                // Takes exactly the 60 characters after the first '[' when at least 60 follow it,
                // otherwise an empty string; a bracket with only 40 characters after it yields
                // empty.
                string clearedOsFolder = bracketIndex < 0 || matchValue.Length - bracketIndex - 1 < 60 ? string.Empty : matchValue.Substring(bracketIndex + 1, 60);
                    
                // At the moment normal regex choose text from '[' bracket and parse it weird way. So that fix was added
                match = clearedOsFolder.Length == 0 ? match : PartitionRegex.Match(matchValue.Replace(clearedOsFolder, " "));

                // Obtain arc path
                string arcPath = match.Groups["arcpath"].Value;
                // An empty disk or partition group, for example when the second match fails, makes
                // int.Parse throw FormatException, which ParseArcInfo does not catch.
                int disk = int.Parse(match.Groups["disk"].Value);
                int partition = int.Parse(match.Groups["partition"].Value);
                string name = match.Groups["name"].Value; // local device letter like 'C:'

                // Position is the contract with FilterDisks: 0 ARC path, 1 disk, 2 partition, 3
                // system folder, 4 trimmed 60-character slice, 5 file system, 6 total size, 7 free
                // size (both hex text), 8 boot parameters, 9 active-OS flag text.
                disks[name] = new object[]
                {
                    arcPath,
                    disk,
                    partition,
                    match.Groups["sysfolder"].Value,
                    clearedOsFolder.Trim(),
                    match.Groups["filesystem"].Value,
                    match.Groups["totalsize"].Value,
                    match.Groups["freesize"].Value,
                    match.Groups["bootparams"].Value,
                    match.Groups["activeos"].Value,
                };

                // A "/s" right after the drive letter marks the drive as a system disk.
                if (!match.Groups["system"].Value.Equals(string.Empty))
                {
                    Log.InfoFormat("Adding System disk: {0}", name);
                    computer.SystemDisks.Add(name);
                }
            }

            // Without any "/s" line, C: is taken as the system disk.
            if (computer.SystemDisks.Count == 0)
            {
                Log.Info("Adding System disk: _C:");
                computer.SystemDisks.Add("C:");
            }

            // Remove duplicated entries:
            for (int i = 0; i < computer.SystemDisks.Count - 1; i++)
            {
                // j advances only when nothing was removed, because RemoveAt shifts the next entry
                // into slot j; e.g. [C:, D:, C:] becomes [C:, D:], keeping the first occurrence.
                for (int j = i + 1; j < computer.SystemDisks.Count; )
                {
                    if (computer.SystemDisks[i].CompareTo(computer.SystemDisks[j]) == 0)
                    {
                        computer.SystemDisks.RemoveAt(j);
                    }
                    else j++;
                } // for j
            } // for i
            // Sort
            computer.SystemDisks.Sort();

            // Obtain unique id.
            Match idInfo = UniqueIdRegex.Match(arcInfo);

            // Only the first MachineID line is used. When none exists the exception aborts
            // ParseArcInfo before FilterDisks runs, but SystemDisks has already been rebuilt.
            if (idInfo.Success)
            {
                computer.UniqueId = idInfo.Groups["id"].Value;
            }
            else
            {
                throw new InvException("Failed to determine server id.");
            }

            return disks;
        }

        /// <summary>
        /// Filters disks hashtable which contains arc strings
        /// </summary>
        /// <param name="computer"></param>
        /// <param name="arcPaths"></param>
        private static void FilterDisks(InvComputer computer, Hashtable arcPaths)
        {
            IDictionaryEnumerator enumerator = arcPaths.GetEnumerator();
            Hashtable logicalDisksByDisk = new Hashtable();

            while (enumerator.MoveNext())
            {
                try
                {
                    // Each entry is converted inside its own try, so one bad entry (for instance
                    // size text that is not hex) is logged and skipped while the rest still become
                    // disks.
                    object[] values = (object[])enumerator.Value;

                    string arcPath = (string)values[0];
                    int diskIndex = (int)values[1];
                    int partitionIndex = (int)values[2];
                    string sysFolder = (string)values[3];
                    string winFolder = (string)values[4];
                    string fileSystem = (string)values[5];
                    // Index 9 holds "/a" when this partition carries the active OS.
                    bool active = !string.IsNullOrEmpty((string)values[9]);

                    long size = 0;
                    if (!string.IsNullOrEmpty((string)values[6]))
                    {
                        // Sizes arrive as hex text, e.g. "1F400" parses to 128000; empty text
                        // stays 0.
                        size = Convert.ToInt64((string)values[6], 16);
                    }

                    long freeSize = 0;
                    if (!string.IsNullOrEmpty((string)values[7]))
                    {
                        freeSize = Convert.ToInt64((string)values[7], 16);
                    }

                    string bootParams = (string)values[8];

                    LogicalDisk ld = new LogicalDisk((string)enumerator.Key); // dev_letter
                    ld.VolumeName = winFolder;
                    ld.ArcPath = arcPath;
                    ld.Index = partitionIndex;
                    ld.PhysicalDriveIndex = diskIndex;
                    ld.FileSystem = fileSystem;
                    // A partition with no file system counts as unformatted and keeps the
                    // LogicalDisk default sizes, because sizes are copied only when Formatted is
                    // true.
                    ld.Formatted = !String.IsNullOrEmpty(fileSystem);

                    if (ld.Formatted)
                    {
                        ld.FreeSpace = freeSize;
                        ld.Size = size;
                    }

                    // A system folder marks the partition as holding an OS; CurrentOs is set only
                    // for the active one, and if several are active the last one enumerated, in
                    // Hashtable order, wins.
                    if (!string.IsNullOrEmpty(sysFolder))
                    {
                        ld.ContainsOs = true;
                        ld.OsInfo.WindowsFolder = sysFolder;
                        ld.OsInfo.BootParams = bootParams;
                        if (active)
                        {
                            computer.CurrentOs = ld.OsInfo;
                        }
                    }

                    // Groups logical disks by physical disk index, creating the list on the first
                    // partition seen for that index.
                    if (!logicalDisksByDisk.Contains(diskIndex))
                    {
                        LogicalDisksList ldisks = new LogicalDisksList();
                        ldisks.Add(ld);
                        logicalDisksByDisk.Add(diskIndex, ldisks);
                    }
                    else
                    {
                        (logicalDisksByDisk[diskIndex] as LogicalDisksList).Add(ld);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }

            // Each physical disk is named by its index text; Hashtable order is unspecified, so
            // the list is not sorted by index. The computer's previous PhysicalDisks list is
            // replaced, not merged.
            PhysicalDisksList pDisks = new PhysicalDisksList();
            IDictionaryEnumerator disksEnum = logicalDisksByDisk.GetEnumerator();
            while (disksEnum.MoveNext())
            {
                PhysicalDisk pDisk = new PhysicalDisk(Convert.ToString((int)disksEnum.Key));
                pDisk.Index = (int)disksEnum.Key;
                pDisk.LogicalDisks = (LogicalDisksList)disksEnum.Value;
                pDisks.Add(pDisk);
            }

            computer.PhysicalDisks = pDisks;
        }

        /// <summary>
        /// Parse arc info and store results in computer object
        /// </summary>
        /// <param name="arcInfo"></param>
        /// <param name="computer"></param>
        public static void ParseArcInfo(InvComputer computer, string arcInfo)
        {
            Log.InfoFormat("ARC info on {0}:{1}{2}", computer.Name, Environment.NewLine,
                Regex.Replace(arcInfo, "\r*\n", Environment.NewLine).Trim());

            // GetArcPaths must run first: it builds the table FilterDisks consumes, and its
            // missing-id exception keeps FilterDisks from running.
            Hashtable arcPaths = GetArcPaths(computer, arcInfo);
            
            FilterDisks(computer, arcPaths);
        }

        /// <summary>
        /// Parse the memory size (RAM=hex megabytes) into the computer and the virtual machine of the task
        /// </summary>
        public static void ParseRamInfo(MigrationTask task, InvComputer computer, string arcInfo)
        {
            // Only the first RAM line counts; its value is hex, e.g. "RAM=800" gives 2048, and the
            // same number is copied to the task's VM options. With no RAM line both stay
            // unchanged.
            Match match = RamRegex.Match(Regex.Replace(arcInfo, "\r*\n", "\n"));
            if (match.Success)
            {
                computer.RamCount = Convert.ToInt32(match.Groups["size"].Value, 16);
                task.VmOptions.RamCount = computer.RamCount;
            }
        }

        /// <summary>
        /// Parse the processors count (CPU=count) into the computer and the virtual machine of the task
        /// </summary>
        public static void ParseCpuInfo(MigrationTask task, InvComputer computer, string arcInfo)
        {
            Match match = CpuRegex.Match(Regex.Replace(arcInfo, "\r*\n", "\n"));
            if (match.Success)
            {
                // The CPU count is decimal, unlike RAM, e.g. "CPU=4" gives 4; with no match both
                // values stay as they were.
                computer.CpuCount = int.Parse(match.Groups["count"].Value);
                task.VmOptions.CpuCount = computer.CpuCount;
            }
        }

        /// <summary>
        /// Parse the installed software list (name, uninstall string, hex size in kilobytes; tab separated) into the computer
        /// </summary>
        public static void ParseInstalledSoftware(InvComputer computer, string softwareInfo)
        {
            // The product list is cleared first, so non-matching lines are simply left out; a
            // matching line needs two tabs, name then uninstall string, with an optional hex size
            // after the second.
            computer.InstalledProducts.Clear();
            foreach (Match match in InstalledSotware.Matches(Regex.Replace(softwareInfo, "\r*\n", "\n")))
            {
                InstalledProduct product = new InstalledProduct(match.Groups["productName"].Value);
                if (match.Groups["productSize"].Success)
                {
                    // Size is hex after trimming, e.g. " A0" gives 160; a non-hex size throws and
                    // ends the parse with only the earlier products added.
                    product.EstimatedSize = Convert.ToInt64(match.Groups["productSize"].Value.Trim(), 16);
                }
                computer.InstalledProducts.Add(product);
            }
            // Sorted with InstalledProduct's own comparison.
            computer.InstalledProducts.Sort();
        }

        #endregion Static Methods 

        #region Static Fields (12)

        // Private Fields (4) 

        internal static Regex ArcPathRegex = new Regex(@"(multi|scsi|signature)\(.+\)disk\(\d+\)rdisk\(\d+\)partition\(\d+\)",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
        /// <summary>
        /// The disk and partition groups of this pattern become groups of PartitionRegex, which
        /// embeds its text.
        /// </summary>
        internal static Regex NtPathRegex = new Regex(@"\\Device\\Harddisk(?<disk>\d+)\\Partition(?<partition>\d+)",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
        /// <summary>
        /// Built from the pattern text of ArcPathRegex and NtPathRegex, which must stay declared
        /// above it because static fields initialize in textual order. A line reads: optional ARC
        /// path, '=', NT path, '=', drive letter with optional /s, optional [label:fs:total:free],
        /// '=', system folder with optional /a, '=', boot parameters.
        /// </summary>
        private static Regex PartitionRegex = new Regex(string.Format(@"^(?<arcpath>{0})?=(?<ntpath>{1})=(?<name>[A-Z]:)(?<system>/s)?\[?(?<volumelabel>[^:]*)?:?(?<filesystem>[^:]*)?:?(?<totalsize>[^:]*)?:?(?<freesize>[^\]]*)?\]?=?(?<sysfolder>[^=\n/]*)(?<activeos>/a)?=?(?<bootparams>.+)?$",
            ArcPathRegex, NtPathRegex), RegexOptions.Multiline | RegexOptions.Compiled| RegexOptions.IgnorePatternWhitespace);
        private static Regex UniqueIdRegex = new Regex(@"^MachineID=(?<id>.+)$", RegexOptions.Multiline | RegexOptions.Compiled);
        /// <summary>
        /// An IP line is MAC=address=mask=gateway, with /d after the gateway flagging DHCP.
        /// </summary>
        private static Regex IpRegex = new Regex(@"^IP=(?<mac>[^=]*)=(?<address>[^=]*)=(?<mask>[^=]*)=(?<gateway>[^=/\n]*)(?<dhcp>/d)?$", RegexOptions.Multiline | RegexOptions.Compiled);
        /// <summary>
        /// Case-insensitive, so the hex digits may be upper or lower case.
        /// </summary>
        private static Regex RamRegex = new Regex(@"^RAM=(?<size>[\da-f]+)$", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static Regex CpuRegex = new Regex(@"^CPU=(?<count>\d+)$", RegexOptions.Multiline | RegexOptions.Compiled);

        /// <summary>
        /// Matches two hex digits at a time into the "hex" group that ConvertHexNumberToDecimal
        /// reads.
        /// </summary>
        private static readonly Regex HexNumberRegex = new Regex(@"(?<hex>[\da-f]{2})", RegexOptions.IgnoreCase);
        /// <summary>
        /// productSize is optional, so a line ending right after the second tab still yields a
        /// product without a size.
        /// </summary>
        private static Regex InstalledSotware = new Regex(@"^(?<productName>[^\t]*)\t(?<uninstallString>[^\t]*)\t(?<productSize>.+)?$", RegexOptions.Multiline | RegexOptions.Compiled);
        #endregion Static Fields 
    }
}
