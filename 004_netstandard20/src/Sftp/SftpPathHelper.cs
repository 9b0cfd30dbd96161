using System;

namespace Dravelin.Transport.Sftp
{
	/// <summary>
	/// SFTP style paths.
	/// </summary>
	public partial class SftpPathHelper
	{
		/// <summary>
		/// Makes the SFTP style path of a file on the agent daemon: sftp://login:pwd@host[:port]/path, the login and
		/// password escaped as the address's user part.
		/// </summary>
		/// <param name="host">host name or address</param>
		/// <param name="port">port, or null for the default</param>
		/// <param name="login">login</param>
		/// <param name="pwd">password</param>
		/// <param name="path">absolute path of the file</param>
		public static string MakeSftpPath(string host, string port, string login, string pwd, string path)
		{
			return "sftp://" + Uri.EscapeDataString(login) + ":" + Uri.EscapeDataString(pwd) + "@" + host + (port == null ? "" : ":" + port) + path;
		}
	}
}
