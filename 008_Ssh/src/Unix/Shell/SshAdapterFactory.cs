/*
 * Builds an SshAdapter from host SSH credentials, passing on host, user, password, root password
 * and port from the credentials object. Both connection-info overloads cast to IHostSshCredentials
 * and delegate to the first overload.
 */
using Zalvitec.Vmware;
using Vim = Zalvitec.Vmware.Vim;

namespace Zalvitec.Unix.Shell
{
	public class SshAdapterFactory
	{
		private SshAdapterFactory()
		{}

		public static SshAdapter CreateInstance(IHostSshCredentials hostSshCredentials)
		{
			return new SshAdapter(hostSshCredentials.Host, hostSshCredentials.SshCredentials.User,
			                      hostSshCredentials.SshCredentials.Password, hostSshCredentials.SshCredentials.RootPassword,
			                      hostSshCredentials.SshCredentials.Port);
		}

		public static SshAdapter CreateInstance(HostConnectionInfo connectionInfo)
		{
			return CreateInstance((IHostSshCredentials)connectionInfo);
		}

		public static SshAdapter CreateInstance(Vim.HostConnectionInfo connectionInfo)
		{
			return CreateInstance((IHostSshCredentials)connectionInfo);
		}
	}
}
