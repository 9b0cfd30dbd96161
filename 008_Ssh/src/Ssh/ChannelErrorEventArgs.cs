/*
 * Carries the exception reported when an SSH channel fails to ChannelError subscribers.
 */
using System;

namespace Zalvitec.Ssh
{
	public class ChannelErrorEventArgs : EventArgs
	{
		private readonly Exception error;

		public ChannelErrorEventArgs(Exception error)
		{
			this.error = error;
		}

		public Exception Error
		{
			get { return error; }
		}
	}
}
