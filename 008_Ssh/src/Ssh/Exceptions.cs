/*
 * Signals that a given user has no shell access, building its message by inserting the user name
 * into a resource format string.
 */
using System;
using Zalvitec.Ssh.Properties;

namespace Zalvitec.Ssh
{
    [Serializable]
    public class NoShellAccessException : Exception
    {
        public NoShellAccessException(string user)
            : this(user, null) { }

        public NoShellAccessException(string user, Exception innerException)
            : base(string.Format(Resources.ErrorNoShellAccess, user), innerException) { }
    }
}
