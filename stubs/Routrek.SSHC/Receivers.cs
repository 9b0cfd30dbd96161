// Stand-in for Routrek.SSHC (Granados SSH 1.x): the event receivers that the connection and its channels call.
using System;

namespace Routrek.SSHC
{
	/// <summary>Receives what happens on one channel.</summary>
	public interface ISSHChannelEventReceiver
	{
		void OnData(byte[] data, int offset, int length);
		void OnExtendedData(int type, byte[] data);
		void OnChannelClosed();
		void OnChannelEOF();
		void OnChannelError(Exception error, string msg);
		void OnChannelReady();
		void OnMiscPacket(byte packet_type, byte[] data, int offset, int length);
	}

	/// <summary>Receives what happens on the connection: its end and the port forwardings that the host opens.</summary>
	public interface ISSHConnectionEventReceiver
	{
		void OnConnectionClosed();
		PortForwardingCheckResult CheckPortForwardingRequest(string remote_host, int remote_port, string originator_ip, int originator_port);
		void EstablishPortforwarding(ISSHChannelEventReceiver receiver, SSHChannel channel);
	}

	/// <summary>The answer to a port forwarding that the host opens.</summary>
	public class PortForwardingCheckResult
	{
		public bool allowed;
		public ISSHChannelEventReceiver channel;
	}

	/// <summary>An SSH error; a refused log-on has the message "User authentication failed.".</summary>
	public class SSHException : Exception
	{
		public SSHException(string msg, Exception innerException) : base(msg, innerException)
		{
		}
	}
}
