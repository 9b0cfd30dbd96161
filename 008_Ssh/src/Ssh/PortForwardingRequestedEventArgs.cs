/*
 * Describes a forwarded-connection request from the server and carries the subscriber's answer
 * back. A handler sets Allow and supplies the Receiver that gets the new channel's callbacks, as
 * ReceiveStream does. The endpoint fields are seeded by the constructor and stay writable.
 */
using System;
using Routrek.SSHC;

namespace Zalvitec.Ssh
{
	internal class PortForwardingRequestedEventArgs : EventArgs
	{
		private bool allow;
		private string originatorIp;
		private int originatorPort;
		private string remoteHost;
		private int remotePort;
		private ISSHChannelEventReceiver receiver;

		public PortForwardingRequestedEventArgs(string remoteHost, int remotePort, string originatorIp, int originatorPort)
		{
			this.remoteHost = remoteHost;
			this.remotePort = remotePort;
			this.originatorIp = originatorIp;
			this.originatorPort = originatorPort;
		}

		public string RemoteHost
		{
			get { return remoteHost; }
			set { remoteHost = value; }
		}

		public int RemotePort
		{
			get { return remotePort; }
			set { remotePort = value; }
		}

		public string OriginatorIp
		{
			get { return originatorIp; }
			set { originatorIp = value; }
		}

		public int OriginatorPort
		{
			get { return originatorPort; }
			set { originatorPort = value; }
		}

		/// <summary>
		/// Defaults to false; ReceiveStream sets it to true together with Receiver.
		/// </summary>
		public bool Allow
		{
			get { return allow; }
			set { allow = value; }
		}

		public ISSHChannelEventReceiver Receiver
		{
			get { return receiver; }
			set { receiver = value; }
		}
	}
}
