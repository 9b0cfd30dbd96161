/*
 * Boot configurator states numbered 1 to 7, so 0 names none of them.
 */
namespace Dravelin.SharedCore.Tools.Implementation.BootConfigurator
{
    public enum BootConfiguratorToolState
    {
        Preparing = 1,
        RebootingBefore,
        RebootingAfter,
        ConfigureBoot,
        Reboot,
        ResetToOriginalBoot,
        RemoteControl
    }
}
