using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.InteropServices;

using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Net;

namespace Dravelin.SharedCore.Computer.Utils
{
    /// <summary>
    /// Reads the resources of a running Windows computer through WMI, with the computer's cached login.
    /// </summary>
    public static partial class ComputerResourcesHelper
    {
        #region Public methods

        /// <summary>
        /// Gets the operating system the computer runs.
        /// </summary>
        /// <param name="computer">The computer.</param>
        /// <exception cref="ComputerResourcesException">The computer cannot be queried.</exception>
        public static OperatingSystem GetCurrentOs(InvComputer computer)
        {
            // Only the first Win32_OperatingSystem instance is read. An empty result throws
            // ResourcesUnavailable.
            foreach (ManagementBaseObject item in Query(computer, "SELECT Caption, ServicePackMajorVersion, ServicePackMinorVersion, WindowsDirectory, SystemDrive FROM Win32_OperatingSystem"))
            {
                OperatingSystem os = new OperatingSystem(((string)item["Caption"]).Trim());
                // Convert.ToInt16 turns a null service pack number into 0.
                os.ServicePackMajorVersion = Convert.ToInt16(item["ServicePackMajorVersion"]);
                os.ServicePackMinorVersion = Convert.ToInt16(item["ServicePackMinorVersion"]);
                os.WindowsFolder = (string)item["WindowsDirectory"];
                os.SystemDrive = (string)item["SystemDrive"];
                return os;
            }
            throw new ComputerResourcesException(ComputerResourcesStatus.ResourcesUnavailable);
        }

        /// <summary>
        /// Gets the processors of the computer with their current load.
        /// </summary>
        /// <param name="computer">The computer.</param>
        /// <exception cref="ComputerResourcesException">The computer cannot be queried.</exception>
        public static List<Processor> GetProcessors(InvComputer computer)
        {
            List<Processor> processors = new List<Processor>();
            // One Processor per Win32_Processor instance. A null LoadPercentage becomes 0.
            foreach (ManagementBaseObject item in Query(computer, "SELECT DeviceID, LoadPercentage FROM Win32_Processor"))
            {
                Processor processor = new Processor((string)item["DeviceID"]);
                processor.LoadPercentage = Convert.ToInt32(item["LoadPercentage"]);
                processors.Add(processor);
            }
            return processors;
        }

        /// <summary>
        /// Gets the WMI class of the products installed on the computer; its instances are read asynchronously by the caller.
        /// </summary>
        /// <param name="computer">The computer.</param>
        /// <exception cref="ComputerResourcesException">The computer cannot be queried.</exception>
        public static ManagementClass GetInstalledProducts(InvComputer computer)
        {
            // Connect throws here when the computer is unreachable. The instances are not
            // enumerated.
            return new ManagementClass(Connect(computer), new ManagementPath("Win32_Product"), null);
        }

        /// <summary>
        /// Gets the fixed disks of the computer with their volumes.
        /// </summary>
        /// <param name="computer">The computer.</param>
        /// <exception cref="ComputerResourcesException">The computer cannot be queried.</exception>
        public static PhysicalDisksList GetPhysicalDisks(InvComputer computer)
        {
            PhysicalDisksList disks = new PhysicalDisksList();
            // Only drives whose MediaType starts with "Fixed" are listed.
            foreach (ManagementObject drive in Query(computer, "SELECT DeviceID, Index FROM Win32_DiskDrive WHERE MediaType LIKE 'Fixed%'"))
            {
                PhysicalDisk disk = new PhysicalDisk((string)drive["DeviceID"]);
                disk.Index = Convert.ToInt32(drive["Index"]);
                disk.LogicalDisks = new LogicalDisksList();
                // Partitions with no related logical disk add nothing to the list.
                foreach (ManagementObject partition in drive.GetRelated("Win32_DiskPartition"))
                {
                    foreach (ManagementObject volume in partition.GetRelated("Win32_LogicalDisk"))
                    {
                        LogicalDisk logicalDisk = new LogicalDisk((string)volume["DeviceID"]);
                        logicalDisk.VolumeName = (string)volume["VolumeName"];
                        // An unformatted volume has a null FileSystem. Mapping it to empty makes
                        // Formatted false.
                        logicalDisk.FileSystem = (string)volume["FileSystem"] ?? string.Empty;
                        logicalDisk.Formatted = logicalDisk.FileSystem.Length != 0;
                        // A null Size or FreeSpace becomes 0.
                        logicalDisk.Size = Convert.ToInt64(volume["Size"]);
                        logicalDisk.FreeSpace = Convert.ToInt64(volume["FreeSpace"]);
                        // WMI partition indices start at 0. They are stored one-based, so the
                        // first partition is 1.
                        logicalDisk.Index = Convert.ToInt32(partition["Index"]) + 1;
                        logicalDisk.PhysicalDriveIndex = disk.Index;
                        disk.LogicalDisks.Add(logicalDisk);
                    }
                }
                disks.Add(disk);
            }
            return disks;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Connects to the WMI of the computer; a remote computer is reached with its cached login.
        /// </summary>
        private static ManagementScope Connect(InvComputer computer)
        {
            // Credentials are set only for a remote computer with a cached login, because WMI
            // rejects user credentials on local connections. Without a cached login, the current
            // identity is used.
            ConnectionOptions options = new ConnectionOptions();
            if (!computer.Local && computer.CachedLogin != null)
            {
                options.Username = computer.CachedLogin.Username;
                options.Password = computer.CachedLogin.Password;
            }
            ManagementScope scope = new ManagementScope(
                string.Format(@"\\{0}\root\cimv2", computer.Local ? "." : computer.IpAddress.ToString()), options);
            // Catch order matters. Access denied maps to UnauthorizedAccess, COM errors to
            // ServerUnavailable, and anything else to ResourcesUnavailable.
            try
            {
                scope.Connect();
            }
            catch (UnauthorizedAccessException)
            {
                throw new ComputerResourcesException(ComputerResourcesStatus.UnauthorizedAccess);
            }
            catch (COMException ex)
            {
                Log.Error(string.Format("WMI of {0} cannot be reached", computer.Name), ex);
                throw new ComputerResourcesException(ComputerResourcesStatus.ServerUnavailable);
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("WMI of {0} cannot be read", computer.Name), ex);
                throw new ComputerResourcesException(ComputerResourcesStatus.ResourcesUnavailable);
            }
            return scope;
        }

        /// <summary>
        /// Opens a new connection for each query. A failing query is logged with its text and
        /// becomes ResourcesUnavailable.
        /// </summary>
        private static ManagementObjectCollection Query(InvComputer computer, string query)
        {
            ManagementScope scope = Connect(computer);
            try
            {
                return new ManagementObjectSearcher(scope, new ObjectQuery(query)).Get();
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("WMI query '{0}' on {1} failed", query, computer.Name), ex);
                throw new ComputerResourcesException(ComputerResourcesStatus.ResourcesUnavailable);
            }
        }

        #endregion
    }
}
