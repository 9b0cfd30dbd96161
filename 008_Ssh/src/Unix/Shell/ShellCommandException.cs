/*
 * Exception for a failed shell command. Messages are trimmed before being stored, so surrounding
 * whitespace or newlines from command output are dropped, and a null message throws
 * NullReferenceException.
 */
using System;

namespace Zalvitec.Unix.Shell
{
    [Serializable]
    public class ShellCommandException : Exception
    {
        public ShellCommandException(string message)
            : base(message.Trim())
        {
        }

        public ShellCommandException(string message, Exception inner)
            : base(message.Trim(), inner)
        {
        }

        protected ShellCommandException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

    }
}
