using System;
using System.Collections.Generic;

namespace Dravelin.SharedCore.Computer
{
    /// <summary>
    /// List of logical disks.
    /// </summary>
    [Serializable]
    public class LogicalDisksList : List<LogicalDisk>, ICloneable
    {
        /// <summary>
        /// Finds the logical disk with the given name (case-insensitive), or null.
        /// </summary>
        /// <param name="name">Disk name, e.g. "C:".</param>
        public LogicalDisk FindLogicalDisk(string name)
        {
            // Returns the first match or null. Names compare ordinal-ignore-case, so "c:" finds
            // "C:"; a null name matches only disks whose name is null.
            return Find(delegate(LogicalDisk disk) { return string.Equals(disk.Name, name, StringComparison.OrdinalIgnoreCase); });
        }

        #region ICloneable Members

        /// <summary>
        /// Deep copy: every disk is cloned.
        /// </summary>
        public object Clone()
        {
            // Each disk is cloned, so edits to the copy leave this list's disks untouched.
            LogicalDisksList clone = new LogicalDisksList();
            foreach (LogicalDisk disk in this)
                clone.Add((LogicalDisk)disk.Clone());
            return clone;
        }

        #endregion
    }
}
