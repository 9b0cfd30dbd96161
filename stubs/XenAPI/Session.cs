// Stands in for XenAPI (the XenServer C# SDK): the session with the in-memory XenServer of XenServer.cs.
using System;

namespace XenAPI
{
	/// <summary>
	/// A session with a XenServer: made for an address and port, usable once logged in.
	/// </summary>
	public class Session
	{
		#region Private Fields
		private readonly string host;
		private readonly int port;
		private XenServer server;
		#endregion

		/// <summary>
		/// Initializes a session with the XenServer at https://host:port; nothing is sent before the login.
		/// </summary>
		public Session(string host, int port)
		{
			this.host = host;
			this.port = port;
		}

		/// <summary>
		/// Logs in; fails with SESSION_AUTHENTICATION_FAILED on a wrong user or password, and with a
		/// WebException when no XenServer answers at the address.
		/// </summary>
		public void login_with_password(string username, string password)
		{
			XenServer at = XenServer.At(host);
			if (username != "root" || password != at.Password)
			{
				throw new Failure("SESSION_AUTHENTICATION_FAILED", username, "Authentication failure");
			}
			server = at;
		}

		/// <summary>
		/// Logs out; the session is invalid from then on.
		/// </summary>
		public void logout()
		{
			server = null;
		}

		/// <summary>
		/// The server of the logged-in session; SESSION_INVALID before the login.
		/// </summary>
		internal XenServer Server
		{
			get
			{
				if (server == null)
				{
					throw new Failure("SESSION_INVALID", "https://" + host + ":" + port);
				}
				return server;
			}
		}
	}
}
