using System.Management;

using Dravelin.SharedCore.Net;

namespace Dravelin.SharedCore.Computer.Utils
{
    public static partial class ComputerResourcesHelper
    {
        /// <summary>
        /// Gets the shared folder of the computer with that name, with the local path it stands for.
        /// </summary>
        /// <param name="computer">The computer.</param>
        /// <param name="shareName">Name of the share.</param>
        /// <exception cref="ComputerResourcesException">The computer cannot be queried or has no such share.</exception>
        public static Share GetShare(InvComputer computer, string shareName)
        {
            // A single quote is escaped with a backslash so a share name cannot end the WQL string
            // literal early. Only the first row is used, and no row at all is reported as
            // ResourcesUnavailable.
            foreach (ManagementBaseObject item in Query(computer, string.Format("SELECT Name, Path FROM Win32_Share WHERE Name = '{0}'", shareName.Replace("'", "\\'"))))
            {
                return new Share((string)item["Name"], (string)item["Path"]);
            }
            throw new ComputerResourcesException(ComputerResourcesStatus.ResourcesUnavailable);
        }
    }
}
