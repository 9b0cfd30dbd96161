/*
 * Holds the attributes of one Unix file: type, security info, size, time, name and link target.
 * The constructor marks values as unset with size -1, DateTime.MinValue, empty strings and type
 * RegularFile. The string setters turn null into an empty string, and FileName keeps only the last
 * path component. Clone and CopyTo copy every field directly, bypassing the setters, and clone
 * Security so the copy does not share it.
 */
using System;

namespace Zalvitec.Unix.FileSystem {
    [Serializable]
    public class UnixFileInfo : ICloneable {
        #region Private Data Members

        private UnixFileSecurityInfo _Security;
        private long _Size;
        private DateTime _Time;
        private string _FileName;
        private string _LinkTo;
        private UnixFileTypes _Type;

        #endregion

        #region Public Constructors

        public UnixFileInfo() {
            this._Size = -1;
            this._Time = DateTime.MinValue;
            this._FileName = string.Empty;
            this._LinkTo = string.Empty;
            this._Type = UnixFileTypes.RegularFile;
        }

        /// <summary>
        /// Assigns the field directly, skipping the FileName setter, so a path or null passed here
        /// is stored as given.
        /// </summary>
        public UnixFileInfo(string fileName)
            : this() {
            this._FileName = fileName;
        }

        public virtual UnixFileSecurityInfo Security {
            get { return _Security; }
            set { _Security = value; }
        }

        public virtual long Size {
            get { return _Size; }
            set { _Size = value; }
        }

        public virtual DateTime Time {
            get { return _Time; }
            set { _Time = value; }
        }

        public virtual long EpochTime {
            // Converts Time to UTC, subtracts 1970-01-01 and truncates to whole seconds;
            // 1970-01-01 00:01:30.9 UTC gives 90. The unset DateTime.MinValue gives a large
            // negative number.
            get { return (long) ((_Time.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds); }
        }

        public virtual string FileName {
            get { return _FileName; }
            set { _FileName = (value == null) ? string.Empty : UnixPath.GetFileName(value); }
        }

        public virtual string LinkTo {
            get { return _LinkTo; }
            set { _LinkTo = (value == null) ? string.Empty : value; }
        }

        public virtual UnixFileTypes Type {
            get { return _Type; }
            set { _Type = value; }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Exact, case-sensitive match on one ls-style type character; null, "D" or a longer string
        /// all give Unknown.
        /// </summary>
        public static UnixFileTypes ParseFileType(string fileType) {
            switch (fileType) {
            case "-": { return UnixFileTypes.RegularFile; }

            case "d": { return UnixFileTypes.Directory; }

            case "b": { return UnixFileTypes.BlockSpecialFile; }

            case "c": { return UnixFileTypes.CharacterSpecialFile; }

            case "l": { return UnixFileTypes.SymbolicLink; }

            case "p": { return UnixFileTypes.NamedPipe; }

            case "s": { return UnixFileTypes.DomainSocket; }

            default: { return UnixFileTypes.Unknown; }
            }
        }

        #endregion

        #region Public Methods

        public override string ToString() {
            return FileName;
        }

        #endregion

        #region ICloneable Members

        public virtual object Clone() {
            UnixFileInfo clone = new UnixFileInfo();
            CopyTo(clone);
            return clone;
        }

        #endregion

        public virtual void CopyTo(UnixFileInfo target) {
            target._FileName = _FileName;
            target._LinkTo = _LinkTo;
            // When this object's Security is null, the target keeps whatever Security it already
            // had.
            if (_Security != null) {
                target._Security = _Security.Clone() as UnixFileSecurityInfo;
            }
            target._Size = _Size;
            target._Time = _Time;
            target._Type = _Type;
        }
    }
}
