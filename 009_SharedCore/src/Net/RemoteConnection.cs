using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Dravelin.SharedCore.Security;

namespace Dravelin.SharedCore.Net
{
	/// <summary>
	/// A connection to a remote computer's administrative shares (its IPC$) with the computer's cached login,
	/// through which its files are reached by UNC path.
	/// </summary>
	public class RemoteConnection : IDisposable
	{
		#region Native
		/// <summary>
		/// The connection is not remembered and is not restored at the next logon.
		/// </summary>
		private const int ConnectTemporary = 0x4;
		private const int NoError = 0;

		[DllImport("mpr.dll", CharSet = CharSet.Unicode)]
		private static extern int WNetAddConnection2(ref NetResource netResource, string password, string userName, int flags);

		[DllImport("mpr.dll", CharSet = CharSet.Unicode)]
		private static extern int WNetCancelConnection2(string name, int flags, bool force);
		#endregion

		#region Fields
		private readonly InvComputer computer;
		private readonly InvLogin login;
		private bool opened;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteConnection"/> class with the computer's cached login.
		/// </summary>
		/// <param name="computer">The computer.</param>
		public RemoteConnection(InvComputer computer) : this(computer, computer.CachedLogin)
		{
		}

		/// <summary>
		/// login may be null. WNetAddConnection2 then gets no user name or password and connects
		/// with the current user's credentials.
		/// </summary>
		private RemoteConnection(InvComputer computer, InvLogin login)
		{
			this.computer = computer;
			this.login = login;
		}
		#endregion

		#region Methods
		private string IpcName
		{
			// E.g. a RemoteName of \\host gives \\host\IPC$.
			get { return computer.RemoteName + @"\IPC$"; }
		}

		/// <summary>
		/// Opens the connection.
		/// </summary>
		/// <exception cref="Win32Exception">The computer refuses the login (1219: another login is connected to it) or cannot be reached.</exception>
		public void Open()
		{
			NetResource resource = new NetResource();
			resource.Type = ResourceType.Any;
			resource.RemoteName = IpcName;

			int result = WNetAddConnection2(ref resource, login != null ? login.Password : null,
				login != null ? login.Username : null, ConnectTemporary);
			if (result != NoError)
				throw new Win32Exception(result);
			// Set only after success, so Close never cancels a connection this instance did not
			// make.
			opened = true;
		}

		/// <summary>
		/// Closes the connection if this instance opened it.
		/// </summary>
		public void Close()
		{
			if (opened)
			{
				// force is true, so the connection is cancelled even with files open. The result
				// is ignored.
				WNetCancelConnection2(IpcName, 0, true);
				opened = false;
			}
		}

		/// <summary>
		/// Closes the connection.
		/// </summary>
		public void Dispose()
		{
			Close();
		}

		/// <summary>
		/// Checks that the computer accepts the login: opens a connection with it and closes it.
		/// </summary>
		/// <param name="computer">The computer.</param>
		/// <param name="login">The login.</param>
		/// <exception cref="Win32Exception">The computer refuses the login or cannot be reached.</exception>
		public static void CheckLogin(InvComputer computer, InvLogin login)
		{
			// Not wrapped in using: Open throws before opened is set, so after a failure there is
			// nothing to close.
			RemoteConnection connection = new RemoteConnection(computer, login);
			connection.Open();
			connection.Close();
		}
		#endregion
	}
}
