using System.Runtime.InteropServices;

namespace Dravelin.SharedCore.Security
{
    /// <summary>
    /// Provides static methods for retrieving useful information about current principal
    /// </summary>
    public class UserCredentials
    {
        /// <summary>
        /// The DLL must be loadable from the process search path. Otherwise the first call throws
        /// DllNotFoundException.
        /// </summary>
        [DllImport("vUtils.dll")]
        static extern bool IsCurrentUserAdministrator();

        /// <summary>
        /// Checks if current user is a member of built-in Administrators group
        /// </summary>
        public static bool IsCurrentUserAdmin()
        {
            return IsCurrentUserAdministrator();
        }
    }
}
