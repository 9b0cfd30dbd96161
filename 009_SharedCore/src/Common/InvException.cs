/*
 * Application exception type for the shared core, with the usual message, inner-exception and
 * serialization constructors so instances can be serialized and rebuilt.
 */
using System;
using System.Runtime.Serialization;

namespace Dravelin.SharedCore.Common
{
	[Serializable]
	public class InvException : ApplicationException
	{
		public InvException()
		{
		}

		public InvException(string message) : base(message)
		{
		}

		public InvException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public InvException(SerializationInfo info, StreamingContext context): base(info, context)
		{
		}
	}
}
