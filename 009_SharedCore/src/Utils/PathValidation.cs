/*
 * Counts a path as local unless it matches \\server\share\ followed by more text; a bare
 * \\server\share is local, and null throws.
 */
using System.Text.RegularExpressions;

namespace Dravelin.SharedCore.Utils
{
	internal class PathValidation
	{
        public static bool IsLocalPath(string path)
		{
            Regex networkPathRegex = new Regex(@"^\\\\(?<server>[^\\]+)\\(?<share>[^\\]+)\\.+$", RegexOptions.Compiled);
            if (networkPathRegex.Match(path).Success)
            {
                return false;
            }
            else
            {
                return true;
            }
		}
	}
}
