using System;
using System.Runtime.Serialization;
using Dravelin.SharedCore.Common;

namespace Dravelin.Valmezo.Client.Common.Exceptions
{
    /// <summary>
    /// Represent errors that occur during validation operations.
    /// </summary>
    [Serializable]
    class HmbValidationException : HmbException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HmbValidationException"/> class.
        /// </summary>
        public HmbValidationException() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="HmbValidationException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        public HmbValidationException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="HmbValidationException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination. </param>
        public HmbValidationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
