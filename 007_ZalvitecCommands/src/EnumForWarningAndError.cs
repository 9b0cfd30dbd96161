/*
 * Declares two enums; ScriptsEnum selects which uninstall script ShellCommandScripts appends to
 * its command.
 */
namespace Zalvitec.Commands
{
    public enum EnumForWarningAndError
    {
        NtfsCompacted, NtfsResizer, PartedMove, PartedResize, OnClickCancel
    }

    public enum ScriptsEnum
    {
        FullUninstall,
        DemonUninstall,
        VZBoostUninstall
    }
}
