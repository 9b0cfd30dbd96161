using System.Collections.Generic;

namespace Zalvitec.Vmware
{
    /// <summary>
    /// A host reached over SSH, with its SSH accounts.
    /// </summary>
    public class HostConnectionInfo : ConnectionInfo, IHostSshCredentials
    {
        /// <summary>
        /// The given account is stored through Add, and the SshCredentials property reads back the
        /// first stored account.
        /// </summary>
        public HostConnectionInfo(string host, SshCredentials sshCredentials)
            : base(host)
        {
            Add(sshCredentials);
        }

        /// <summary>
        /// The first of the host's SSH accounts in their order (root first, then those with a root password).
        /// </summary>
        public SshCredentials SshCredentials
        {
            get
            {
                IList<SshCredentials> credentials = Get<SshCredentials>();
                // Null when no SSH account is held.
                return credentials.Count > 0 ? credentials[0] : null;
            }
        }

        public override ConnectionInfo CreateInstance()
        {
            // The copy is built from the first SSH account only, so any further accounts held here
            // are not carried over.
            return new HostConnectionInfo(Host, SshCredentials);
        }
    }
}
