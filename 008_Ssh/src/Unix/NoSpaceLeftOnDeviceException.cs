/*
 * Exception for a full device, with a static matcher that recognises the same message inside
 * command output.
 */
using System;

namespace Zalvitec.Unix
{
    public class NoSpaceLeftOnDeviceException : Exception
    {
        public NoSpaceLeftOnDeviceException()
            : base("No Space Left on Device.")
        {
        }

        public NoSpaceLeftOnDeviceException(Exception inner)
            : base("No Space Left on Device", inner)
        {
        }

        protected NoSpaceLeftOnDeviceException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

        public static string Text
        {
            get
            {
                return "No Space Left on Device.";
            }
        }

        public static bool IsMatch(string message)
        {
            // The trailing period is dropped before the case-insensitive search, so output such as
            // write error: no space left on device still matches.
            return message.IndexOf(Text.TrimEnd('.'), StringComparison.OrdinalIgnoreCase) > -1;
        }
    }
}
