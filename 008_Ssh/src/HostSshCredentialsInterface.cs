namespace Zalvitec.Vmware
{
    public interface IHostSshCredentials
    {
        string Host { get; }
        Zalvitec.Ssh.SshCredentials SshCredentials { get; }
    }
}
