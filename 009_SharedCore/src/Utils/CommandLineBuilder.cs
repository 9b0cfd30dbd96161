/*
 * Builds a command line through chained calls that append " /key" switches and values, each led by
 * a space that ToString trims off the front. Null keys and values are skipped, so AppendParamKey
 * adds a bare switch and AppendParamValue a bare value; enum values are written as lower-cased
 * names. Values containing a space, or empty ones, are wrapped in double quotes.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Dravelin.SharedCore.Utils
{
	public sealed class CommandLineBuilder
	{
        private StringBuilder builder = new StringBuilder();

        public CommandLineBuilder AppendParam(string key, string value)
        {
            if (!string.IsNullOrEmpty(key))
            {
                builder.Append(" /" + key);
            }
            if (value != null)
            {
                if (value.Contains("\""))
                {
                    // Each quote becomes \" with any backslashes just before it doubled, e.g. a"b
                    // becomes a\"b and a\"b becomes a\\\"b.
                    value = InvertedCommasRegex.Replace(value, @"${slashes}${slashes}\""");
                }
                if (value.Contains(" "))
                {
                    // Only for values that will be quoted, trailing backslashes are doubled so
                    // they don't escape the closing quote: C:\My Dir\ is written as "C:\My Dir\\".
                    value = EndingSlashesRegex.Replace(value, @"${slashes}${slashes}");
                }
                builder.AppendFormat((value.Contains(" ") || value == string.Empty) ? " \"{0}\"" : " {0}", value);
            }
            return this;
        }

        public CommandLineBuilder AppendParam(string key, Enum value)
        {
            return AppendParam(key, value == null ? null : value.ToString().ToLower());
        }

		public CommandLineBuilder AppendParamKey(string key)
		{
			return AppendParam(key, (string)null);
		}

		public CommandLineBuilder AppendParamValue(string value)
		{
			return AppendParam((string)null, value);
		}

        public CommandLineBuilder AppendParamValue(Enum enumValue)
        {
            return AppendParam((string)null, enumValue);
        }

		public override string ToString()
		{
            return builder.ToString().Trim();
		}

        static readonly Regex InvertedCommasRegex = new Regex(@"(?<slashes>\\*)""", RegexOptions.Compiled);
        static readonly Regex EndingSlashesRegex = new Regex(@"(?<slashes>\\+)$", RegexOptions.Compiled);
	}
}
