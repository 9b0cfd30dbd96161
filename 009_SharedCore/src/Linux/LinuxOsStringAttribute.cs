using System;

namespace Dravelin.SharedCore.Linux
{
    /// <summary>
    /// The release string by which a Linux version names itself (e.g. in /etc/redhat-release).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class LinuxOsStringAttribute : Attribute
    {
        private string osString;

        /// <summary>
        /// One string per field (AllowMultiple = false), not inherited, kept exactly as given.
        /// </summary>
        public LinuxOsStringAttribute(string osString)
        {
            this.osString = osString;
        }

        public string OsString
        {
            get { return this.osString; }
        }
    }
}
