/*
 * Builds a shell command from the base command text that the dependency mappings resolve. When
 * Args is set, it appends a space and then Args. CommandLayer sets Args to an already quoted path.
 */
using System;
using Zalvitec.Unix.Shell;

namespace Zalvitec.Commands
{
    [CustomEmbeddedDependency("3e2f69b3d2dc099d437d757d2534dbb16ab0a1dc")]
    public class ShellCommandGetFileSize : ShellCommand
    {
        private String _Args = null;
        public string Args
        {
            get { return _Args; }
            set { _Args = value; }
        }

        public override string Build(DependencyMappings mappings)
        {
            string cmd = base.Build(mappings);
            if (_Args != null)
            {
                cmd = cmd + " " + _Args;
            }
            return cmd;
        }
    }
}
