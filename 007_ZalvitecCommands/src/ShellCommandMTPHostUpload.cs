using System;
using Zalvitec.Unix.Shell;

namespace Zalvitec.Commands
{
    /// <summary>
    /// Makes the folder of the migration tool package on a Linux host (Helpers/mtphostupload.sh).
    /// </summary>
    [CustomEmbeddedDependency("41e0eba75fd8375bfcb27637c16c2c373027d986")]
    public class ShellCommandMTPHostUpload : ShellCommand
    {
        private String[] _Args = null;
        public string[] Args
        {
            get { return _Args; }
            set { _Args = value; }
        }

        public override string Build(DependencyMappings mappings)
        {
            string cmd = base.Build(mappings);
            if (_Args != null)
            {
                // Elements are joined with single spaces and left unquoted; null adds nothing,
                // while an empty array still adds one trailing space.
                cmd = cmd + " " + string.Join(" ", _Args);
            }
            return cmd;
        }
    }
}
