/*
 * Holds the name, file system, type, offsets and sizes describing one disk entry. Most members are
 * plain get/set properties. Size also records the first size assigned and the space saved against
 * it. Entries are ordered by NameDrive, or by NumberDiskInDrive when either name is null, and are
 * equal when their names match. Because this is a struct, copies taken from a list are
 * independent, so any edits must be written back.
 */
using System;

namespace Zalvitec.Commands
{
    public struct StructForVirtualDisk : IComparable, IEquatable<StructForVirtualDisk>
    {
        string nameDrive;
        string fileSystem;
        string diskType;
        long sizeUsedSpace;
        int quote;
        long newSizeInByte;
        long ofssetOfStart;
        long newOfssetOfStart;
        long size;
        long ofssetForPreviousDisk;
        long oldSize;
        long savedSpace;
        int numberDiskInDrive;
        bool optimization;
        int clusterSize;


        public string NameDrive
        {
            get { return nameDrive; }
            set { nameDrive = value; }
        }

        public string FileSystem
        {
            get { return fileSystem; }
            set { fileSystem = value; }
        }

        public string DiskType
        {
            get { return diskType; }
            set { diskType = value; }
        }

        public long NewOfssetOfStart
        {
            get { return newOfssetOfStart; }
            set { newOfssetOfStart = value; }
        }

        public long OfssetOfStart
        {
            get { return ofssetOfStart; }
            set { ofssetOfStart = value; }
        }

        /// <summary>
        /// The first nonzero assignment fixes OldSize. Each later assignment sets SavedSpace to
        /// OldSize minus the new size, floored at 0. For example, 1000 then 600 gives SavedSpace
        /// 400, and a following 1200 gives 0.
        /// </summary>
        public long Size
        {
            get { return size; }
            set
            {
                size = value;

                // Assigning 0 while OldSize is still 0 leaves OldSize unset, so the next nonzero
                // size becomes the baseline.
                if (oldSize == 0)
                    oldSize = size;
                else
                {
                    savedSpace = oldSize - size;
                    if (savedSpace < 0)
                        savedSpace = 0;
                }
            }
        }

        public long OldSize
        {
            get { return oldSize; }
        }

        public long SavedSpace
        {
            get { return savedSpace; }
        }

        public long SizeUsedSpace
        {
            get { return sizeUsedSpace; }
            set { sizeUsedSpace = value; }
        }

        public int Quote
        {
            get { return quote; }
            set { quote = value; }
        }

        public int NumberDiskInDrive
        {
            get { return numberDiskInDrive; }
            set { numberDiskInDrive = value; }
        }
        public long NewSizeInByte
        {
            get { return newSizeInByte; }
            set { newSizeInByte = value; }
        }

        public long OfssetForPreviousDisk
        {
            get { return ofssetForPreviousDisk; }
            set { ofssetForPreviousDisk = value; }
        }
        public int ClusterSize
        {
            get { return clusterSize; }
            set { clusterSize = value; }
        }

        public bool Optimization
        {
            get { return optimization; }
            set { optimization = value; }
        }
        public int CompareTo(object obj)
        {
            StructForVirtualDisk tempForCompare = (StructForVirtualDisk)obj;
            return NameDrive.CompareTo(tempForCompare.NameDrive);
        }

        /// <summary>
        /// If either name is null, entries are ordered by NumberDiskInDrive instead; for example,
        /// numbers 2 and 5 give a negative result.
        /// </summary>
        public int CompareTo(StructForVirtualDisk virtualDisk)
        {
            if (!(NameDrive == null || virtualDisk.NameDrive == null))
                return NameDrive.CompareTo(virtualDisk.NameDrive);
            else
                return NumberDiskInDrive.CompareTo(virtualDisk.NumberDiskInDrive);
        }

        /// <summary>
        /// Compares names only, using ordinal string equality; sizes, offsets and all other fields
        /// do not affect the result.
        /// </summary>
        public bool Equals(StructForVirtualDisk virtualDisk)
        {
            return NameDrive.Equals(virtualDisk.NameDrive);
        }
    }
}
