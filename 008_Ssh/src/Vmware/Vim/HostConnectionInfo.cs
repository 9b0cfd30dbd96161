using System.Collections.Generic;

namespace Zalvitec.Vmware.Vim
{
    /// <summary>
    /// An ESX host reached through its web service and over SSH, with its accounts for both.
    /// </summary>
    public class HostConnectionInfo : ConnectionInfo, IHostSshCredentials
    {
        public HostConnectionInfo(string host, WsCredentials wsCredentials, SshCredentials sshCredentials)
            : base(host, wsCredentials)
        {
            // The web service credentials go to the base constructor; the SSH account is stored
            // beside them.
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

        public override Zalvitec.Vmware.ConnectionInfo CreateInstance()
        {
            // The copy keeps the web service credentials but only the first SSH account.
            return new HostConnectionInfo(Host, WsCredentials, SshCredentials);
        }
    }
}
