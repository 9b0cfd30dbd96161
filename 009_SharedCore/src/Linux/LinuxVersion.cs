/*
 * Linux versions, each tagged with an OS release string through LinuxOsString.
 */
namespace Dravelin.SharedCore.Linux
{
    public enum LinuxVersion
    {
        [LinuxOsString("Red Hat Enterprise Linux Server release 5")]
        rhel5,
    }
}
