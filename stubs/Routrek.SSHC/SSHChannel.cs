// Stand-in for Routrek.SSHC (Granados SSH 1.x): a channel (a shell, or a port forwarding) over SSH.NET.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Routrek.SSHC
{
	/// <summary>
	/// One channel of an <see cref="SSHConnection"/>. A shell channel carries an SSH.NET shell stream; a port forwarding
	/// carries the local socket that SSH.NET forwards. What arrives is handed to the receiver from a reader thread.
	/// </summary>
	public class SSHChannel
	{
		private readonly ISSHChannelEventReceiver receiver;
		private readonly Stream stream;
		private readonly Socket socket;
		private readonly Action closing;
		private readonly TimeSpan timeout;
		private Thread receiving;
		private volatile bool closed;

		internal SSHChannel(ISSHChannelEventReceiver receiver, Stream stream, Socket socket, Action closing, TimeSpan timeout)
		{
			this.receiver = receiver;
			this.stream = stream;
			this.socket = socket;
			this.closing = closing;
			this.timeout = timeout;
		}

		/// <summary>Tells the receiver that the channel is open and starts handing it what arrives.</summary>
		internal void Start()
		{
			receiver.OnChannelReady();
			receiving = new Thread(Receive) { IsBackground = true, Name = "SSHChannel" };
			receiving.Start();
		}

		public void Transmit(byte[] data)
		{
			Transmit(data, 0, data.Length);
		}

		public void Transmit(byte[] data, int offset, int length)
		{
			stream.Write(data, offset, length);
			stream.Flush();
		}

		/// <summary>Ends what this side sends (a port forwarding's socket is shut for sending).</summary>
		public void SendEOF()
		{
			if (socket != null)
			{
				socket.Shutdown(SocketShutdown.Send);
			}
		}

		/// <summary>
		/// Closes the channel. A port forwarding first ends what it sends and waits (at most the connection's timeout) until
		/// SSH.NET has passed on all of it and closed its end: SSH.NET drops what it has not read when the forwarding stops.
		/// </summary>
		public void Close()
		{
			if (closed)
			{
				return;
			}
			closed = true;
			if (socket != null && Thread.CurrentThread != receiving)
			{
				try
				{
					socket.Shutdown(SocketShutdown.Send);
				}
				catch (SocketException)
				{
				}
				receiving.Join(timeout);
			}
			stream.Dispose();
			if (socket != null)
			{
				socket.Close();
			}
			if (closing != null)
			{
				closing();
			}
		}

		private void Receive()
		{
			var buffer = new byte[65536];
			try
			{
				int length;
				while ((length = stream.Read(buffer, 0, buffer.Length)) > 0)
				{
					receiver.OnData(buffer, 0, length);
				}
			}
			catch (Exception e)
			{
				if (!closed)
				{
					receiver.OnChannelError(e, e.Message);
				}
				return;
			}
			if (!closed)
			{
				receiver.OnChannelEOF();
			}
			if (!closed)
			{
				receiver.OnChannelClosed();
			}
		}
	}
}
