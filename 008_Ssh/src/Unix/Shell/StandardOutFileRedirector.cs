/*
 * Wraps another command so that its standard output is written to a file, building "command >
 * file".
 */
using Zalvitec.Unix.FileSystem;

namespace Zalvitec.Unix.Shell {
    public class StandardOutFileRedirector : ShellCommand {
        #region Private Data Members

        private string _File;
        private ShellCommand _Command;

        #endregion

        #region Shell Command Implementation

        public StandardOutFileRedirector(ShellCommand command, string file) {
            _Command = command;
            // The wrapped command is marked as writing standard output, and the redirector takes
            // over its component list in place of itself.
            _Command.StdOut = true;
            _File = file;
            
            ClearComponents();
            AddComponents(_Command.Components);
        }

        public override string Respond(string challenge) {
            return null;
        }

        public override string ExpectPattern() {
            return null;
        }

        public override bool StdOut {
            get { return true; }
            // Always true; assignments are ignored.
            set { }
        }

        public override bool StdIn {
            get { return _Command.StdIn; }
            set { _Command.StdIn = value; }
        }

        public override ShellCommandContext Context {
            get { return base.Context; }
            set {
                // Sets the same context on the wrapped command so both share one context.
                base.Context = value;
                _Command.Context = value;
            }
        }

        public override object Parse(string output) {
            // The output went to the file, so there is nothing left to parse.
            return string.Empty;
        }

        public override string Build(DependencyMappings mappings) {
            return string.Format("{0} > {1}", _Command.Build(mappings), UnixPath.Prepare(_File));
        }

        #endregion
    }
}
