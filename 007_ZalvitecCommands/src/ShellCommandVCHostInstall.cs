using System;
using Zalvitec.Unix.Shell;

namespace Zalvitec.Commands
{
    /// <summary>
    /// Installs the host agent on an ESX host (Helpers/vchostinstall.sh): vzboost or novzboost, then "-p port".
    /// </summary>
    [CustomEmbeddedDependency("ac0438061705c05c7c12ee08102d17fc7edae882")]
    public class ShellCommandVCHostInstall : ShellCommand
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
                // Elements are appended unquoted in the given order, so the array order is the
                // command-line order: the mode word, then "-p", then the port.
                cmd = cmd + " " + string.Join(" ", _Args);
            }
            return cmd;
        }
    }
}
