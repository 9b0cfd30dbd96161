namespace Dravelin.Transport.Sftp
{
	/// <summary>
	/// A file open on the agent daemon.
	/// </summary>
	public partial class SftpFile
	{
		/// <summary>
		/// The file's size in bytes.
		/// </summary>
		public unsafe ulong GetSize()
		{
			ulong size = 0;
			lastError = NativeMethods.SftpGetFileSize(fileHandle, &size);
			return size;
		}

		/// <summary>
		/// Reads from the file's position on.
		/// </summary>
		/// <param name="buffer">buffer</param>
		/// <param name="length">bytes to read</param>
		/// <returns>bytes read (fewer only at the end of the file), or -1 on failure</returns>
		public unsafe int ReadFile(byte[] buffer, int length)
		{
			int done = 0;
			uint error = NativeMethods.SftpReadFile(fileHandle, buffer, length, &done);
			lastError = error;
			if (error != 0)
			{
				return -1;
			}
			return done;
		}
	}
}
