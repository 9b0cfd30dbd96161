/*
 * Defines the application's own exception type, derived from ApplicationException, with the
 * standard constructors for no message, a message, a message with an inner cause, and
 * deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Dravelin.Valmezo.Client.Common.Exceptions
{
    [Serializable]
    class HmbException : ApplicationException
    {
        public HmbException()
            : base()
        {
            
        }

        public HmbException(String message)
            : base(message)
        {
        }

        public HmbException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// This constructor rebuilds the exception from serialized data; [Serializable] alone does
        /// not give a type this constructor.
        /// </summary>
        public HmbException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

    }
}
