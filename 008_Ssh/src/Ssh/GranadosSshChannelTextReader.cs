/*
 * Collects shell channel output as text and lets a caller block until the accumulated text matches
 * an end-of-output pattern. OnData cleans and appends each incoming chunk under a lock and pulses
 * waiters. A channel error is stored and wakes the waiters too. Every read replaces the buffer
 * when it finishes, whether it matched or failed, so each read consumes what arrived before it.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Routrek.SSHC;

namespace Zalvitec.Ssh
{
	internal class GranadosSshChannelTextReader : GranadosSshChannelEventReceiver
	{
		private readonly object bufferLock;

		private StringBuilder buffer;

		private Exception error;

		public GranadosSshChannelTextReader()
		{
			buffer = new StringBuilder();
			bufferLock = new object();
			ChannelError += (sender, e) => { lock (bufferLock) { error = e.Error; Monitor.PulseAll(bufferLock); } };
		}

		/// <summary>
		/// Re-tests the whole buffer after every wake, and the timeout restarts on each wake. It
		/// returns the matched text, or throws the stored channel error or a TimeoutException.
		/// </summary>
		public virtual string Read(Regex endOfOutput, int millisecondTimeout)
		{
			error = null;
			var match = false;
			var output = string.Empty;
			lock (bufferLock)
			{
				while (!(match = endOfOutput.IsMatch(output = buffer.ToString())) && error == null)
				{
					if (!Monitor.Wait(bufferLock, millisecondTimeout))
					{
						error = new TimeoutException("Timed out while waiting for end-of-output");
					}
				}
				buffer = new StringBuilder();
			}
			if (match)
			{
				return output;
			}
			throw error;
		}

		/// <summary>
		/// Same flow as the two-argument Read, but it also copies the buffered text into stdOut.
		/// </summary>
		public virtual string Read(Regex endOfOutput, int millisecondTimeout, ref string stdOut)
		{
			error = null;
			var match = false;
			var output = string.Empty;
			lock (bufferLock)
			{
				while (!(match = endOfOutput.IsMatch(output = buffer.ToString())) && error == null)
				{
					if (!Monitor.Wait(bufferLock, millisecondTimeout))
					{
						error = new TimeoutException("Timed out while waiting for end-of-output");
					}
                    stdOut = buffer.ToString();
				}
				stdOut = output;
				buffer = new StringBuilder();
			}
			if (match)
			{
				return output;
			}
		    throw error;
		}

        protected static string Buffer2String(byte[] data, int offset, int length)
		{
			var output = Encoding.ASCII.GetString(data, offset, length);
			output = output.Replace("\x1B(B\x1B)0", string.Empty);
			// Removes terminal escape sequences so that patterns see plain text.
			output = Regex.Replace(output, @"\x1B\[[0-9;?]*[^0-9;]", string.Empty, RegexOptions.Compiled);
			output = output.Replace('\x000F'.ToString(), string.Empty);
			output = Regex.Replace(output, '\x1B' + "=*", string.Empty, RegexOptions.Compiled);
			return output;
		}

		protected override void OnData(byte[] data, int offset, int length)
		{
			lock (bufferLock)
			{
				buffer.Append(Buffer2String(data, offset, length));
				Monitor.Pulse(bufferLock);
			}
		}
	}
}
