using System;
using Zalvitec.Unix.Shell;

namespace Zalvitec.Commands
{
    /// <summary>
    /// Runs shell code through the runner script (Helpers/runerscript.sh), which prints ERROR when the code fails.
    /// </summary>
    [CustomEmbeddedDependency("153c58ce60f29b7758b881c069ed5d41db157402")]
    public class ShellCommandRunerScript : ShellCommand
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
                // Elements are joined with spaces, then quoted as one word with each ' turned into
                // '\'', so the script receives them as a single argument.
                cmd = cmd + " '" + string.Join(" ", _Args).Replace("'", "'\\''") + "'";
            }
            return cmd;
        }
    }
}
