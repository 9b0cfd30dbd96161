// Stand-in for Routrek.SSHC (Granados SSH 1.x): an SSH2 connection that logs on with a password, opens a shell and
// forwards ports, handing on to SSH.NET (Renci.SshNet).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Routrek.SSHC
{
	/// <summary>An SSH2 connection to a host.</summary>
	public class SSHConnection
	{
		private readonly SshClient client;
		private readonly SSHConnectionParameter parameter;
		private readonly ISSHConnectionEventReceiver receiver;
		private readonly Dictionary<string, Action> listeners = new Dictionary<string, Action>();
		private volatile bool closed;

		private SSHConnection(SshClient client, SSHConnectionParameter parameter, ISSHConnectionEventReceiver receiver)
		{
			this.client = client;
			this.parameter = parameter;
			this.receiver = receiver;
			client.ErrorOccurred += (sender, e) =>
			{
				// Off SSH.NET's own thread: a receiver that disconnects here would wait for that thread.
				if (!closed)
				{
					ThreadPool.QueueUserWorkItem(state => receiver.OnConnectionClosed());
				}
			};
		}

		/// <summary>
		/// Logs on to the host that <paramref name="socket"/> is connected to. SSH.NET opens its own socket to the
		/// same end point; a refused password raises <see cref="SSHException"/> "User authentication failed.".
		/// </summary>
		public static SSHConnection Connect(SSHConnectionParameter param, ISSHConnectionEventReceiver receiver, Socket socket)
		{
			var endPoint = (IPEndPoint)socket.RemoteEndPoint;
			var info = new ConnectionInfo(endPoint.Address.ToString(), endPoint.Port, param.UserName,
			                              new PasswordAuthenticationMethod(param.UserName, param.Password));
			var client = new SshClient(info);
			try
			{
				client.Connect();
			}
			catch (SshAuthenticationException e)
			{
				client.Dispose();
				throw new SSHException("User authentication failed.", e);
			}
			catch (Exception)
			{
				client.Dispose();
				throw;
			}
			return new SSHConnection(client, param, receiver);
		}

		/// <summary>Opens a shell on a pseudo-terminal of the parameter's terminal name.</summary>
		public SSHChannel OpenShell(ISSHChannelEventReceiver receiver)
		{
			var stream = client.CreateShellStream(parameter.TerminalName, 80, 25, 0, 0, 65536);
			var channel = new SSHChannel(receiver, stream, null, null, client.ConnectionInfo.Timeout);
			channel.Start();
			return channel;
		}

		/// <summary>Opens a channel to <paramref name="remote_host"/>:<paramref name="remote_port"/> as the host sees it.</summary>
		public SSHChannel ForwardPort(ISSHChannelEventReceiver receiver, string remote_host, int remote_port, string originator_host, int originator_port)
		{
			var forwarding = new ForwardedPortLocal(IPAddress.Loopback.ToString(), 0, remote_host, (uint)remote_port);
			client.AddForwardedPort(forwarding);
			forwarding.Start();
			var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			socket.Connect(IPAddress.Loopback, (int)forwarding.BoundPort);
			var channel = new SSHChannel(receiver, new NetworkStream(socket), socket, () => Stop(forwarding), client.ConnectionInfo.Timeout);
			channel.Start();
			return channel;
		}

		/// <summary>
		/// Has the host listen on <paramref name="host"/>:<paramref name="port"/>; each connection made there is offered to
		/// the connection's receiver (<see cref="ISSHConnectionEventReceiver.CheckPortForwardingRequest"/>).
		/// </summary>
		public void ListenForwardedPort(string host, int port)
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var forwarding = new ForwardedPortRemote(IPAddress.Parse(host), (uint)port, IPAddress.Loopback,
			                                         (uint)((IPEndPoint)listener.LocalEndpoint).Port);
			client.AddForwardedPort(forwarding);
			forwarding.Start();
			var channels = new List<SSHChannel>();
			new Thread(() => Accept(listener, host, port, channels)) { IsBackground = true, Name = "SSHConnection" }.Start();
			lock (listeners)
			{
				listeners[host + ":" + port] = () =>
				{
					listener.Stop();
					lock (channels)
					{
						channels.ForEach(c => c.Close());
					}
					Stop(forwarding);
				};
			}
		}

		public void CancelForwardedPort(string host, int port)
		{
			Action cancel;
			lock (listeners)
			{
				if (!listeners.TryGetValue(host + ":" + port, out cancel))
				{
					return;
				}
				listeners.Remove(host + ":" + port);
			}
			cancel();
		}

		public void Disconnect(string msg)
		{
			closed = true;
			List<Action> cancels;
			lock (listeners)
			{
				cancels = new List<Action>(listeners.Values);
				listeners.Clear();
			}
			cancels.ForEach(c => c());
			client.Disconnect();
		}

		public void Close()
		{
			closed = true;
			client.Dispose();
		}

		private void Accept(TcpListener listener, string host, int port, List<SSHChannel> channels)
		{
			while (true)
			{
				Socket socket;
				try
				{
					socket = listener.AcceptSocket();
				}
				catch (Exception)
				{
					return;
				}
				var originator = (IPEndPoint)socket.RemoteEndPoint;
				var result = receiver.CheckPortForwardingRequest(host, port, originator.Address.ToString(), originator.Port);
				if (!result.allowed)
				{
					socket.Close();
					continue;
				}
				var channel = new SSHChannel(result.channel, new NetworkStream(socket), socket, null, client.ConnectionInfo.Timeout);
				lock (channels)
				{
					channels.Add(channel);
				}
				receiver.EstablishPortforwarding(result.channel, channel);
				channel.Start();
			}
		}

		private void Stop(ForwardedPort forwarding)
		{
			try
			{
				forwarding.Stop();
			}
			finally
			{
				client.RemoveForwardedPort(forwarding);
			}
		}
	}
}
