using System.Collections.Generic;
using System.Runtime.InteropServices;
using Renci.SshNet.Sftp;

namespace Dravelin.Transport.Sftp
{
	/// <summary>
	/// Client of the product's agent daemon (SFTP).
	/// </summary>
	public partial class SftpClient
	{
		#region Connection

		/// <summary>
		/// Connects to the daemon and logs in.
		/// </summary>
		/// <param name="host">host name or address</param>
		/// <param name="login">login</param>
		/// <param name="passw">password</param>
		/// <param name="port">port</param>
		/// <returns>true when connected; else the reason is in <see cref="LastError"/></returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Connect(string host, string login, string passw, string port)
		{
			this.host = host;
			this.login = login;
			this.passw = passw;
			this.port = port;
			sftp_conn* conn;
			uint error = NativeMethods.SftpOpenConnection(host, login, passw, port, &conn);
			lastError = error;
			if (error != 0)
			{
				return false;
			}
			sftpConnection = conn;
			currentPath = conn->Client.WorkingDirectory;
			isConnected = true;
			return true;
		}

		/// <summary>
		/// The daemon's version: major version in the high word, minor in the low word.
		/// </summary>
		public unsafe uint GetVersion()
		{
			uint version = 0;
			if (isConnected)
			{
				lastError = NativeMethods.SftpGetVersion(sftpConnection, &version);
			}
			return version;
		}

		#endregion

		#region Directories

		/// <summary>
		/// Lists a folder; links count as the type they lead to.
		/// </summary>
		public SftpDir ListDir(string path)
		{
			return ListDir(path, 0);
		}

		/// <summary>
		/// Lists a folder.
		/// </summary>
		/// <param name="path">folder</param>
		/// <param name="links">non-zero: links count as <see cref="SftpDirEntryType.Link"/>, with the type they
		/// lead to in <see cref="SftpDirEntry.extType"/>; zero: links count as the type they lead to</param>
		/// <returns>the entries, or null on failure</returns>
		public unsafe SftpDir ListDir(string path, int links)
		{
			if (!isConnected)
			{
				return null;
			}
			List<ISftpFile> files = new List<ISftpFile>();
			uint error = NativeMethods.SftpReadDir(sftpConnection, path, files);
			lastError = error;
			if (error != 0)
			{
				return null;
			}
			SftpDir dir = new SftpDir();
			dir.SetSize(files.Count);
			for (int i = 0; i < files.Count; i++)
			{
				SftpDirEntry entry = dir.Get(i);
				entry.entry = files[i].Name;
				entry.type = EntryType(files[i].Attributes);
				entry.extType = entry.type;
				if (entry.type == SftpDirEntryType.Link)
				{
					SftpFileAttributes target;
					entry.extType = NativeMethods.SftpGetStat(sftpConnection, files[i].FullName, out target) == 0
						? EntryType(target) : SftpDirEntryType.ENTRY_UNKN;
				}
				if (links == 0)
				{
					entry.type = entry.extType;
				}
			}
			return dir;
		}

		/// <summary>
		/// Creates a folder.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool CreateDir(string path)
		{
			if (!isConnected)
			{
				return false;
			}
			lastError = NativeMethods.SftpCreateDir(sftpConnection, path);
			return lastError == 0;
		}

		private static SftpDirEntryType EntryType(SftpFileAttributes attributes)
		{
			if (attributes.IsDirectory)
			{
				return SftpDirEntryType.Dir;
			}
			if (attributes.IsSymbolicLink)
			{
				return SftpDirEntryType.Link;
			}
			return attributes.IsRegularFile ? SftpDirEntryType.File : SftpDirEntryType.ENTRY_UNKN;
		}

		#endregion

		#region Files

		/// <summary>
		/// Opens an existing file.
		/// </summary>
		/// <param name="fileName">file</param>
		/// <param name="access"><see cref="SftpAccess"/> bits</param>
		/// <returns>the file, or null on failure</returns>
		public unsafe SftpFile OpenFile(string fileName, uint access)
		{
			if (!isConnected)
			{
				return null;
			}
			sftpHandle* handle;
			uint error = NativeMethods.SftpSendOpenFile(sftpConnection, fileName, access, &handle);
			lastError = error;
			if (error != 0)
			{
				return null;
			}
			return new SftpFile(handle);
		}

		/// <summary>
		/// Deletes a file.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool RemoveFile(string fileName)
		{
			if (!isConnected)
			{
				return false;
			}
			lastError = NativeMethods.SftpRemoveFile(sftpConnection, fileName);
			return lastError == 0;
		}

		#endregion
	}
}
