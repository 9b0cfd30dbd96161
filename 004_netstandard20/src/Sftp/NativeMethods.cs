// Stands in for the native SFTP layer of Dravelin.Transport: the Sftp* C functions (a port of OpenSSH's
// sftp-client) that were compiled into the original mixed-mode assembly and are not in the tree. It hands on
// to SSH.NET. SftpClient and SftpFile (namespace Dravelin.Transport.Sftp) find this class before the global
// NativeMethods of Transftp.cs, whose body-less externs have no code to run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Renci.SshNet.Common;
using Renci.SshNet.Sftp;
using Ssh = Renci.SshNet;

#region Native structures

/// <summary>
/// A connection of the SFTP layer: holds the SSH.NET client.
/// </summary>
public struct sftp_conn
{
	/// <summary>
	/// GCHandle to the client, which keeps it alive while only native memory refers to it; freed in
	/// SftpCloseConnection.
	/// </summary>
	internal IntPtr client;

	internal Ssh.SftpClient Client
	{
		get { return (Ssh.SftpClient)GCHandle.FromIntPtr(client).Target; }
	}
}

/// <summary>
/// An open file of the SFTP layer. Its file name stands at offset 4, where <c>SftpFile.GetFileName</c> reads it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4)]
public unsafe struct sftpHandle
{
	internal uint access;
	/// <summary>
	/// Keep access first: with Pack = 4 this field is at offset 4, where SftpFile.GetFileName reads
	/// it.
	/// </summary>
	internal char* fileName;
	internal IntPtr stream;

	internal SftpFileStream Stream
	{
		get { return (SftpFileStream)GCHandle.FromIntPtr(stream).Target; }
	}
}

/// <summary>
/// A directory entry of the native layer; named only by the native declarations.
/// </summary>
public struct SFTP_DIRENT
{
}

/// <summary>
/// File attributes of the native layer; named only by the native declarations.
/// </summary>
public struct Attrib
{
}

#endregion

namespace Dravelin.Transport.Sftp
{
	/// <summary>
	/// The SFTP layer's functions, over SSH.NET. Each returns 0 or the Win32 error code of the failure.
	/// </summary>
	internal static unsafe class NativeMethods
	{
		#region Connection

		public static uint SftpOpenConnection(string host, string login, string pass, string port, sftp_conn** conn)
		{
			Ssh.SftpClient client = null;
			try
			{
				// int.Parse inside the try, so a port that is not a number also returns an error
				// code (31).
				client = new Ssh.SftpClient(host, int.Parse(port), login, pass);
				client.Connect();
			}
			catch (Exception ex)
			{
				if (client != null)
				{
					client.Dispose();
				}
				// *conn is set only on success, so callers must not close a connection that failed
				// to open.
				return ErrorCode(ex);
			}
			*conn = (sftp_conn*)Marshal.AllocHGlobal(sizeof(sftp_conn));
			(*conn)->client = GCHandle.ToIntPtr(GCHandle.Alloc(client));
			return 0;
		}

		public static uint SftpCloseConnection(sftp_conn* conn)
		{
			// The handle is read out before the native block is freed; conn must not be touched
			// after FreeHGlobal.
			GCHandle handle = GCHandle.FromIntPtr(conn->client);
			Marshal.FreeHGlobal((IntPtr)conn);
			using (Ssh.SftpClient client = (Ssh.SftpClient)handle.Target)
			{
				handle.Free();
				// The client is disposed by the using block even when Disconnect fails; the error
				// code is still returned.
				return Run(client.Disconnect);
			}
		}

		/// <summary>
		/// The daemon's version (major &lt;&lt; 16 | minor): the first two numbers of the software version that
		/// its SSH identification names ("SSH-2.0-OpenSSH_9.2p1 ..." is 9.2); 0 when it names none.
		/// </summary>
		public static uint SftpGetVersion(sftp_conn* conn, uint* version)
		{
			// "SSH-2.0-OpenSSH_9.2p1" gives (9 << 16) | 2 = 589826.
			Match match = Regex.Match(conn->Client.ConnectionInfo.ServerVersion, @"^SSH-[^-]*-\D*(\d+)\.(\d+)");
			*version = match.Success ? (uint.Parse(match.Groups[1].Value) << 16) | uint.Parse(match.Groups[2].Value) : 0;
			return 0;
		}

		#endregion

		#region Directories

		/// <summary>
		/// Lists a folder; each entry tells its own type (as lstat does).
		/// </summary>
		public static uint SftpReadDir(sftp_conn* conn, string path, List<ISftpFile> entries)
		{
			Ssh.SftpClient client = conn->Client;
			return Run(() => entries.AddRange(client.ListDirectory(path)));
		}

		/// <summary>
		/// The attributes of what a path leads to, following links (as stat does).
		/// </summary>
		public static uint SftpGetStat(sftp_conn* conn, string path, out SftpFileAttributes attributes)
		{
			Ssh.SftpClient client = conn->Client;
			SftpFileAttributes result = null;
			uint error = Run(() => result = client.GetAttributes(path));
			attributes = result;
			return error;
		}

		public static uint SftpCreateDir(sftp_conn* conn, string path)
		{
			Ssh.SftpClient client = conn->Client;
			return Run(() => client.CreateDirectory(path));
		}

		/// <summary>
		/// Deletes a file, or a link itself: SSH.NET's DeleteFile would follow the link and delete what it leads
		/// to, so the entry is found in its folder and deleted from there.
		/// </summary>
		public static uint SftpRemoveFile(sftp_conn* conn, string path)
		{
			Ssh.SftpClient client = conn->Client;
			int slash = path.LastIndexOf('/');
			// "/a/b.txt" lists "/a", "/b.txt" lists "/", and "b.txt" (slash -1) lists "." and
			// matches the whole path.
			string folder = slash < 0 ? "." : slash == 0 ? "/" : path.Substring(0, slash);
			return Run(() =>
			{
				// Folders are left out, so a folder of that name reports not found (2).
				ISftpFile entry = client.ListDirectory(folder).FirstOrDefault(e => e.Name == path.Substring(slash + 1) && !e.IsDirectory);
				if (entry == null)
				{
					throw new SftpPathNotFoundException(path);
				}
				entry.Delete();
			});
		}

		#endregion

		#region Files

		/// <summary>
		/// Opens an existing file with the <see cref="SftpAccess"/> bits given (none: read).
		/// </summary>
		public static uint SftpSendOpenFile(sftp_conn* conn, string path, uint access, sftpHandle** handle)
		{
			Ssh.SftpClient client = conn->Client;
			// No FILE_WRITE bit reads, even with no bits at all; FILE_WRITE alone writes; both
			// read and write.
			FileAccess fileAccess = (access & SftpAccess.FILE_WRITE) == 0 ? FileAccess.Read
				: (access & SftpAccess.FILE_READ) == 0 ? FileAccess.Write : FileAccess.ReadWrite;
			SftpFileStream stream = null;
			// FileMode.Open: a missing file fails instead of being created, and nothing is
			// allocated.
			uint error = Run(() => stream = client.Open(path, FileMode.Open, fileAccess));
			if (error != 0)
			{
				return error;
			}
			*handle = (sftpHandle*)Marshal.AllocHGlobal(sizeof(sftpHandle));
			(*handle)->access = access;
			(*handle)->fileName = (char*)Marshal.StringToHGlobalUni(path);
			(*handle)->stream = GCHandle.ToIntPtr(GCHandle.Alloc(stream));
			return 0;
		}

		/// <summary>
		/// The native blocks are freed even when disposing the stream fails; the handle is invalid
		/// after this call.
		/// </summary>
		public static uint SftpCloseFile(void* file, uint flags)
		{
			sftpHandle* handle = (sftpHandle*)file;
			GCHandle stream = GCHandle.FromIntPtr(handle->stream);
			Marshal.FreeHGlobal((IntPtr)handle->fileName);
			Marshal.FreeHGlobal((IntPtr)handle);
			uint error = Run(((SftpFileStream)stream.Target).Dispose);
			stream.Free();
			return error;
		}

		public static uint SftpGetFileSize(void* file, ulong* size)
		{
			SftpFileStream stream = ((sftpHandle*)file)->Stream;
			long length = 0;
			// On failure the size written is 0.
			uint error = Run(() => length = stream.Length);
			*size = (ulong)length;
			return error;
		}

		public static uint SftpSetFileSize(void* file, ulong size)
		{
			SftpFileStream stream = ((sftpHandle*)file)->Stream;
			return Run(() => stream.SetLength((long)size));
		}

		/// <summary>
		/// Reads up to <paramref name="length"/> bytes from the file's position on; fewer only at the end.
		/// </summary>
		public static uint SftpReadFile(void* file, byte[] buffer, int length, int* done)
		{
			SftpFileStream stream = ((sftpHandle*)file)->Stream;
			int total = 0;
			uint error = Run(() =>
			{
				int read;
				// A read may return fewer bytes than asked, so the loop goes on until length bytes
				// are in or a read returns 0 at the end; buffer must hold length bytes.
				while (total < length && (read = stream.Read(buffer, total, length - total)) > 0)
				{
					total += read;
				}
			});
			*done = total;
			// On failure done still counts the bytes read before it.
			return error;
		}

		#endregion

		#region Errors

		private static uint Run(Action action)
		{
			try
			{
				action();
				return 0;
			}
			catch (Exception ex)
			{
				// Every exception becomes a code here, so no exception reaches the callers.
				return ErrorCode(ex);
			}
		}

		/// <summary>
		/// The Win32 error code for a failure (callers show it through HRESULT_FROM_WIN32).
		/// </summary>
		private static uint ErrorCode(Exception ex)
		{
			switch (ex)
			{
				case SshAuthenticationException _:
					return 1326;	// ERROR_LOGON_FAILURE
				case SocketException socketException:
					return (uint)socketException.SocketErrorCode;	// WSAE*
				case SftpPathNotFoundException _:
					return 2;	// ERROR_FILE_NOT_FOUND
				case SftpPermissionDeniedException _:
					return 5;	// ERROR_ACCESS_DENIED
				case SshOperationTimeoutException _:
					return 1460;	// ERROR_TIMEOUT
				default:
					return 31;	// ERROR_GEN_FAILURE
			}
		}

		#endregion
	}
}
