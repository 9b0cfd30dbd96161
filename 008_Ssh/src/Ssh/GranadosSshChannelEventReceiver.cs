/*
 * Turns the SSH library's channel callback interface into .NET events and a blocking readiness
 * wait. Library callbacks arrive through explicit interface methods that forward to protected
 * virtual On* methods. Those methods raise Ready, Closed, EndOfFile or ChannelError, and
 * subclasses override them; incoming data is dropped here unless OnData is overridden. A
 * manual-reset event latches readiness, so WaitUntilReady returns at once for callers that arrive
 * after the channel has opened.
 */
using System;
using System.Threading;
using Routrek.SSHC;

namespace Zalvitec.Ssh
{
	public class GranadosSshChannelEventReceiver : ISSHChannelEventReceiver, IDisposable
	{
		/// <summary>
		/// Stays signalled once set, so every later waiter passes straight through; it is null
		/// after Dispose.
		/// </summary>
		private ManualResetEvent channelIsReady;

		public GranadosSshChannelEventReceiver()
		{
			channelIsReady = new ManualResetEvent(false);
		}

		~GranadosSshChannelEventReceiver()
		{
			Dispose(false);
		}

		public event EventHandler Ready;
		public event EventHandler Closed;
		public event EventHandler EndOfFile;
		public event EventHandler<ChannelErrorEventArgs> ChannelError;

		/// <summary>
		/// Throws TimeoutException if the channel is not ready in time; a timeout of -1 waits
		/// indefinitely.
		/// </summary>
		public void WaitUntilReady(int millisecondsTimeout)
		{
			if (!channelIsReady.WaitOne(millisecondsTimeout, false))
			{
				throw new TimeoutException("Timed out waiting for SSH channel to become ready");
			}
		}

		protected virtual void OnChannelEOF()
		{
			if (EndOfFile != null)
			{
				EndOfFile(this, new EventArgs());
			}
		}

		protected virtual void OnChannelClosed()
		{
			if (Closed != null)
			{
				Closed(this, new EventArgs());
			}
		}

		protected virtual void OnData(byte[] data, int offset, int length)
		{}

		/// <summary>
		/// The handle is set before Ready fires, so a Ready handler that calls WaitUntilReady does
		/// not block.
		/// </summary>
		protected virtual void OnChannelReady()
		{
			channelIsReady.Set();
			if (Ready != null)
			{
				Ready(this, new EventArgs());
			}
		}

		protected virtual void OnChannelError(ChannelErrorEventArgs args)
		{
			if (ChannelError != null)
			{
				ChannelError(this, args);
			}
		}

		void ISSHChannelEventReceiver.OnData(byte[] data, int offset, int length)
		{
			OnData(data, offset, length);
		}

		void ISSHChannelEventReceiver.OnExtendedData(int type, byte[] data)
		{}

		void ISSHChannelEventReceiver.OnChannelClosed()
		{
			OnChannelClosed();
		}

		void ISSHChannelEventReceiver.OnChannelEOF()
		{
			OnChannelEOF();
		}

		void ISSHChannelEventReceiver.OnChannelError(Exception error, string msg)
		{
			OnChannelError(new ChannelErrorEventArgs(error));
		}

		void ISSHChannelEventReceiver.OnChannelReady()
		{
			OnChannelReady();
		}

		void ISSHChannelEventReceiver.OnMiscPacket(byte packet_type, byte[] data, int offset, int length)
		{}

		#region IDisposable Members

		public void Dispose()
		{
			GC.SuppressFinalize(this);
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (channelIsReady != null)
				{
					// Signal the channel is ready to cleanup any eventual lingering reader.
					channelIsReady.Set();
					channelIsReady.Close();
				}
			}
			channelIsReady = null;
		}

		#endregion
	}
}
