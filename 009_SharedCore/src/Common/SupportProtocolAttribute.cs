/*
 * Data-free marker on a field; InvAttributeParser.SupportsProtocol tests only whether it is
 * present.
 */
using System;

namespace Dravelin.SharedCore.Common
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public sealed class SupportProtocolAttribute : System.Attribute
	{
		public SupportProtocolAttribute()
		{
		}
	}
}
