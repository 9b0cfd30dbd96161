using Zalvitec.Unix.Shell;

namespace Zalvitec.Commands
{
    [EsxHostDependency("sh")]
    class ShellCommandScripts : ShellCommand
    {
        /// <summary>
        /// Build runs the full uninstall script unless Script is set to another value.
        /// </summary>
        private ScriptsEnum _Script = ScriptsEnum.FullUninstall;

        public ScriptsEnum Script
        {
            get { return _Script; }
            set { _Script = value; }
        }
        /// <summary>
        /// This function build a command to esx host
        /// </summary>
        /// <param name="mappings">The given shell command</param>
        /// <returns>The builded command on esx host for the given shell command</returns>
        public override string Build(DependencyMappings mappings)
        {
            string cmd = base.Build(mappings);
            // Appends the script path to the base command. A value outside ScriptsEnum adds
            // nothing and returns the base command alone.
            switch (_Script)
            {
                case ScriptsEnum.FullUninstall: cmd = cmd + " /usr/libexec/vchostd/uninstall"; break;
                case ScriptsEnum.VZBoostUninstall: cmd = cmd + " /usr/libexec/vchostd/vzboost_uninstall"; break;
                case ScriptsEnum.DemonUninstall: cmd = cmd + " /usr/libexec/vchostd/daemon_uninstall"; break;
            }
            return cmd;
        }
    }
}
