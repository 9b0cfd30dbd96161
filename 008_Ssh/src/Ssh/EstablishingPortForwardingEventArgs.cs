using System;
using Routrek.SSHC;

namespace Zalvitec.Ssh
{
	/// <summary>
	/// A forwarded connection that is being set up, with its channel.
	/// </summary>
	internal class EstablishingPortForwardingEventArgs : EventArgs
	{
		private readonly SSHChannel channel;

		/// <summary>
		/// Handlers keep the channel, for example to send EOF on it later.
		/// </summary>
		public EstablishingPortForwardingEventArgs(SSHChannel channel)
		{
			this.channel = channel;
		}

		public SSHChannel Channel
		{
			get { return channel; }
		}
	}
}
