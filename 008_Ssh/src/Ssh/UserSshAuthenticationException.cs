/*
 * Authentication failure for a named SSH user; the message comes from a resource format string
 * with the user name filled in.
 */
using System;
using Zalvitec.Ssh.Properties;

namespace Zalvitec.Ssh
{
	[Serializable]
	public class UserSshAuthenticationException : Exception
	{
		public UserSshAuthenticationException(string user)
			: this(user, null)
		{}

		public UserSshAuthenticationException(string user, Exception innerException)
			: base(string.Format(Resources.ErrorAuthenticationException, user), innerException)
		{}
	}
}
