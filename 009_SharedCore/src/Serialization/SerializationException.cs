/*
 * Exception types for the serialization layer. Both constructors are non-public, so they are
 * created only inside this assembly or by derived types.
 */
using System;

namespace Dravelin.SharedCore.Serialization
{
	public class SerializationException : Exception
	{
		internal SerializationException(string s) : base(s) {}
	}

	public class ProxyException : SerializationException 
	{
		public string History = null;
		protected internal ProxyException(string message)
		: base(message) {}
	}
}
