/*
 * Wraps a native SFTP library for managed callers. NativeMethods declares the unmanaged entry
 * points, and SftpClient, SftpFile and SftpDir expose connection, file-handle and
 * directory-listing operations on top of them. The wrappers treat a native uint status of zero as
 * success, store the status in a lastError field readable through LastError(), and return a bool.
 * SftpClient keeps a connected flag and a current remote path that relative names are joined onto.
 * SftpDir owns an entry array and hands out an SftpDirEnumerator over it.
 */
using System.Collections;
using System.Resources;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using Microsoft.VisualC;
using Microsoft.Win32;

/// <summary>
/// Unmanaged entry points whose status results come back unchanged because of PreserveSig. The
/// wrappers below compare each uint status against zero, so a nonzero value is kept as an error
/// code rather than thrown.
/// </summary>
internal static class NativeMethods
{
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint SftpGetFilePos(void* file, long* position);
	[SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public unsafe static extern uint SftpGetVersion(sftp_conn* conn, uint* version);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern void xfree(void* memory);
	[SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public unsafe static extern uint SftpSetFileSize(void* file, ulong size);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint SftpReadFile(void* file, void* buffer, uint length, ulong offset, uint* done);
	[SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public unsafe static extern uint SftpMakePath(char* param0, char* param1, char* param2, char* param3, char* param4, uint param5, char** param6);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint SftpCloseFile(void* file, uint flags);
	[MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity, DllImport("msvcrt", CallingConvention=CallingConvention.Cdecl, EntryPoint="??3@YAXPAX@Z", SetLastError=true)]
	public unsafe static extern void delete(void* memory);
	[MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity, DllImport("msvcrt", CallingConvention=CallingConvention.Cdecl, EntryPoint="??2@YAPAXI@Z", SetLastError=true)]
	public unsafe static extern void* @new(uint size);
	[SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public unsafe static extern uint SftpWriteFile(void* file, void* buffer, uint length, ulong offset, uint* done);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint SftpSetFilePos(void* file, long offset, uint move, long* position);
	/// <summary>
	/// The final argument is marshalled as a one-byte bool. On success the new connection pointer
	/// is written through the conn out-parameter.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint SftpOpenConnection(
		char* host,
		char* login,
		char* pass,
		char* port,
		sftp_conn** conn,
		[MarshalAs(UnmanagedType.U1)] bool param5);

	/// <summary>
	/// C runtime conversion of a multibyte string into a wide-character buffer of sizeInWords
	/// characters. The number of characters converted is written through the converted pointer.
	/// </summary>
	[DllImport("msvcrt", CallingConvention=CallingConvention.Cdecl, EntryPoint="mbstowcs_s", SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	public unsafe static extern int mbstowcs_s(uint* converted, char* wcstr, uint sizeInWords, sbyte* mbstr, uint count);

	/// <summary>
	/// Fills entries with a native array of directory-entry pointers for path, in the same shape as
	/// SftpReadDir.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint SftpLReadDir(sftp_conn* conn, char* path, SFTP_DIRENT*** entries);

	[SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public unsafe static extern uint SftpSendOpenFile(sftp_conn* conn, char* path, uint access, sftpHandle** handle);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint SftpCloseConnection(sftp_conn* conn);

	[SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public unsafe static extern uint SftpRemoveDir(sftp_conn* conn, char* path);

	/// <summary>
	/// Blocks the calling thread for the given number of milliseconds.
	/// </summary>
	[DllImport("kernel32", CallingConvention=CallingConvention.StdCall, EntryPoint="Sleep", SetLastError=true), SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void Sleep(uint milliseconds);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint SftpGetStat(sftp_conn* conn, char* path, Attrib* attributes);

	[SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public unsafe static extern uint SftpReadDir(sftp_conn* conn, char* path, SFTP_DIRENT*** entries);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint SftpRemoveFile(sftp_conn* conn, char* path);

	[SuppressUnmanagedCodeSecurity, MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public unsafe static extern uint SftpGetFileSize(void* file, ulong* size);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint SftpCreateDir(sftp_conn* conn, char* path);
}

namespace Dravelin.Transport.Sftp
{
	public class SftpVersion
	{
		/// <summary>
		/// Library version, set to 1.18 by the static constructor.
		/// </summary>
		public static ushort majorVersion;
		public static ushort minorVersion;

		static SftpVersion()
		{
			minorVersion = 18;
			majorVersion = 1;
		}
	}

	public class SftpMove
	{
		/// <summary>
		/// Seek origins: from the start of the file, from the current position, or from the end.
		/// </summary>
		public static uint MOVE_BEGIN = 0;
		public static uint MOVE_CURRENT = 1;
		public static uint MOVE_END = 2;
	}

	public partial class SftpFile
	{
		/// <summary>
		/// Native handle supplied by the creator. Every method of this class passes it to the
		/// native library unchanged.
		/// </summary>
		private unsafe sftpHandle* fileHandle;
		/// <summary>
		/// Status of the most recent native call made through this object. It stays zero until the
		/// first call.
		/// </summary>
		private uint lastError;

		public unsafe SftpFile(sftpHandle* fileHandle)
		{
			this.fileHandle = fileHandle;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool SetSize(ulong size)
		{
			uint error = NativeMethods.SftpSetFileSize(@fileHandle, size);
			lastError = error;
			// Zero status means the native resize succeeded. Any other value is kept in lastError
			// for the caller.
			return error == 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Close()
		{
			// Passes zero as the close flags. The handle pointer is kept afterwards, so it should
			// not be used again once Close has run.
			uint error = NativeMethods.SftpCloseFile(@fileHandle, 0);
			lastError = error;
			return error == 0;
		}

		public unsafe string GetFileName()
		{
			// Reads a wide-string pointer stored four bytes into the native handle and copies that
			// string into a new managed string.
			return new string(*(char**)((byte*)fileHandle + 4));
		}

		public uint LastError()
		{
			return lastError;
		}
	}

	/// <summary>
	/// SSH_FXP_NAME_DIR and SSH_FXP_NAME_OTHER are aliases that share the values of Dir (1) and
	/// Link (2).
	/// </summary>
	public enum SftpDirEntryType
	{
		ENTRY_UNKN = 10,
		Link = 2,
		Dir = 1,
		File = 0,
		SSH_FXP_NAME_DIR = Dir,
		SSH_FXP_NAME_OTHER = Link
	}

	public class SftpDirEntry
	{
		public string entry;
		public SftpDirEntryType type;
		public SftpDirEntryType extType;
	}

	internal class SftpDirEnumerator : IEnumerator
	{
		private SftpDirEntry[] dirEntries;
		/// <summary>
		/// Starts at -1, so the first MoveNext lands on index 0.
		/// </summary>
		private int currentIndex;

		public SftpDirEnumerator(SftpDirEntry[] dirEntries)
		{
			this.dirEntries = dirEntries;
			Reset();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool MoveNext()
		{
			int index = currentIndex + 1;
			currentIndex = index;
			// Increments even past the end. With two entries, successive calls return true, true,
			// false, false.
			return index < dirEntries.Length;
		}

		public virtual void Reset()
		{
			currentIndex = -1;
		}

		public virtual object Current
		{
			get
			{
				// Outside 0..Length-1, for example before the first MoveNext or after the last,
				// this returns null instead of throwing.
				if ((currentIndex < dirEntries.LongLength) && (currentIndex >= 0))
				{
					return dirEntries[currentIndex];
				}
				return null;
			}
		}
	}

	public class SftpDir : IEnumerable
	{
		private SftpDirEntry[] dirEntries;
		private int size;

		public int Count()
		{
			return size;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool SetSize(int newSize)
		{
			int index;
			dirEntries = new SftpDirEntry[newSize];
			if (dirEntries == null)
			{
				return false;
			}
			index = 0;
			if (0 < newSize)
			{
				do
				{
					dirEntries[index] = new SftpDirEntry();
					index = index + 1;
				}
				while (index < newSize);
			}
			size = newSize;
			return true;
		}

		public SftpDirEntry Get(int index)
		{
			// An index out of range returns null. For example, Get(3) on a size-3 directory
			// returns null.
			if ((index < size) && (index >= 0))
			{
				return dirEntries[index];
			}
			return null;
		}

		public virtual IEnumerator GetEnumerator()
		{
			// The enumerator reads this array directly, so SetSize must have run first. A later
			// SetSize does not affect enumerators already created.
			return new SftpDirEnumerator(dirEntries);
		}
	}

	public class SftpAccess
	{
		public static uint FILE_READ;
		public static uint FILE_WRITE;

		static SftpAccess()
		{
			FILE_WRITE = 2;
			FILE_READ = 1;
		}
	}

	public partial class SftpClient
	{
		private unsafe sftp_conn* sftpConnection;
		private string currentPath;
		/// <summary>
		/// Gates ChangeDir and GetCurrentDir, and decides whether Disconnect calls into native
		/// code.
		/// </summary>
		private bool isConnected;
		private string host;
		private string login;
		private string passw;
		private string port;
		private uint lastError;

		public unsafe SftpClient()
		{
			isConnected = false;
			sftpConnection = null;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Disconnect()
		{
			// Disconnecting when already disconnected succeeds without any native call.
			if (!isConnected)
			{
				return true;
			}
			uint error;
			sftp_conn* conn = sftpConnection;
			if (conn == null)
			{
				return false;
			}
			// The flag is cleared before the native close, so the client counts as disconnected
			// even when the close returns an error.
			isConnected = false;
			error = NativeMethods.SftpCloseConnection(conn);
			lastError = error;
			return error == 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool ChangeDir(string path)
		{
			if (isConnected)
			{
				// path must be non-empty, since its first character is read. A leading '/' makes
				// it absolute and replaces the current path.
				if (path[0] == '/')
				{
					currentPath = path;
				}
				else
				{
					// A relative path is joined with a single '/': "/home" or "/home/" plus "docs"
					// both give "/home/docs". Segments such as ".." are appended unchanged.
					if (currentPath[currentPath.Length - 1] != '/')
					{
						currentPath = currentPath + '/';
					}
					currentPath = currentPath + path;
				}
				return true;
			}
			return false;
		}

		public string GetCurrentDir()
		{
			if (isConnected)
			{
				return currentPath;
			}
			return null;
		}

		public SftpDir ListDir()
		{
			// Lists the directory that ChangeDir last set.
			return ListDir(currentPath);
		}

		public uint LastError()
		{
			return lastError;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool FileExists(string fileName)
		{
			// Access value zero means neither FILE_READ nor FILE_WRITE is requested. A non-null
			// result counts as existence, and the handle is closed straight away so it is not left
			// open.
			SftpFile sftpFile = OpenFile(fileName, 0);
			if (sftpFile != null)
			{
				sftpFile.Close();
				return true;
			}
			return false;
		}
	}

	public partial class SftpPathHelper
	{
	}
}
