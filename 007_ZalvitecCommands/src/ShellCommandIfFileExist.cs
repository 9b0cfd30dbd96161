/*
 * Builds a shell command from the base command text that the mappings resolve and appends " " plus
 * Args when Args is not null. CommandLayer supplies Args already single-quoted.
 */
using System;
using Zalvitec.Unix.Shell;

namespace Zalvitec.Commands
{
    [CustomEmbeddedDependency("a517c37c45eccbebded40edbfa6feb0adae80f68")]
    public class ShellCommandIfFileExist : ShellCommand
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
