// Stand-in for Routrek.SSHC (Granados SSH 1.x): the connection parameters that Zalvitec.Ssh sets.
namespace Routrek.SSHC
{
	/// <summary>The version of the SSH protocol.</summary>
	public enum SSHProtocol
	{
		SSH1,
		SSH2
	}

	/// <summary>How the user authenticates.</summary>
	public enum AuthenticationType
	{
		PublicKey,
		Password,
		KeyboardInteractive
	}

	/// <summary>What <see cref="SSHConnection.Connect"/> needs to log on.</summary>
	public class SSHConnectionParameter
	{
		public string UserName { get; set; }
		public string Password { get; set; }
		public SSHProtocol Protocol { get; set; }
		public AuthenticationType AuthenticationType { get; set; }
		/// <summary>Granados' channel window size; SSH.NET chooses its own.</summary>
		public int WindowSize { get; set; }
		/// <summary>Granados' MAC check switch; SSH.NET always checks.</summary>
		public bool CheckMACError { get; set; }
		public string TerminalName { get; set; }
	}
}
