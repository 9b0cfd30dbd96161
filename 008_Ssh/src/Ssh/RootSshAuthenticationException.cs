/*
 * Authentication failure whose user name is fixed to root and passed to the base message format.
 */
using System;

namespace Zalvitec.Ssh
{
	[Serializable]
	public class RootSshAuthenticationException : UserSshAuthenticationException
	{
		public RootSshAuthenticationException()
			: base("root")
		{}

		public RootSshAuthenticationException(Exception innerException)
			: base("root", innerException)
		{}
	}
}
