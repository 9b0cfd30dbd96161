/*
 * Backslash-escapes every character except letters, digits, slash, dot, underscore and hyphen, so
 * "a b" becomes "a\ b".
 */
namespace Zalvitec.Unix.Shell {
    using System.Text.RegularExpressions;

    public class Util {
        #region constructors

        private Util() {
        }

        #endregion

        public static string Escape(string value) {
            return Regex.Replace(value, @"[^/a-zA-Z0-9._-]", @"\$0", RegexOptions.Compiled);
        }
    }
}
