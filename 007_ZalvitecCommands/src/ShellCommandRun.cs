using System;
using Zalvitec.Unix.Shell;

namespace Zalvitec.Commands
{
    /// <summary>
    /// Runs a line of shell code on the host through its sh.
    /// </summary>
    [EsxHostDependency("sh")]
    public class ShellCommandRun : ShellCommand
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
                // Each ' becomes '\'' (close, escaped quote, reopen), so Args reaches sh -c as one
                // literal word: it's becomes 'it'\''s'.
                cmd = cmd + " -c '" + _Args.Replace("'", "'\\''") + "'";
            }
            return cmd;
        }
    }
}
