/*
 * Makes another ShellCommand read its standard input from a file on the host: the wrapper takes
 * the inner command's components, and passes responses, expect pattern, output flag, context and
 * parsing on to it, so the only change is the redirection that Build appends.
 */
using Zalvitec.Unix.FileSystem;

namespace Zalvitec.Unix.Shell {
    public class StandardInFileRedirector : ShellCommand {
        #region Private Data Members

        private string _File;
        private ShellCommand _Command;

        #endregion

        #region Shell Command Implementation

        public StandardInFileRedirector(ShellCommand command, string file) {
            _Command = command;
            _Command.StdIn = true;
            _File = file;

            // Replaces this command's own components with the inner command's, so the wrapper
            // carries the same ones.
            ClearComponents();
            AddComponents(_Command.Components);
        }

        public override string Respond(string challenge) {
            return _Command.Respond(challenge);
        }

        public override string ExpectPattern() {
            return _Command.ExpectPattern();
        }

        public override bool StdOut {
            get { return _Command.StdOut; }
            set { _Command.StdOut = value; }
        }

        public override bool StdIn {
            // Always true: the redirection is stdin, and the setter is ignored.
            get { return true; }
            set { }
        }

        public override ShellCommandContext Context {
            get { return base.Context; }
            set {
                base.Context = value;
                // Both get the context, so the inner command's Build and Parse see the same host
                // as the wrapper.
                _Command.Context = value;
            }
        }

        public override object Parse(string output) {
            return _Command.Parse(output);
        }

        public override string Build(DependencyMappings mappings) {
            // For an inner command that builds "sort", this gives "sort < " followed by the file
            // as UnixPath.Prepare returns it.
            return string.Format("{0} < {1}", _Command.Build(mappings), UnixPath.Prepare(_File));
        }

        #endregion
    }
}
