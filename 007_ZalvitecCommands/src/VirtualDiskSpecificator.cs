/*
 * Describes one virtual drive: its descriptor and data-file paths, current and new sizes, sector
 * size and the list of StructForVirtualDisk entries it contains. Instances are ordered by the
 * smallest of those entries and are equal when their descriptor paths match.
 */
using System;
using System.Collections.Generic;


namespace Zalvitec.Commands
{
    public class VirtualDiskSpecificator : IComparable, IEquatable<VirtualDiskSpecificator>
    {
        string virtualDrivePath = null;    
        string virtualDriveDiscriptorPath = null;        
        long virtualDriveSize = 0;
        long newVirtualDriveSize = 0;
        long sizeForMove = 0;
        int sizeOfSector = 512;
        /// <summary>
        /// The list holds structs, so StructForDisk[i] returns a copy; changing an entry means
        /// assigning the modified copy back to the list.
        /// </summary>
        List<StructForVirtualDisk> structForDisk = new List<StructForVirtualDisk>();

        public string VirtualDrivePath
        {
            get { return virtualDrivePath; }
            protected set { virtualDrivePath = value; }
        }

        public string VirtualDriveDiscriptorPath
        {
            get { return virtualDriveDiscriptorPath; }
            set { virtualDriveDiscriptorPath = value; }
        }

        public long VirtualDriveSize
        {
            get { return virtualDriveSize; }
            set { virtualDriveSize = value; }
        }

        public long NewVirtualDriveSize
        {
            get { return newVirtualDriveSize; }
            set { newVirtualDriveSize = value; }
        }

        public long SizeForMove
        {
            get { return sizeForMove; }
            set { sizeForMove = value; }
        }

        public List<StructForVirtualDisk> StructForDisk
        {
            get { return structForDisk; }
            set { structForDisk = value; }
        }
        
        public int SizeOfSector
        {
            get { return sizeOfSector; }
            set { sizeOfSector = value; }
        }

        public void SetPathToVmdkFiles()
        {
            // VirtualDriveDiscriptorPath must be set first. Every ".vmdk" in it is replaced, so
            // disk.vmdk yields disk-flat.vmdk.
            VirtualDrivePath = VirtualDriveDiscriptorPath.Replace(".vmdk", "-flat.vmdk");
        }

        public int CompareTo(object obj)
        {
            // A null argument, or one of another type, compares as 0, the same result as equal.
            VirtualDiskSpecificator virtualDrive = obj as VirtualDiskSpecificator;
            if (virtualDrive != null)
            {
                return this.CompareTo(virtualDrive);
            }
            return 0;
        }

        public int CompareTo(VirtualDiskSpecificator drive)
        {
            // Both lists must be non-empty. Each loop keeps the entry that sorts lowest under
            // StructForVirtualDisk.CompareTo, and the two minimums decide the order.
            StructForVirtualDisk contaner = StructForDisk[0];
            StructForVirtualDisk drivecontaner = drive.StructForDisk[0];             
            foreach (StructForVirtualDisk temp in this.StructForDisk)
            {
                if (contaner.CompareTo(temp) > 0)
                {
                    contaner = temp;
                }
            } 
            foreach (StructForVirtualDisk temp in drive.StructForDisk)
            {
                if (drivecontaner.CompareTo(temp) > 0)
                {
                    drivecontaner = temp;
                }
            }
            return contaner.CompareTo(drivecontaner);
        }

        public bool Equals(VirtualDiskSpecificator drive)
        { 
            // Equality depends only on the descriptor path, and this instance's path must be
            // non-null.
            return VirtualDriveDiscriptorPath.Equals(drive.VirtualDriveDiscriptorPath);
        }

    }
}
