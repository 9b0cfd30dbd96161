/*
 * Models the read, write and execute flags of one permission class as three booleans. The flags
 * can be converted to and from a three-character rwx string and an octal digit from 0 to 7.
 * Subclasses add one extra bit, report it through AdditionalBit, and decide how it is parsed from
 * a separate additional mode value and how it is cloned.
 */
using System;

namespace Zalvitec.Unix.FileSystem {
    [Serializable]
    public abstract class AbstractPermissionsClass : ICloneable {
        #region Private Data Members

        private bool _Read;
        private bool _Write;
        private bool _Execute;

        #endregion

        #region Protected Methods & Properties

        protected AbstractPermissionsClass() {
            this._Read = false;
            this._Write = false;
            this._Execute = false;
        }

        protected AbstractPermissionsClass(string mode)
            : this() {
            // Parse is virtual, so a subclass override runs here before the subclass constructor
            // body does.
            Parse(mode);
        }

        protected AbstractPermissionsClass(int mode)
            : this() {
            Parse(mode);
        }

        public bool Read {
            get { return _Read; }
            set { _Read = value; }
        }

        public bool Write {
            get { return _Write; }
            set { _Write = value; }
        }

        public bool Execute {
            get { return _Execute; }
            set { _Execute = value; }
        }

        #endregion

        #region Public Methods

        public virtual void Parse(string mode) {
            if (mode == null) { throw new ArgumentNullException("mode"); }
            // Each position is matched against one letter only, so any other character, such as
            // '-', clears that flag; for example "r-x" gives Read and Execute, and OctalMode 5.
            if (mode.Length != 3) { throw new ArgumentOutOfRangeException("mode", "Must be 3-characters long"); }

            _Read = mode[0] == 'r';
            _Write = mode[1] == 'w';
            _Execute = mode[2] == 'x';
        }

        protected void Parse(int classMode) {
            // Bits 4, 2 and 1 map to read, write and execute: 6 gives rw-.
            if (classMode < 0 || classMode > 7) { throw new ArgumentOutOfRangeException("classMode", "Must be between 0 and 7"); }

            _Read = (classMode & 4) == 4;
            _Write = (classMode & 2) == 2;
            _Execute = (classMode & 1) == 1;
        }

        public abstract void Parse(int classMode, int additionalMode);

        public override string ToString() {
            return (_Read ? "r" : "-") + (_Write ? "w" : "-") + (_Execute ? "x" : "-");
        }

        public virtual int OctalMode {
            get {
                int i = 0;
                if (_Read) { i += 4; }
                if (_Write) { i += 2; }
                if (_Execute) { i += 1; }
                return i;
            }
        }

        public abstract int AdditionalBit {
            get;
        }

        public abstract object Clone();

        /// <summary>
        /// Copies only the three rwx flags; a subclass copies its extra bit itself, as
        /// GroupPermissionsClass.Clone does.
        /// </summary>
        public virtual void CopyTo(AbstractPermissionsClass target) {
            target._Execute = _Execute;
            target._Read = _Read;
            target._Write = _Write;
        }
        #endregion
    }
}
