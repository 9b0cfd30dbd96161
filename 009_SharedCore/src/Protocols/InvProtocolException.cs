/*
 * Protocol error built on InvException; the serialization constructor, with the attribute, lets
 * the exception be rebuilt after serialization.
 */
using System;
using System.Runtime.Serialization;

using Dravelin.SharedCore.Common;

namespace Dravelin.SharedCore.Protocols
{
	[Serializable]
	public class InvProtocolException : InvException
	{
		public InvProtocolException()
		{
		}

		public InvProtocolException(string message) : base(message)
		{
		}

		public InvProtocolException(SerializationInfo info, StreamingContext context):base(info,context)
		{
		}
	}
}
