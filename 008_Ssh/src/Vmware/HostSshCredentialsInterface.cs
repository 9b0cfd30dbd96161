/*
 * Contract pairing a host name with the SSH credentials for that host.
 */
namespace Zalvitec.Vmware
{
    public interface IHostSshCredentials
    {
        string Host { get; }
        SshCredentials SshCredentials { get; }
    }
}
