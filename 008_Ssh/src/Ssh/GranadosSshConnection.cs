/*
 * Runs one password-authenticated SSH2 session with an interactive shell channel, and moves bytes
 * through forwarded loopback ports. Open must run first: it connects the socket, the SSH
 * connection and the shell, and routes their close and end-of-file events to Close. Execute writes
 * a command line to the shell and reads the reply through the shared text reader until a caller's
 * pattern matches. The stream methods run a python one-liner on the remote host and carry the data
 * over a port forwarding, in either direction.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading;
using Routrek.SSHC;
using Zalvitec.Ssh.Properties;
using Zalvitec.Unix;

namespace Zalvitec.Ssh
{
	internal class GranadosSshConnection : IDisposable
	{
		private readonly string host;
		private readonly string password;
		private readonly int port;
		private readonly string user;
		private SSHChannel channel;
		private GranadosSshChannelTextReader channelTextReader;
		private SSHConnection connection;
		private GranadosSshConnectionEventReceiver connectionEventReceiver;
		/// <summary>
		/// True only after the shell channel reports ready, which may come after Open returns;
		/// Close clears it.
		/// </summary>
		private bool isConnected;
		private EndPoint localEndPoint;
		private Socket socket;

		public GranadosSshConnection(string host, string user, string password, int port)
		{
			this.host = host;
			this.user = user;
			this.password = password;
			this.port = port;
		}

		#region IDisposable Members

		public void Dispose()
		{
			GC.SuppressFinalize(this);
			Dispose(true);
		}

		#endregion

		public string Password
		{
			get { return password; }
		}

		public virtual bool Connected
		{
			get { return isConnected; }
		}

		public EndPoint LocalEndPoint
		{
			get { return localEndPoint; }
		}

		public string Host
		{
			get { return host; }
		}

		public string User
		{
			get { return user; }
		}

		public int Port
		{
			get { return port; }
		}

		public event EventHandler Disconnected;

		~GranadosSshConnection()
		{
			Dispose(false);
		}

		/// <summary>
		/// Waits up to 15 seconds for the shell to be ready, then sends the line as ASCII with a
		/// trailing newline; no reply is read.
		/// </summary>
		public virtual void Execute(string command)
		{
			channelTextReader.WaitUntilReady(15000);
			if (!command.EndsWith("\n"))
			{
				command += "\n";
			}
			channel.Transmit(System.Text.Encoding.ASCII.GetBytes(command));
		}

		/// <summary>
		/// If the calling thread is interrupted or aborted mid-command, the whole connection is
		/// closed before the exception is rethrown; output receives the text buffered so far.
		/// </summary>
		public virtual string Execute(string command, Regex endOfOutput, int millisecondsTimeout, ref string output)
		{
			try
			{
				Execute(command);
				return Read(endOfOutput, millisecondsTimeout, ref output);
			}
			catch (ThreadInterruptedException)
			{
				Close();
				throw;
			}
			catch (ThreadAbortException)
			{
				Close();
				throw;
			}
		}

		public virtual string Execute(string command, Regex endOfOutput, int millisecondsTimeout)
		{
			try
			{
				Execute(command);
				return Read(endOfOutput, millisecondsTimeout);
			}
			catch (ThreadInterruptedException)
			{
				Close();
				throw;
			}
			catch (ThreadAbortException)
			{
				Close();
				throw;
			}
		}

		public virtual string Read(Regex endOfOutput, int millisecondsTimeout, ref string output)
		{
			return channelTextReader.Read(endOfOutput, millisecondsTimeout, ref output);
		}

		public virtual string Read(Regex endOfOutput, int millisecondsTimeout)
		{
			return channelTextReader.Read(endOfOutput, millisecondsTimeout);
		}

		/// <summary>
		/// Known error phrases are tested in order and mapped to exceptions. With
		/// raiseErrorIfNotEmpty, any other text that is not all whitespace becomes a
		/// ShellCommandException. Example: "rm: x: Permission denied" throws SecurityException.
		/// </summary>
		private static void HandleErrors(string feedback, bool raiseErrorIfNotEmpty)
		{
			if (feedback.IndexOf("No such file or directory") > -1)
			{
				throw new Zalvitec.Unix.Shell.NoSuchFileOrDirectoryException();
			}
			if (feedback.IndexOf("No space left on device") > -1)
			{
				throw new NoSpaceLeftOnDeviceException();
			}
			if (feedback.IndexOf("Permission denied") > -1)
			{
				throw new SecurityException();
			}
			if (feedback.IndexOf("Connection refused") > -1)
			{
				throw new SecurityException();
			}
			if (raiseErrorIfNotEmpty && feedback.TrimStart().Length > 0)
			{
				throw new Zalvitec.Unix.Shell.ShellCommandException(feedback);
			}
		}

		/// <summary>
		/// Asks the server to forward connections on its loopback port back here, then runs a
		/// python script built from remotePath and port. Each forwarded connection gets a stream
		/// reader that writes into target. The call waits with no timeout for the script's tally
		/// line.
		/// </summary>
		public virtual string ReceiveStream(string remotePath, int port, Stream target)
		{
			using (var t = new Tracer())
			{
				EventHandler<EstablishingPortForwardingEventArgs> establishPortForwardingHandler;
				EventHandler<PortForwardingRequestedEventArgs> portForwardingRequestedHandler;

				{
					SSHChannel initiatorChannel = null;
					establishPortForwardingHandler = delegate(object sender, EstablishingPortForwardingEventArgs args)
					                                 { initiatorChannel = args.Channel; };
					portForwardingRequestedHandler = delegate(object sender, PortForwardingRequestedEventArgs args)
					                                 	{
					                                 		var receiver = new GranadosSshChannelStreamReader(target);

					                                 		// When the incoming data ends, EOF is sent back on
					                                 		// the initiating channel.
					                                 		receiver.EndOfFile += delegate { initiatorChannel.SendEOF(); };

					                                 		args.Allow = true;
					                                 		args.Receiver = receiver;
					                                 	};
				}

				connectionEventReceiver.EstablishingPortForwarding += establishPortForwardingHandler;
				connectionEventReceiver.PortForwardingRequested += portForwardingRequestedHandler;

				try
				{
					connection.ListenForwardedPort("127.0.0.1", port);
					var script = string.Format(Resources.ScriptFileDataToLocalPort, remotePath, port);
					var command = string.Format("python -c {0}", QuoteShellArgument(script));

					// For the line "read(1024), sent(1024)", group r is 1024; it must equal
					// target.Length or a SocketException is thrown.
					var countExtractor = new Regex(@"read\((?<r>\d+)\), sent\(\d+\)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
					var stdOut = string.Empty;
					var feedback = Execute(command, countExtractor, -1, ref stdOut);
					HandleErrors(feedback, false);
					var match = countExtractor.Match(feedback);
					var bytesRead = int.Parse(match.Groups["r"].Value);
					if (bytesRead != target.Length)
					{
						throw new SocketException();
					}
					return feedback;
				}
				finally
				{
					// Runs even on failure, so handlers do not pile up and the server stops
					// listening on the port.
					connectionEventReceiver.EstablishingPortForwarding -= establishPortForwardingHandler;
					connectionEventReceiver.PortForwardingRequested -= portForwardingRequestedHandler;
					connection.CancelForwardedPort("127.0.0.1", port);
				}
			}
		}

		/// <summary>
		/// Forwards to the server's loopback remotePort, writes the whole stream from position 0,
		/// sends EOF to mark the end, and always closes the channel.
		/// </summary>
		public virtual void SendStreamToPort(Stream stream, int remotePort)
		{
			using (var t = new Tracer())
			{
				t.WriteLine("stream length = {0}", stream.Length);
				t.WriteLine("remote port = {0}", remotePort);
				var channel = CreatePortForwardingChannel(remotePort);
				try
				{
					TransmitStream(channel, stream);
					channel.SendEOF();
				}
				finally
				{
					channel.Close();
				}
			}
		}

		public virtual void CaptureStreamToFile(string path, int remotePort, bool append)
		{
			using (var t = new Tracer())
			{
				// The script gets the path, a Python True/False for append, and the port; the read
				// waits 10 seconds for a listening line or a zero-count tally.
				var script = string.Format(Resources.ScriptLocalPortDataToFile, path, append ? "True" : "False", remotePort);
				var command = string.Format("python -c {0}", QuoteShellArgument(script));

				t.WriteLine("Capturing port data with [{0}]", command);
				var stdOut = string.Empty;
				var feedback = Execute(command,
				                       new Regex(string.Format("(?:listening on port {0}|received\\(0\\), written\\(0\\))", remotePort),
				                                 RegexOptions.IgnoreCase),
				                       10 * 1000,
				                       ref stdOut);
				// Returning normally means the listening line was seen; every other outcome
				// throws, and "Address already in use" is raised with that socket error code.
				if (feedback.IndexOf("listening on") > -1)
				{
					t.WriteLine("I'm listening for port data");
				}
				else if (feedback.IndexOf("Address already in use") > -1)
				{
					throw new SocketException((int)SocketError.AddressAlreadyInUse);
				}
				else if (NoSpaceLeftOnDeviceException.IsMatch(feedback))
				{
					t.WriteLine("Could not open {0} for writing!", path);
					throw new NoSpaceLeftOnDeviceException();
				}
				else
				{
					t.WriteLine("Something unexpected happened and the output is [{0}], I'm going to throw it", feedback);
					throw new Zalvitec.Unix.Shell.ShellCommandException(feedback);
				}
			}
		}

		/// <summary>
		/// Single-quotes the value and turns each embedded quote into '\'', so it's becomes
		/// 'it'\''s' for the shell.
		/// </summary>
		private static string QuoteShellArgument(string value)
		{
			return "'" + value.Replace("'", "'\\''") + "'";
		}

		protected SSHChannel CreatePortForwardingChannel(int remotePort)
		{
			var receiver = new GranadosSshChannelEventReceiver();
			var channel = connection.ForwardPort(receiver, "127.0.0.1", remotePort, "127.0.0.1", 0);
			receiver.WaitUntilReady(10000);
			return channel;
		}

		/// <summary>
		/// Sends 64 KiB chunks starting at position 0 and rewinds in finally, which leaves the
		/// stream at 0 even after a failed transmit; the stream must be seekable.
		/// </summary>
		protected static void TransmitStream(SSHChannel channel, Stream stream)
		{
			using (var t = new Tracer())
			{
				try
				{
					stream.Position = 0;
					var buffer = new byte[65536];
					var length = 0;
					while ((length = stream.Read(buffer, 0, buffer.Length)) > 0)
					{
						channel.Transmit(buffer, 0, length);
					}
				}
				finally
				{
					stream.Position = 0;
				}
			}
		}

		public virtual void Open()
		{
			using (var t = new Tracer())
			{
				t.WriteLine("openning an SSH connection to {0}@{1}:{2}", User, Host, Port);

				var parameter = new SSHConnectionParameter
				                	{
				                		UserName = User,
				                		Password = Password,
				                		Protocol = SSHProtocol.SSH2,
				                		AuthenticationType = AuthenticationType.Password,
				                		WindowSize = 4096,
				                		CheckMACError = true,
				                		TerminalName = "ansi"
				                	};

				IPAddress address;
				// A literal address is used as is; otherwise the first DNS result is taken, and
				// the socket uses that address's family.
				try
				{
					t.WriteLine("assuming {0} is an IP address", Host);
					address = IPAddress.Parse(Host);
				}
				catch (FormatException)
				{
					t.WriteLine("turns out it wasn't an IP address, resolving DNS name...");
					address = Dns.GetHostEntry(Host).AddressList[0];
					t.WriteLine("Host {0} is associated with {1}", Host, address);
				}

				socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
				socket.Connect(new IPEndPoint(address, Port));
				t.WriteLine("socket connected.");

				localEndPoint = socket.LocalEndPoint;

				connectionEventReceiver = new GranadosSshConnectionEventReceiver();
				// Server close, shell close and shell end-of-file all end the session through
				// Close.
				connectionEventReceiver.Closed += (c, e) => Close();

				connection = SSHConnection.Connect(parameter, connectionEventReceiver, socket);
				t.WriteLine("SSH connection created.");

				channelTextReader = new GranadosSshChannelTextReader();
				channelTextReader.Closed += (c, e) => Close();
				channelTextReader.EndOfFile += (c, e) => Close();
				channelTextReader.Ready += (c, e) => isConnected = true;

				channel = connection.OpenShell(channelTextReader);
				t.WriteLine("Shell SSH channel created.");
			}
		}

		/// <summary>
		/// Each resource is released and nulled so later calls skip it, and socket close errors are
		/// ignored so teardown finishes. Disconnected is still raised on every call, asynchronously
		/// through BeginInvoke.
		/// </summary>
		public virtual void Close()
		{
			if (channel != null)
			{
				channel.Close();
				channel = null;
			}
			if (connection != null)
			{
				connection.Disconnect(string.Empty);
				connection.Close();
				connection = null;
			}
			if (socket != null)
			{
				try
				{
					socket.Close();
				}
				catch (SocketException)
				{}
				socket = null;
			}
			isConnected = false;
			if (Disconnected != null)
			{
				Disconnected.BeginInvoke(this, new EventArgs(), null, null);
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Close();
			}
		}
	}
}
