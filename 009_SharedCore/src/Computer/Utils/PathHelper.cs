using System;
using System.IO;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Net;
using System.Xml.Serialization;
using Dravelin.SharedCore.Utils;

namespace Dravelin.SharedCore.Computer.Utils
{
    /// <summary>
    /// Path utilities.
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// Combines the two strings into a disk path
        /// </summary>
        /// <param name="diskName"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string CombineDiskNameAndPath(string diskName, string path)
        {
            // The backslash is appended so a drive name like "C:" combines to "C:\dir" rather than
            // the drive-relative "C:dir". A rooted path makes Path.Combine return path alone.
            return Path.Combine(diskName + @"\", path);
        }

        /// <summary>
        /// Converts <paramref name="localPath"/> to remote path if <paramref name="computer"/> is a remote computer.
        /// </summary>
        /// <param name="computer">Computer information.</param>
        /// <param name="localPath">Path to be converted.</param>
        /// <returns>Same <paramref name="localPath"/> if <paramref name="computer"/> is a local computer, 
        /// otherwise path converted to UNC path.</returns>
        public static string ResolveRemotePath(InvComputer computer, string localPath)
        {
            // For a remote computer "C:\Windows" becomes "C$\Windows" under RemoteName, the
            // administrative share form. The computer argument must be non-null.
            return !computer.Local ? Path.Combine(computer.RemoteName, localPath.Replace(':', '$')) : localPath;
        }
    }
}
