using System.IO;

namespace Zalvitec.Ssh
{
	/// <summary>
	/// Writes what arrives on an SSH channel into a stream.
	/// </summary>
	internal class GranadosSshChannelStreamReader : GranadosSshChannelEventReceiver
	{
		private readonly Stream target;

		public GranadosSshChannelStreamReader(Stream target)
		{
			this.target = target;
		}

		/// <summary>
		/// Each chunk goes straight to the target without buffering. A throwing target fails this
		/// callback.
		/// </summary>
		protected override void OnData(byte[] data, int offset, int length)
		{
			target.Write(data, offset, length);
		}
	}
}
