/*
 * Tests whether a string has the shape of a host name or a dotted-quad address.
 */
using System.Text.RegularExpressions;

namespace Zalvitec
{
	public class HostString
	{
		private HostString()
		{}

		public static bool IsMatch(string host)
		{
			const string hostnameRegex = @"^\s*(?:(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9]|[a-z0-9])?)(?:\.(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9]|[a-z0-9])?))*|(?:\d{1,3}(\.\d{1,3}){3}))\s*$";
			const RegexOptions options = RegexOptions.Compiled | RegexOptions.IgnoreCase;
			return Regex.IsMatch(host, hostnameRegex, options);
		}
	}
}
