/*
 * Exception type for the mount protocol, offering the usual InvException constructors.
 */
using System;
using System.Runtime.Serialization;
using Dravelin.SharedCore.Common;

namespace Dravelin.SharedCore.Tools.Implementation.Mount.Protocol
{
    [Serializable]
    class InvMountProtocolException : InvException
    {
        public InvMountProtocolException() { }
        public InvMountProtocolException(string message) : base(message) { }
        /// <summary>
        /// Lets the exception be rebuilt from serialized data.
        /// </summary>
        public InvMountProtocolException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
