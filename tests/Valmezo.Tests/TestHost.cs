using System;

namespace Valmezo.Tests
{
	/// <summary>
	/// The SSH / SFTP host of the tests: Debian's openssh-server on 127.0.0.1 that .ci/start-sshd starts.
	/// </summary>
	internal static class TestHost
	{
		public static string Address { get { return "127.0.0.1"; } }
		public static int Port { get { return int.Parse(Setting("VALMEZO_SSH_PORT", "2222")); } }
		public static string User { get { return Setting("VALMEZO_SSH_USER", "valmezo"); } }
		public static string Password { get { return Setting("VALMEZO_SSH_PASSWORD", "valmezo-test"); } }

		private static string Setting(string name, string defaultValue)
		{
			return Environment.GetEnvironmentVariable(name) ?? defaultValue;
		}
	}
}
