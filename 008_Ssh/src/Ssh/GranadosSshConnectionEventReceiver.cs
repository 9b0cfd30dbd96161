using System;
using Routrek.SSHC;

namespace Zalvitec.Ssh
{
	/// <summary>
	/// Receives the events of a Granados SSH connection: its end and the port forwardings that the host opens.
	/// </summary>
	internal class GranadosSshConnectionEventReceiver : ISSHConnectionEventReceiver
	{
		public event EventHandler Closed;
		public event EventHandler<EstablishingPortForwardingEventArgs> EstablishingPortForwarding;
		public event EventHandler<PortForwardingRequestedEventArgs> PortForwardingRequested;

		#region ISSHConnectionEventReceiver Members

		/// <summary>
		/// GranadosSshConnection closes itself on this event.
		/// </summary>
		public void OnConnectionClosed()
		{
			if (Closed != null)
			{
				Closed(this, new EventArgs());
			}
		}

		/// <summary>
		/// Asks the <see cref="PortForwardingRequested"/> handlers whether to take a forwarded connection and who reads it.
		/// </summary>
		public PortForwardingCheckResult CheckPortForwardingRequest(string remote_host, int remote_port, string originator_ip, int originator_port)
		{
			// All handlers share one args object, so the last one to set Allow and Receiver
			// decides.
			var args = new PortForwardingRequestedEventArgs(remote_host, remote_port, originator_ip, originator_port);
			if (PortForwardingRequested != null)
			{
				PortForwardingRequested(this, args);
			}
			var result = new PortForwardingCheckResult();
			result.allowed = args.Allow;
			result.channel = args.Receiver;
			return result;
		}

		/// <summary>
		/// Only the channel is passed on to handlers.
		/// </summary>
		public void EstablishPortforwarding(ISSHChannelEventReceiver receiver, SSHChannel channel)
		{
			if (EstablishingPortForwarding != null)
			{
				EstablishingPortForwarding(this, new EstablishingPortForwardingEventArgs(channel));
			}
		}

		#endregion
	}
}
