/*
 * Static helpers that strip the echoed command and the trailing prompt from raw shell output.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Zalvitec.Unix.Shell {
    public class OutputCleaner {
        private OutputCleaner() {}

        public static string TrimCommand(string command, string rawOutput) {
            return Regex.Replace(rawOutput, BuildLineBreakSafePattern(command), string.Empty);
        }

        /// <summary>
        /// Drops whitespace from the text and allows any whitespace after each remaining escaped
        /// character. For example, "ls -l" becomes l\s*s\s*-\s*l\s*, which still matches when the
        /// echo is wrapped across lines.
        /// </summary>
        public static string BuildLineBreakSafePattern(string text) {
            StringBuilder pattern = new StringBuilder();
            foreach (char c in text) {
                if (char.IsWhiteSpace(c)) { continue; }
                pattern.Append(Regex.Escape(c.ToString()));
                pattern.Append("\\s*");
            }
            return pattern.ToString();
        }

        public static string TrimPrompt(string prompt, string rawOutput) {
            RegexOptions defaultRegexOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline;
            // Singleline lets the lazy group span lines; it keeps everything before trailing
            // whitespace and the prompt at the end. Output without that prompt is returned
            // unchanged.
            string cleanUpPattern = string.Format("(?<response>.*?)\\s*{0}$", Regex.Escape(prompt));
            Match match = Regex.Match(rawOutput, cleanUpPattern, defaultRegexOptions);
            if (match.Success) {
                return match.Groups["response"].Value;
            }
            return rawOutput;
        }
    }
}
