using System;
using Dravelin.SharedCore.Common;
using System.Xml.Serialization;

namespace Dravelin.SharedCore.Computer
{
    /// <summary>
    /// Logical disk.
    /// </summary>
    [Serializable]
    public class LogicalDisk :
        ComputerObject,
        IComparable,
        ICloneable
    {
        /// <summary>
        /// Volume label.
        /// </summary>
        private string volumeName;

        /// <summary>
        /// Indicates whether disk is formatted. If object is formatted
        /// then fileSystem contain information about file system.
        /// </summary>
        private bool formatted = true;

        /// <summary>
        /// File system.
        /// </summary>
        private string fileSystem;

        /// <summary>
        /// Disk size.
        /// </summary>
        private long size;

        /// <summary>
        /// Free space on disk.
        /// </summary>
        private long freeSpace;

        /// <summary>
        /// Resize information.
        /// </summary>
        private long resize;

        /// <summary>
        /// Arc path.
        /// </summary>
        private string arcPath;

        /// <summary>
        /// Partition number.
        /// </summary>
        private int index;

        /// <summary>
        /// Physical drive number.
        /// </summary>
        private int physicalDriveIndex;

        /// <summary>
        /// Disk unique identifier.
        /// </summary>
        private Guid mountedGuid = Guid.Empty;

        /// <summary>
        /// Mounted device info.
        /// </summary>
        private string mountedDeviceInfo;

        /// <summary>
        /// Target folder. This folder will contain virtual disk file.
        /// </summary>
        private string targetFolder;

        /// <summary>
        /// Target share. On the target share will be created folder with same name as
        /// VM that will be created after conversion. This happend in case when migrating
        /// partition to ESX or Xen.
        /// </summary>
        private string targetShare;

        /// <summary>
        /// A non-empty name switches raw device mapping on (see UseRdm); null and empty both mean
        /// no RDM.
        /// </summary>
        private string rdmName;

        /// <summary>
        /// Defaults to physical mapping. It only matters while rdmName is non-empty.
        /// </summary>
        private bool rdmTypePhysical = true;

        private long rdmSize;

        /// <summary>
        /// Migrate.
        /// </summary>
        private bool migrate;

        /// <summary>
        /// Os information.
        /// </summary>
        private OsInfo osInfo;

        /// <summary>
        /// Virtual physical drive.
        /// </summary>
        private int virtualPhysicalDriveIndex = -1;

        /// <summary>
        /// Leaves the name empty. XmlSerializer and similar serializers need a public parameterless
        /// constructor.
        /// </summary>
        public LogicalDisk()
            : base( "" )
        {
        }

        public LogicalDisk( string name )
            : base( name )
        {
        }

        /// <summary>
        /// Gets or sets the virtual physical drive index.
        /// </summary>
        public int VirtualPhysicalDriveIndex
        {
            // The field starts at -1, while the partition and physical drive indexes start at 0.
            get
            {
                return virtualPhysicalDriveIndex;
            }
            set
            {
                virtualPhysicalDriveIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets disk volume name.
        /// </summary>
        /// <value>The name of the volume.</value>
        public string VolumeName
        {
            get { return volumeName; }
            set { volumeName = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="LogicalDisk"/> is formatted.
        /// </summary>
        /// <value><c>true</c> if formatted; otherwise, <c>false</c>.</value>
        public bool Formatted
        {
            get { return formatted; }
            set { formatted = value; }
        }

        /// <summary>
        /// Gets or sets the file system.
        /// </summary>
        /// <value>The file system.</value>
        public string FileSystem
        {
            get { return fileSystem; }
            set { fileSystem = value; }
        }

        /// <summary>
        /// Gets or sets the size in bytes of disk.
        /// </summary>
        /// <value>The size.</value>
        public long Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// Gets or sets the free space in bytes.
        /// </summary>
        /// <value>The free space.</value>
        public long FreeSpace
        {
            get { return freeSpace; }
            set { freeSpace = value; }
        }

        /// <summary>
        /// Gets or sets the resize.
        /// </summary>
        /// <value>The resize.</value>
        public long Resize
        {
            get { return resize; }
            set { resize = value; }
        }

        /// <summary>
        /// Gets or sets arc path.
        /// </summary>
        /// <value>Path to arc server.</value>
        public string ArcPath
        {
            get { return arcPath; }
            set { arcPath = value; }
        }

        /// <summary>
        /// Gets or sets the index of partition.
        /// </summary>
        /// <value>The index.</value>
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        /// <summary>
        /// Gets or sets left-most physical drive number that scopes
        /// multi partition disks.
        /// </summary>
        public int PhysicalDriveIndex
        {
            get { return physicalDriveIndex; }
            set { physicalDriveIndex = value; }
        }

        /// <summary>
        /// Gets or sets VDS related mounted device information.
        /// </summary>
        public string MountedDeviceInfo
        {
            get { return mountedDeviceInfo; }
            set { mountedDeviceInfo = value; }
        }

        /// <summary>
        /// Gets or sets target folder. Folder where virtual file 
        /// will be stored.
        /// </summary>
        public string TargetFolder
        {
            get { return targetFolder; }
            set { targetFolder = value; }
        }


        /// <summary>
        /// Gets a value indicating whether raw device mapping is used.
        /// </summary>
        /// <value><c>true</c> if raw device mapping name is set; otherwise, <c>false</c>.</value>
        public bool UseRdm
        {
            get { return !string.IsNullOrEmpty( rdmName ); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether raw device mapping is physical.
        /// </summary>
        public bool RdmTypePhysical
        {
            get { return rdmTypePhysical; }
            set { rdmTypePhysical = value; }
        }

        /// <summary>
        /// Gets or sets raw device mapping name.
        /// </summary>
        public string RdmName
        {
            get { return rdmName; }
            set { rdmName = value; }
        }

        /// <summary>
        /// Gets or sets RDM size.
        /// </summary>
        public long RdmSize
        {
            get
            {
                return rdmSize;
            }
            set
            {
                rdmSize = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [migrate local].
        /// </summary>
        public bool Migrate
        {
            get { return migrate; }
            set { migrate = value; }
        }

        /// <summary>
        /// Indicates whether physical disk contains os.
        /// </summary>
        public bool ContainsOs
        {
            get { return ( osInfo != null ); }
            // Setting true creates an empty OsInfo only when none exists, so existing data is
            // kept. Setting false drops osInfo and everything in it.
            set
            {
                if ( value && !ContainsOs )
                {
                    osInfo = new OsInfo();
                }
                else if ( !value && ContainsOs )
                {
                    osInfo = null;
                }
            }
        }

        /// <summary>
        /// Gets os info.
        /// </summary>
        public OsInfo OsInfo
        {
            get
            {
                // Throws instead of returning null, so callers must check ContainsOs first.
                if ( !ContainsOs )
                {
                    throw new InvalidOperationException( "Parition does't contain operating system." );
                }
                return osInfo;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [contains os to migrate].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [contains os to migrate]; otherwise, <c>false</c>.
        /// </value>
        public bool ContainsOsToMigrate
        {
            get
            {
                // True only when the disk is both marked for migration and holds an OS.
                return ( migrate && ContainsOs );
            }
        }

        /// <summary>
        /// Gets or sets volume GUID.
        /// </summary>
        public Guid MountedGuid
        {
            get { return mountedGuid; }
            set { mountedGuid = value; }
        }

        /// <summary>
        /// Gets volume path.
        /// </summary>
        public string MountedPath
        {
            // Doubled braces emit literal ones. Guid 1b4e28ba-2fa1-11d2-883f-0016d3cca427 gives
            // \\.\Volume{1b4e28ba-2fa1-11d2-883f-0016d3cca427}.
            get { return string.Format( @"\\.\Volume{{{0}}}", mountedGuid ); }
        }

        /// <summary>
        /// Gets or sets the name of the target share.
        /// </summary>
        /// <value>The name of the target share.</value>
        public string TargetShare
        {
            get { return targetShare; }
            set { targetShare = value; }
        }

        #region IComparable Members

		/// <summary>
		/// Compares the index of the partotion.
		/// </summary>
		/// <param name="obj">The obj.</param>
		/// <returns>Compare result.</returns>
		public int CompareTo( object obj )
		{
			// Null sorts before every disk, as the IComparable convention requires.
			if ( obj == null )
			{
				return 1;
			}

			LogicalDisk ld = obj as LogicalDisk;
			if ( ld != null )
			{
				// Orders by partition index only, so disks on different physical drives with the
				// same index compare equal.
				return Index.CompareTo( ld.Index );
			}
			else
			{
				// Any other type throws instead of ordering, so mixed lists cannot be sorted.
				throw new ArgumentException( string.Format( "Object must by of type {0}.", GetType() ) );
			}
		}
		#endregion
        #region ICloneable Members

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>Clone object.</returns>
		public object Clone()
		{
			// MemberwiseClone copies the value fields and the immutable strings. OsInfo is the
			// only mutable reference, so it is cloned separately and the copy does not share it.
			LogicalDisk logicalDisk = ( LogicalDisk ) this.MemberwiseClone();
			if ( this.osInfo != null )
			{
				logicalDisk.osInfo = ( OsInfo ) this.osInfo.Clone();
			}

			return logicalDisk;
		}
		#endregion
	}
}
