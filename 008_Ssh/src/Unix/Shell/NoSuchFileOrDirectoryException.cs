/*
 * Turns shell or Python error text about a missing file into an exception that carries the failing
 * operation and file. ThrowIfMatches first does a cheap substring check, then uses a regex to pull
 * out the message, operation and file. Both extra fields are written by GetObjectData and read
 * back by the serialization constructor, so they survive serialization.
 */
using System;
using System.Text.RegularExpressions;

namespace Zalvitec.Unix.Shell
{
    [Serializable]
    public class NoSuchFileOrDirectoryException : Exception
    {
        private string operation;
        private string file;

        /// <summary>
        /// Matches two forms, each only at the start of the text. The first is operation: file: No
        /// such file or directory, where the file is bare or quoted with a backtick or apostrophe;
        /// for cat: /tmp/x: No such file or directory this gives o=cat and f=/tmp/x. The second is
        /// Python's OSError: [Errno n] No such file or directory: 'file'. Groups m, o and f hold
        /// the message, operation and file.
        /// </summary>
        private static readonly string Pattern =
            @"(?:" +
                @"(?:^\s*(?<m>(?<o>.+):\s*" +
                    @"(?:.*[`'](?<f>[^:]+)[`'].*|" +
                    @"(?<f>[^:]+))" +
                    @": No such file or directory))" +
            @"|" +
                @"(?<m>(?<o>OSError): \[Errno \d+\] No such file or directory: '(?<f>.+)')" +
            @")";

        public NoSuchFileOrDirectoryException()
        {
        }

        public NoSuchFileOrDirectoryException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public NoSuchFileOrDirectoryException(string message)
            : base(message)
        {
        }

        protected NoSuchFileOrDirectoryException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            operation = info.GetString("Operation");
            file = info.GetString("File");
        }

        public override void GetObjectData(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Operation", operation);
            info.AddValue("File", file);
        }

        public string Operation
        {
            get
            {
                return operation;
            }
            set
            {
                operation = value;
            }
        }

        public string File
        {
            get
            {
                return file;
            }
            set
            {
                file = value;
            }
        }

        public static void ThrowIfMatches(string text)
        {
            if (text.IndexOf("No such file or directory") > -1)
            {
                Match match = Regex.Match(text, Pattern, RegexOptions.Compiled);
                if (match.Success)
                {
                    throw new NoSuchFileOrDirectoryException(match.Groups["m"].Value)
                    {
                        Operation = match.Groups["o"].Value,
                        File = match.Groups["f"].Value
                    };
                }

                // Text that names the error but fits neither form still throws, using the whole
                // text as the message and leaving operation and file unset.
                throw new NoSuchFileOrDirectoryException(text);
            }
        }
    }
}
