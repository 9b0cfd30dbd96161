using System.Net;

namespace Zalvitec.Unix.Shell {
    /// <summary>
    /// Where a <see cref="ShellCommand"/> runs: on the adapter's own host (local, the default) or on another host
    /// reached with its own SSH account.
    /// </summary>
    public class ShellCommandContext {
        #region Public Properties

        /// <summary>
        /// A null Host means the adapter's own shell is used and the credential properties are
        /// ignored. Instances are dictionary keys with reference equality, so each instance gets
        /// its own remote shell.
        /// </summary>
        public bool IsLocal {
            get { return Host == null; }
        }

        public IPHostEntry Host { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public string RootPassword { get; set; }

        public int Port { get; set; }

        #endregion
    }
}
