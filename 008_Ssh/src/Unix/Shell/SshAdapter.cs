using System;
using System.Runtime.Serialization;

namespace Zalvitec.Unix.Shell {
	/// <summary>
	/// Runs <see cref="ShellCommand"/>s in a shell on a host over SSH and moves files to and from it; the shell is opened
	/// with the first command or transfer.
	/// </summary>
	[Serializable]
	public class SshAdapter : SshInternalAdapter {
		/// <summary>
		/// Only the host, user, passwords and port are stored, so a deserialized adapter starts
		/// unconnected.
		/// </summary>
		protected SshAdapter(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public SshAdapter(string host, string user, string password, string rootPassword, int port)
			: base(host, user, password, rootPassword, port) { }
	}
}
