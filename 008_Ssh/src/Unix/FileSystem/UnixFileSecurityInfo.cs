using System;

namespace Zalvitec.Unix.FileSystem {
    /// <summary>
    /// The security part of a <see cref="UnixFileInfo"/>.
    /// </summary>
    [Serializable]
    public class UnixFileSecurityInfo : ICloneable {
        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so reference-typed fields of a subclass are shared
        /// with the clone unless that subclass overrides this.
        /// </summary>
        public virtual object Clone() {
            return MemberwiseClone();
        }

        #endregion
    }
}
