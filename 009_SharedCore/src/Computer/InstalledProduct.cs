using System;

namespace Dravelin.SharedCore.Computer
{
    /// <summary>
    /// A product installed on a computer.
    /// </summary>
    [Serializable]
    public class InstalledProduct : ComputerObject, IComparable
    {
        private string vendor;

        private string version;

        private long estimatedSize;

        private bool pendingUninstall;

        public InstalledProduct(string name) : base(name)
        {
        }

        public string Vendor
        {
            get { return this.vendor; }
            set { this.vendor = value; }
        }

        public string Version
        {
            get { return this.version; }
            set { this.version = value; }
        }

        /// <summary>
        /// Gets or sets the estimated size in kilobytes.
        /// </summary>
        public long EstimatedSize
        {
            // Kilobytes, unlike LogicalDisk.Size in bytes. Multiply by 1024 before comparing, e.g.
            // 2048 KB = 2097152 bytes.
            get { return this.estimatedSize; }
            set { this.estimatedSize = value; }
        }

        /// <summary>
        /// Gets or sets whether the product is to be uninstalled.
        /// </summary>
        public bool PendingUninstall
        {
            get { return this.pendingUninstall; }
            set { this.pendingUninstall = value; }
        }

        #region IComparable Members

        /// <summary>
        /// Orders by name, ignoring case under the current culture. Null or non-InstalledProduct
        /// arguments sort first (returns 1), and names differing only in case compare equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            InstalledProduct other = obj as InstalledProduct;
            return other == null ? 1 : string.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion
    }
}
