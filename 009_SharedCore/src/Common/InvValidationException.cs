using System;
using System.Runtime.Serialization;

namespace Dravelin.SharedCore.Common
{
    /// <summary>
    /// The exception that is thrown when a validation fails with some known reason.
    /// </summary>
    [Serializable]
    public class InvValidationException : InvException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:InvValidationException"/> class.
        /// 
        /// </summary>
        public InvValidationException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:InvValidationException"/> class with a specified error message.
        /// 
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public InvValidationException(string message)
            : base(message)
        {         
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvValidationException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"></see> that contains contextual information about the source or destination.</param>
        public InvValidationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
