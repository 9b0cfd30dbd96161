/*
 * Adds the set-group-ID bit to the rwx flags of a group class. In string form it shares the third
 * character with execute: 's' means set-group-ID with execute and 'S' means set-group-ID without
 * it. In numeric form it is bit 2 of the additional mode.
 */
using System;

namespace Zalvitec.Unix.FileSystem {
    [Serializable]
    public class GroupPermissionsClass : AbstractPermissionsClass {
        #region Private Data Members

        private bool _SetGroupId;

        #endregion

        #region Public Constructors

        public GroupPermissionsClass() {
            this._SetGroupId = false;
        }

        public GroupPermissionsClass(string mode)
            : base(mode) {
        }

        public GroupPermissionsClass(int mode)
            : base(mode) {
            this._SetGroupId = false;
        }

        #endregion

        #region Public Override Methods & Properties

        public override void Parse(string mode) {
            base.Parse(mode);

            // The base parse has already set Execute from 'x'. For 's' or 'S' this sets the
            // set-group-ID flag and corrects Execute, so "r-s" yields Read, SetGroupId and
            // Execute, while "r-S" leaves Execute false. Any other third character clears
            // SetGroupId.
            char ch = mode[2];
            if (_SetGroupId = (ch == 's' || ch == 'S')) {
                Execute = ch == 's';
            }
        }

        public override void Parse(int classMode, int additionalMode) {
            Parse(classMode);

            _SetGroupId = (additionalMode & 2) == 2;
        }

        public override string ToString() {
            string s = base.ToString();
            if (_SetGroupId) {
                // Replaces the third character so the string parses back to the same flags.
                s = s.Substring(0, 2) + (Execute ? "s" : "S");
            }
            return s;
        }
        #endregion

        #region Public Class-Specific Methods & Properties

        public bool SetGroupId {
            get { return _SetGroupId; }
            set { _SetGroupId = value; }
        }
        #endregion

        public override int AdditionalBit {
            get { return _SetGroupId ? 2 : 0; }
        }

        public override object Clone() {
            GroupPermissionsClass clone = new GroupPermissionsClass();
            clone._SetGroupId = this._SetGroupId;
            CopyTo(clone);
            return clone;
        }
    }
}
