using System;
using Zalvitec.Unix.Shell;

namespace Zalvitec.Commands
{
    /// <summary>
    /// A test command: names the host's system, its name and its kernel.
    /// </summary>
    [EsxHostDependency("uname")]
    public class ShellCommandMyFunCommand : ShellCommand
    {
        public override string Build(DependencyMappings mappings)
        {
            // -a makes uname print every field it knows, not just the system name.
            return base.Build(mappings) + " -a";
        }
    }
}
