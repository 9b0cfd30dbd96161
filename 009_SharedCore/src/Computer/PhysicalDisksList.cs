using System;
using System.Collections.Generic;

namespace Dravelin.SharedCore.Computer
{
    /// <summary>
    /// List of physical disks.
    /// </summary>
    [Serializable]
    public class PhysicalDisksList : List<PhysicalDisk>, ICloneable
    {
        /// <summary>
        /// Finds the logical disk of that name on any of the disks.
        /// </summary>
        public LogicalDisk FindLogicalDisk(string name)
        {
            // Returns the first match in list order, or null when the list is empty or no disk has
            // that name. Disks whose LogicalDisks is null are skipped.
            foreach (PhysicalDisk disk in this)
            {
                LogicalDisk found = disk.LogicalDisks != null ? disk.LogicalDisks.FindLogicalDisk(name) : null;
                if (found != null)
                    return found;
            }
            return null;
        }

        #region ICloneable Members

        /// <summary>
        /// Deep copy: every disk (with its logical disks) is cloned.
        /// </summary>
        public object Clone()
        {
            // Each disk is cloned through its own Clone, so the copy holds no disk instance of
            // this list. An empty list gives an empty clone.
            PhysicalDisksList clone = new PhysicalDisksList();
            foreach (PhysicalDisk disk in this)
                clone.Add((PhysicalDisk)disk.Clone());
            return clone;
        }

        #endregion
    }
}
