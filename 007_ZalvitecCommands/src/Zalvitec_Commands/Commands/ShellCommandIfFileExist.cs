using System;
using Zalvitec.Unix.Shell;

namespace Zalvitec.Commands
{
    [CustomEmbeddedDependency("df68ba949f4a0b459f9451e52e170d2c2b93d3a7")]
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
