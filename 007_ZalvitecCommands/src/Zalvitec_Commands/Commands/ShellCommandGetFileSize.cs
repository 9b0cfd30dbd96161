using System;
using Zalvitec.Unix.Shell;

namespace Zalvitec.Commands
{
    [CustomEmbeddedDependency("89b21dc751257f51d9ed5b4c32a06640f835edd8")]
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
