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
        #region ICloneable Members

        /// <summary>
        /// Deep copy: every disk (with its logical disks) is cloned.
        /// </summary>
        public object Clone()
        {
            PhysicalDisksList clone = new PhysicalDisksList();
            foreach (PhysicalDisk disk in this)
                clone.Add((PhysicalDisk)disk.Clone());
            return clone;
        }

        #endregion
    }
}
