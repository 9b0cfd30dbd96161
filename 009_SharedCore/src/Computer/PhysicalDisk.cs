/*
 * Models a physical disk with an index and an optional list of its logical disks. Disks sort by
 * Index, and Clone gives the copy its own logical-disk list rather than sharing the original's.
 */
using System;

namespace Dravelin.SharedCore.Computer
{
    [Serializable]
    public class PhysicalDisk : ComputerObject, IComparable, ICloneable
    {
        private int index;

        private LogicalDisksList logicalDisks;

        public PhysicalDisk(string name) : base(name)
        {
        }

        public int Index
        {
            get { return this.index; }
            set { this.index = value; }
        }

        public LogicalDisksList LogicalDisks
        {
            get { return this.logicalDisks; }
            set { this.logicalDisks = value; }
        }

        #region IComparable Members

        /// <summary>
        /// Orders disks by Index alone, so two different disks with the same index compare as 0. A
        /// null argument sorts before any disk, and a non-disk argument throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;

            PhysicalDisk other = obj as PhysicalDisk;
            if (other != null)
                return this.Index.CompareTo(other.Index);
            else
                throw new ArgumentException(string.Format("Object must by of type {0}.", this.GetType()));
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone copies only the list reference, so the field is then replaced with
            // the list's own Clone. Without that step, the copy and the original would share one
            // LogicalDisksList.
            PhysicalDisk pd = (PhysicalDisk)this.MemberwiseClone();
            if (this.logicalDisks != null)
                pd.logicalDisks = (LogicalDisksList)this.logicalDisks.Clone();
            return pd;
        }

        #endregion
    }
}
