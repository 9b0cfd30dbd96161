namespace Dravelin.SharedCore.Net
{
    /// <summary>
    /// A shared folder of a computer (a Win32_Share): its share name and the local path it stands for.
    /// </summary>
    public class Share
    {
        /// <summary>
        /// Both values are kept exactly as given, and neither is checked for null or empty. The
        /// path is local to the sharing computer, not a UNC path.
        /// </summary>
        private readonly string name;
        private readonly string path;

        /// <summary>
        /// Creates a share.
        /// </summary>
        /// <param name="name">Name of the share.</param>
        /// <param name="path">Local path on the computer that the share stands for, e.g. "D:\Images".</param>
        public Share(string name, string path)
        {
            this.name = name;
            this.path = path;
        }

        /// <summary>
        /// Gets the name of the share.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Gets the local path on the computer that the share stands for.
        /// </summary>
        public string Path
        {
            get { return path; }
        }
    }
}
