/*
 * Base for commands composed into a shell command line. Each command resolves its own executable
 * path from dependency mappings in Build, turns output into a result in Parse, and may answer
 * interactive prompts through ExpectPattern and Respond. Operators combine commands into chains,
 * pipes and file redirections, and a composite keeps the commands it contains in Components.
 * Dependencies are declared with DependencyAttribute on the concrete class and read by reflection.
 * Build must run before Parse, because Parse recognises error lines by the path that Build stored.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

using Zalvitec.Unix.FileSystem;

namespace Zalvitec.Unix.Shell {
    public abstract class ShellCommand : IEquatable<ShellCommand> {
        #region Public Constants

        public readonly static string DevStdOut = "/dev/stdout";
        public readonly static string DevStdIn = "/dev/stdin";
        public readonly static string DevNull = "/dev/null";
        public readonly static string DevZero = "/dev/zero";

        #endregion

        #region Private Data Members

        private bool stdOut;
        private bool stdIn;
        private List<ShellCommand> components;
        private string selfPath;
        private ShellCommandContext context;

        #endregion

        #region Constructors & Destructors

        protected ShellCommand() {
            this.selfPath = string.Empty;
            // Every command starts as its own sole component; composites replace or extend this
            // list.
            this.components = new List<ShellCommand>();
            this.components.Add(this);
            this.context = new ShellCommandContext();
        }
        #endregion

        public virtual string ExpectPattern() {
            return null;
        }

        public virtual bool StdOut {
            get { return stdOut; }
            set { stdOut = value; }
        }

        public virtual bool StdIn {
            get { return stdIn; }
            set { stdIn = value; }
        }

        public IEnumerable<ShellCommand> Components {
            get { return components; }
        }

        protected void AddComponents(IEnumerable<ShellCommand> components) {
            foreach (ShellCommand cmd in components) {
                AddComponent(cmd);
            }
        }

        protected void AddComponent(ShellCommand component) {
            // Contains uses Equals, so a command of the same type with the same Context instance
            // counts as present and is not added again.
            if (!components.Contains(component)) {
                components.Add(component);
            }
        }

        protected void ClearComponents() {
            components.Clear();
        }

        public virtual ShellCommandContext Context {
            get { return context; }
            set { context = value; }
        }

        public virtual string Respond(string challenge) {
            return null;
        }

        public virtual string Build(DependencyMappings mappings) {
            // The path found for this command under its primary alias is kept so Parse can
            // recognise error messages.
            this.selfPath = mappings[this, GetPrimaryDependencyAttribute().Alias].Path;
            return selfPath;
        }

        public virtual Object Parse(string output) {
            // Matches a line that starts with the command's file name and a colon. If that name is
            // ls, "ls: cannot access x" throws with "cannot access x" as the message.
            // NoSuchFileOrDirectoryException gets the first chance to throw.
            string errorPattern = string.Format("\\s*{0}:\\s*(?<err>.*)", UnixPath.GetFileName(Regex.Escape(this.selfPath)));
            Match errorMatch = Regex.Match(output, errorPattern, RegexOptions.Compiled);
            if (errorMatch.Success) {
                NoSuchFileOrDirectoryException.ThrowIfMatches(output);
                throw new ShellCommandException(errorMatch.Groups["err"].Value);
            }

            return output;
        }

        /// <summary>
        /// Tries the three listed formats with the current culture and returns DateTime.MinValue
        /// instead of throwing when none fits.
        /// </summary>
        protected static DateTime ParseUnixDateTime(string input) {
            try {
                string[] formats = { "ddd MMM dd HH:mm:ss yyyy", "yyyy-MM-dd HH:mm:ss", "MMM d HH:mm" };
                return DateTime.ParseExact(input, formats, null, System.Globalization.DateTimeStyles.None);
            }
            catch {
                return DateTime.MinValue;
            }
        }

        protected static string Null2Empty(string value) {
            return (value == null) ? string.Empty : value;
        }

        /// <summary>
        /// Rejects null and whitespace-only strings but returns the value untrimmed.
        /// </summary>
        protected static string EnsureNotNullOrEmpty(string value, string paramName) {
            if (value == null) {
                throw new ArgumentNullException(paramName);
            }
            if (value.Trim().Length == 0) {
                throw new ArgumentException("Cannot be an empty string", paramName);
            }
            return value;
        }

        /// <summary>
        /// Puts a backslash before each double quote, slash and backslash, so a/b becomes a\/b.
        /// </summary>
        protected static string FormatRegex(string regex) {
            return Regex.Replace(regex, "[\"/\\\\]", "\\$0", RegexOptions.Compiled);
        }

        /// <summary>
        /// &amp; builds a Chain and | builds a Pipe of the two commands; &gt; and &lt; wrap the
        /// command in a file redirector, and C# requires these two to be declared as a pair.
        /// </summary>
        public static ShellCommand operator &(ShellCommand c1, ShellCommand c2) {
            return new Chain(c1, c2);
        }

        public static ShellCommand operator |(ShellCommand c1, ShellCommand c2) {
            return new Pipe(c1, c2);
        }

        public static ShellCommand operator >(ShellCommand c, string file) {
            return new StandardOutFileRedirector(c, file);
        }

        public static ShellCommand operator >(ShellCommand c, UnixFileInfo file) {
            return new StandardOutFileRedirector(c, file.FileName);
        }

        public static ShellCommand operator <(ShellCommand c, string file) {
            return new StandardInFileRedirector(c, file);
        }

        public static ShellCommand operator <(ShellCommand c, UnixFileInfo file) {
            return new StandardInFileRedirector(c, file.FileName);
        }

        /// <summary>
        /// Checks identity first, then defers to Equals on whichever side is not null, so two nulls
        /// are equal and null never equals a command.
        /// </summary>
        public static bool operator ==(ShellCommand c1, ShellCommand c2) {
            if (ReferenceEquals(c1, c2)) { return true; }
            if (!ReferenceEquals(c1, null)) { return c1.Equals(c2); }
            if (!ReferenceEquals(c2, null) && c2.Equals(c1)) { return c2.Equals(c1); }
            return false;
        }

        public static bool operator !=(ShellCommand c1, ShellCommand c2) {
            return !(c1 == c2);
        }

        /// <summary>
        /// Two different instances are equal when they have the same runtime type and share the
        /// same Context object.
        /// </summary>
        public bool Equals(ShellCommand other) {
            if (other == null) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            return GetType() == other.GetType() && ReferenceEquals(Context, other.Context);
        }

        public override bool Equals(object obj) {
            if (obj is ShellCommand) {
                return Equals(obj as ShellCommand);
            }
            return false;
        }

        public override string ToString() {
            return GetType().Name;
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        /// <summary>
        /// The first attribute is the default; the first later attribute marked IsPrimary is
        /// returned instead.
        /// </summary>
        public DependencyAttribute GetPrimaryDependencyAttribute() {
            DependencyAttribute firstAttribute = null;
            foreach (DependencyAttribute attribute in GetDependencyAttributes()) {
                if (firstAttribute == null) {
                    firstAttribute = attribute;
                    continue;
                }
                if (attribute.IsPrimary) { return attribute; }
            }
            return firstAttribute;
        }

        public IEnumerable<DependencyAttribute> GetDependencyAttributes() {
            // Inherited attributes are included, and a class with none is an error. The iterators
            // below call this lazily, so that exception surfaces only when they are enumerated.
            object[] dependencies = GetType().GetCustomAttributes(typeof (DependencyAttribute), true);
            if (dependencies == null || dependencies.Length == 0) {
                throw new ShellCommandException(string.Format("{0} is not tagged with {1}", GetType(),
                                                              typeof (DependencyAttribute)));    
            }
            return Array.ConvertAll(dependencies, delegate(object o) {
                                                      return o as DependencyAttribute;
                                                  });
        }

        public bool HasCustomDependencies {
            get {
                foreach (DependencyAttribute attribute in GetDependencyAttributes()) {
                    if (attribute is CustomEmbeddedDependencyAttribute) {
                        return true;
                    }
                }
                return false;
            }
        }

        public IEnumerable<CustomEmbeddedDependencyAttribute> GetCustomDependencies() {
            foreach (DependencyAttribute dependency in GetDependencyAttributes()) {
                if (dependency is CustomEmbeddedDependencyAttribute) {
                    yield return dependency as CustomEmbeddedDependencyAttribute;
                }
            }
        }

        public IEnumerable<EsxHostDependencyAttribute> GetSystemDependencies() {
            foreach (DependencyAttribute dependency in GetDependencyAttributes()) {
                if (dependency is EsxHostDependencyAttribute) {
                    yield return dependency as EsxHostDependencyAttribute;
                }
            }
        }
    }
}
