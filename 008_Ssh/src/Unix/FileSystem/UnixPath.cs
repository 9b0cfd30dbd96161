/*
 * Manipulates Unix-style path strings with plain string operations and never touches a file
 * system. Directory and file names are split at the last slash, after leading whitespace and
 * trailing slashes are trimmed. Clean strips surrounding quotes and backslashes, and Prepare
 * passes the cleaned text on to Util.Escape.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

using Zalvitec.Unix.Shell;

namespace Zalvitec.Unix.FileSystem
{
    public class UnixPath
    {
        private static readonly char[] Trimable = new [] { '/' };

        private UnixPath()
        {

        }

        public static string GetDirectoryName(string path)
        {
            path = Trim(path);
            int separatorPosition = path.LastIndexOf('/');

            if (separatorPosition == -1)
            {
                return string.Empty;
            }

            // For /var/log/ the trimmed /var/log has its last slash at 4, giving /var. A
            // root-level path such as /etc, or a bare /, gives an empty string.
            return path.Substring(0, separatorPosition);
        }

        public static string GetFileName(string path)
        {
            path = Trim(path);
            int separatorPosition = path.LastIndexOf('/');
            
            if (separatorPosition == -1)
            {
                return path;
            }

            return path.Substring(separatorPosition + 1);
        }

        private static string Trim(string path)
        {
            return path.TrimStart().TrimEnd(Trimable);
        }
        
        public static string Combine(string directory, string fileName)
        {
            StringBuilder builder = new StringBuilder(Trim(directory));
            builder.Append("/");
            builder.Append(fileName);
            return builder.ToString();
        }

        public static string Clean(string path)
        {
            // Removes a leading or trailing quote, escaped or not, and every backslash anywhere,
            // so "a b" in quotes becomes a b.
            return Regex.Replace(path, @"(^\\""|^""|\\""$|""$|\\)", string.Empty, RegexOptions.Compiled);
        }

        public static string Prepare(string path)
        {
            return Util.Escape(Clean(path));
        }

        public static bool IsAbsolutePath(string path)
        {
            return path.Trim().StartsWith("/");
        }

        public static string GetTempPath()
        {
            Guid guid = Guid.NewGuid();
            return UnixPath.Combine("/tmp", guid.ToString());
        }
    }
}
