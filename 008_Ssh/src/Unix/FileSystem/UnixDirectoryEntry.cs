/*
 * Records a directory entry's inode, link count, child entries and parent directory on top of the
 * file attributes. Setting FileName to a path splits it: the directory part goes to
 * ParentDirectory and the base setter keeps the last component, and ToString joins them back. A
 * value of -1 marks the inode and link count as unknown.
 */
using System;

namespace Zalvitec.Unix.FileSystem
{
    [Serializable]
    public class UnixDirectoryEntry : UnixFileInfo
	{
		private int _INode;
		private int _LinkCount;
        private UnixDirectoryEntry[] _Entries;
        private string _ParentDirectory;

        public UnixDirectoryEntry()
		{
            _INode = -1;
            _LinkCount = -1;
            _ParentDirectory = String.Empty;
		}

        public int LinkCount
        {
            get { return _LinkCount; }
            set { _LinkCount = value; }
        }
        public int INode
        {
            get { return _INode; }
            set { _INode = value; }
        }
        public UnixDirectoryEntry[] Entries
        {
            get { return _Entries; }
            set { _Entries = value; }
        }
        public string ParentDirectory
        {
            get { return _ParentDirectory; }
            set { _ParentDirectory = value == null ? String.Empty : value; }
        }

        public override string ToString()
        {
            return ParentDirectory == String.Empty ? FileName : UnixPath.Combine(ParentDirectory, FileName);
        }

        public override string FileName
        {
            get { return base.FileName; }
            set 
            {
                string parent = UnixPath.GetDirectoryName(value);
                // A bare name has an empty directory part, so the existing ParentDirectory is kept
                // rather than cleared.
                if (parent != String.Empty)
                    ParentDirectory = parent;
                base.FileName = value;
            }
        }

        #region IUnixFileInfo Members

        public override object Clone()
        {
            UnixDirectoryEntry clone = new UnixDirectoryEntry();
            CopyTo(clone);
            return clone;
        }

        /// <summary>
        /// This is an overload, not an override; a call through a UnixFileInfo-typed target copies
        /// only the base fields.
        /// </summary>
        protected virtual void CopyTo(UnixDirectoryEntry target)
        {
            base.CopyTo(target);

            // Array.Clone is shallow, so the clone gets its own array but shares the child entry
            // objects with the original.
            if (_Entries != null)
                target._Entries = _Entries.Clone() as UnixDirectoryEntry[];
            target._INode = _INode;
            target._LinkCount = _LinkCount;
            target._ParentDirectory = _ParentDirectory;
        }

        #endregion
    }
}
