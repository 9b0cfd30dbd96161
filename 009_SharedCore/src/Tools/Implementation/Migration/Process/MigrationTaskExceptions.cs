/*
 * Declares the exception type for migration task failures. All four constructors pass their
 * arguments straight to InvException. The runtime calls the SerializationInfo constructor when it
 * deserializes this serializable exception.
 */
using System;
using System.Runtime.Serialization;
using Dravelin.SharedCore.Common;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Process
{
    [Serializable]
    public class MigrationTaskException : InvException
    {
        public MigrationTaskException()
            : base()
        {
        }

        public MigrationTaskException(string message)
            : base(message)
        {
        }

        public MigrationTaskException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public MigrationTaskException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
