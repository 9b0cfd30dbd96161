using System;
using Dravelin.SharedCore.Common;
using System.Xml.Serialization;
namespace Dravelin.SharedCore.Computer
{
    /// <summary>
    /// OS information
    /// </summary>
    [Serializable]
    public class OsInfo : ICloneable
    {
        /// <summary>
        /// OS version
        /// </summary>
        private OsVersion version;

        /// <summary>
        /// OS service pack
        /// </summary>
        private int servicePack;

        /// <summary>
        /// OS architecture
        /// </summary>
        private OsArchitecture osArch = OsArchitecture.x32;

        /// <summary>
        /// OS hall type
        /// </summary>
        private HalType halType = HalType.Undefined;

        /// <summary>
        /// OS path to windows folder
        /// </summary>
        private string windowsFolder;

        private string bootParams;

        /// <summary>
        /// OS path to setup folder
        /// </summary>
        private string setupFolder;

        /// <summary>
        /// OS version
        /// </summary>
        public OsVersion Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

        /// <summary>
        /// OS service pack
        /// </summary>
        public int ServicePack
        {
            get
            {
                return servicePack;
            }
            set
            {
                servicePack = value;
            }
        }

        /// <summary>
        /// OS architecture
        /// </summary>
        public OsArchitecture OsArchitecture
        {
            get
            {
                // Reads OsArchitecture.x32 until assigned, because the field is initialized to
                // that value rather than left at the enum default.
                return osArch;
            }
            set
            {
                osArch = value;
            }
        }

        /// <summary>
        /// OS hall type
        /// </summary>
        public HalType HalType
        {
            get
            {
                // Reads HalType.Undefined until assigned, so callers can tell an unset value from
                // a detected one.
                return halType;
            }
            set
            {
                halType = value;
            }
        }

        /// <summary>
        /// OS path to windows folder
        /// </summary>
        public string WindowsFolder
        {
            get
            {
                return windowsFolder;
            }
            set
            {
                windowsFolder = value;
            }
        }

        /// <summary>
        /// Boot parameters have no initializer, so this is null until assigned and is never
        /// defaulted to an empty string.
        /// </summary>
        public string BootParams
        {
            get
            {
                return bootParams;
            }
            set
            {
                bootParams = value;
            }
        }


        /// <summary>
        /// OS path to system setup folder
        /// </summary>
        public string SetupFolder
        {
            get
            {
                return setupFolder;
            }
            set
            {
                setupFolder = value;
            }
        }

        #region ICloneable Members

        /// <summary>
        /// Creates shallow copy
        /// </summary>
        /// <returns>
        /// Shallow copy clone
        /// </returns>
        public object Clone()
        {
            // MemberwiseClone copies each field as is. Strings are immutable, so the clone's
            // string values can be replaced independently, but any reference-type field stays
            // shared.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
