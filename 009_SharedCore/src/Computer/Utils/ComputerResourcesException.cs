using System;
using System.Runtime.Serialization;
using Dravelin.SharedCore.Common;

namespace Dravelin.SharedCore.Computer.Utils
{
    /// <summary>
    /// Raised when the resources of a computer cannot be read.
    /// </summary>
    [Serializable]
    public class ComputerResourcesException : InvException
    {
        /// <summary>
        /// The reason for the failure. Its translated text becomes the exception message.
        /// </summary>
        private ComputerResourcesStatus code;

        public ComputerResourcesException(ComputerResourcesStatus code)
            : base(Translator.GetString(code))
        {
            this.code = code;
        }

        /// <summary>
        /// Serialization constructor.
        /// </summary>
        public ComputerResourcesException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Gets the reason.
        /// </summary>
        public ComputerResourcesStatus Code
        {
            get { return this.code; }
        }
    }
}
