using System.Text;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Protocols;

namespace Dravelin.SharedCore.Computer.Utils
{
    /// <summary>
    /// Reads resources of a computer.
    /// </summary>
    public static class ComputerResourcesTaker
    {
        /// <summary>
        /// Detects the HAL type of the computer from the system folder of the first OS it migrates,
        /// and stores it in <see cref="InvComputer.HalType"/>.
        /// </summary>
        /// <param name="computer">Computer information.</param>
        /// <returns>The HAL type found, or <see cref="HalType.Undefined"/>.</returns>
        public static HalType GetHalType(InvComputer computer)
        {
            // Reset first so a computer without a disk for OS migration reports Undefined rather
            // than an earlier value.
            computer.HalType = HalType.Undefined;
            // Only the first disk is examined, and the break ends the loop after it.
            foreach (LogicalDisk disk in computer.DisksForOsMigration)
            {
                string systemFolder = PathHelper.ResolveRemotePath(computer,
                    PathHelper.CombineDiskNameAndPath(disk.Name, disk.OsInfo.WindowsFolder));
                // The path is sent as UTF-16 bytes ending in a null character.
                computer.HalType = InvProtocol.GetSystemHalType(Encoding.Unicode.GetBytes((systemFolder + "\0").ToCharArray()));
                Log.InfoFormat("HAL type of {0} ({1}): {2}", computer.Name, systemFolder, computer.HalType);
                break;
            }
            return computer.HalType;
        }

        /// <summary>
        /// Detects the version of every OS on the volumes of the computer from the system folder of each,
        /// and stores it in the volume's <see cref="OsInfo.Version"/>.
        /// </summary>
        /// <param name="computer">Computer information.</param>
        public static void GetOsVersions(InvComputer computer)
        {
            foreach (LogicalDisk disk in computer.DisksWithOs)
            {
                string systemFolder = PathHelper.ResolveRemotePath(computer,
                    PathHelper.CombineDiskNameAndPath(disk.Name, disk.OsInfo.WindowsFolder));
                int osVersion;
                // The version is set only when the call returns non-zero. Otherwise the earlier
                // value stays and is what gets logged.
                if (InvProtocol.GetSystemVersion(Encoding.Unicode.GetBytes((systemFolder + "\0").ToCharArray()), out osVersion) != 0)
                    disk.OsInfo.Version = (OsVersion)osVersion;
                Log.InfoFormat("OS version of {0} ({1}): {2}", computer.Name, systemFolder, disk.OsInfo.Version);
            }
        }
    }
}
