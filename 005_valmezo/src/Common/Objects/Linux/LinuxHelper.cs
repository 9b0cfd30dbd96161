/*
 * Turns an XML system-information report from a Linux machine into inventory and migration
 * settings. ParseMtpXML folds the pv disk entries into logical disks under one physical disk and
 * uses the default GRUB boot entry to set kernel and root device and to flag the OS disk. It also
 * copies CIDR-style IP entries into the task's NIC options. ConvertLinuxSize and GetIpMaskFromBits
 * turn size strings and prefix lengths into bytes and dotted masks.
 */
using System;
using System.Globalization;

using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Linux;
using System.Xml;
using Dravelin.SharedCore.Computer;
using System.Text.RegularExpressions;

namespace Dravelin.Valmezo.Client.Common.Objects.Linux
{
    public static class LinuxHelper
    {
        private static string GetIpMaskFromBits(int bits)
        {
            string mask = "";
            byte oct = 0;
            for (int i = 0; i < 4; i++)
            {
                // Shifting 0x1ff00 right by n and keeping the low byte leaves n leading one-bits:
                // n = 8 gives 255, n = 4 gives 240, n = 0 gives 0.
                oct = (byte)(0x1ff00 >> ((bits > 8) ? 8 : bits));
                mask += oct.ToString() + ((i < 3) ? "." : "");
                bits -= (bits > 8) ? 8 : bits;
                oct = 0;
            }
            return mask;
        }
        internal static Regex exDigits = new Regex(@"\d*\.?\d+", RegexOptions.Compiled);
        /// <summary>
        /// Reads the first number and the first run of letters and scales by powers of 1024, so
        /// "1.5G" gives 1.5 * 1073741824 = 1610612736 bytes. A suffix other than k, kb, m, g or t,
        /// or none at all, leaves the number as bytes.
        /// </summary>
        private static long ConvertLinuxSize(string size)
        {
            Match m = exDigits.Match(size);
            float number = Convert.ToSingle(m.Value, CultureInfo.InvariantCulture);
            Regex exAlpha = new Regex("[A-Za-z]+");
            Match al = exAlpha.Match(size);
            string magnitude = al.Value.ToLower();
            long mult = 1;
            switch (magnitude)
            {
                case "m":
                    mult = 1024 * 1024;
                    break;
                case "g":
                    mult = 1024 * 1024 * 1024;
                    break;
                case "k":
                case "kb":
                    mult = 1024;
                    break;
                case "t":
                    mult = 1024L * 1024 * 1024 * 1024;
                    break;
            }

            return (long)(number * mult);
        }
        public static void ParseMtpXML(InvComputerLinux computer, MigrationTask task, string xmlString)
        {
            int index = 0;
            XmlDocument xDoc = new XmlDocument();
            // Line breaks, carriage returns and tabs are removed. The empty "<></>" element is
            // dropped because it is not well-formed XML and LoadXml would reject it.
            xDoc.LoadXml(xmlString.Substring(index)
                                        .Replace("\r", "")
                                        .Replace("\n", "")
                                        .Replace("\t", "")
                                        .Replace("<></>", ""));
            XmlNodeList pvList = xDoc.SelectNodes("//system_information/disks/pv");
            LogicalDisksList ldList = new LogicalDisksList();
            // Disk entries are keyed by the path part of their text, so entries sharing a name add
            // their size and free space to one logical disk.
            for (int ld = 0; ld < pvList.Count; ld++) //our physical disk
            {
                XmlNode pv = pvList[ld];
                Regex exName = new Regex(@"(\/[A-Za-z]+)+");
                // The match stops at the first digit, so "/dev/sda1" and "/dev/sda2" both become
                // "/dev/sda".
                Match nm = exName.Match(pv.FirstChild.Value.Trim());
                string letter = nm.Value;
                if (ldList.FindLogicalDisk(letter) != null)
                {
                    ldList.FindLogicalDisk(letter).Size += ConvertLinuxSize(pv.Attributes["size"].Value);
                    if (pv.Attributes["freespace"] != null)
                        ldList.FindLogicalDisk(letter).FreeSpace += ConvertLinuxSize(pv.Attributes["freespace"].Value);
                }
                else
                {
                    LogicalDisk ldInfo = new LogicalDisk(letter);
                    ldInfo.Size = ConvertLinuxSize(pv.Attributes["size"].Value);
                    if (pv.Attributes["freespace"] != null)
                        ldInfo.FreeSpace = ConvertLinuxSize(pv.Attributes["freespace"].Value);

                    ldInfo.Resize = 0;
                    ldInfo.FileSystem = "";
                    ldInfo.TargetFolder = "";

                    // The grub default value indexes the bootconf elements from zero. It is reread
                    // for every new disk and sets the computer's Kernel and Root_dev each time.
                    int defGrubIndex = Convert.ToInt32(xDoc.SelectSingleNode("/system_information/grub/default").FirstChild.Value.Trim());
                    XmlNode activeBootConf = xDoc.SelectNodes("/system_information/grub/bootconf")[defGrubIndex];
                    string root = activeBootConf.SelectSingleNode("root").FirstChild.Value;
                    computer.Kernel = activeBootConf.SelectSingleNode("kernel").FirstChild.Value;
                    computer.Root_dev = root;
                    Regex exDevice = new Regex(@"hd(\d+)");
                    Match drive = exDevice.Match(root);
                    // For a root of "(hd0,0)" the drive number is 0. It is compared with ld, the
                    // position of this pv element in the report, which also counts merged entries.
                    int driveNumber = Convert.ToInt32(drive.Groups[1].Value.Trim());
                    if (driveNumber == ld)
                    {
                        ldInfo.ContainsOs = true;
                        ldInfo.OsInfo.Version = OsVersion.LinuxRhel5;
                        // Boot parameters come from the first parameters2 attribute found on a
                        // child element of the boot entry.
                        XmlNode nd = activeBootConf.SelectSingleNode("*/@parameters2");
                        ldInfo.OsInfo.BootParams = nd.Value;
                    }

                    ldList.Add(ldInfo);
                }
            }
            // Every logical disk goes under a single physical disk named "all", replacing the
            // computer's previous disk list.
            PhysicalDisk hddInfo = new PhysicalDisk("all");
            hddInfo.LogicalDisks = ldList;
            PhysicalDisksList myHdInfo = new PhysicalDisksList();
            myHdInfo.Add(hddInfo);
            computer.PhysicalDisks = myHdInfo;

            XmlNodeList ipList = xDoc.SelectNodes("//system_information/network/ip");
            for (int nc = 0; nc < ipList.Count && nc < VmOptions.MaxNicCount; nc++)
            {
                task.VmOptions.Nics[nc].TcpIpOptions = new TcpIpOptions();
                task.VmOptions.Nics[nc].CreateNet = true;
                index = ipList[nc].FirstChild.Value.Trim().IndexOf("/");
                task.VmOptions.Nics[nc].TcpIpOptions.IpAddress = ipList[nc].FirstChild.Value.Trim().Substring(0, index);
                task.VmOptions.Nics[nc].TcpIpOptions.SubnetMAsk = GetIpMaskFromBits(Convert.ToInt32(ipList[nc].FirstChild.Value.Trim().Substring(index + 1)));
            }

            // The interface name and MAC come from the first ip entry with global scope. The boot
            // device and partition come from the pv marked active and its mount_point child.
            computer.NetInterface = xDoc.SelectSingleNode("//system_information/network/ip[@scope=\"global\"]").Attributes["device"].Value;
            computer.MacAddress = xDoc.SelectSingleNode("//system_information/network/ip[@scope=\"global\"]").Attributes["MAC"].Value;
            computer.Boot_dev = xDoc.SelectSingleNode("//system_information/disks/pv[@active=\"true\"]").FirstChild.Value.Trim(); ;
            computer.Boot_part = xDoc.SelectSingleNode("//system_information/disks/pv[@active=\"true\"]/mount_point").FirstChild.Value.Trim();
            // The OS version is set to RHEL5 whatever the report says, as it is on the OS disk
            // above.
            computer.OsVersion = LinuxVersion.rhel5;
        }
    }
}
