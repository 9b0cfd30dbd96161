using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;

namespace Dravelin.SharedCore.VirtualMachineConfiguration.Adapters
{
    /// <summary>
    /// Parallel port adapter. Both device hooks always return true, so it accepts every device type
    /// on install and never refuses a removal.
    /// </summary>
    public class ParallelPortAdapter : VirtualAdapter
    {
        public ParallelPortAdapter(int linkedKey)
            : base(AdapterType.Parallel, linkedKey)
        { }

        /// <summary>
        /// Controls the installation of concrete devices.
        /// </summary>
        /// <param name="dev">VirtualDevice object.</param>
        /// <returns>A bool representing the Installation status.</returns>
        protected override bool InstallConcreteDevice(VirtualDevice dev)
        {
            // Accepts any device type; no filtering happens here.
            return true;
        }

        /// <summary>
        /// Controls the uninstallation of concrete devices.
        /// </summary>
        /// <param name="dev">VirtualDevice object.</param>
        /// <returns>A bool representing the Uninstallation status.</returns>
        protected override bool UninstallConcreteDevice(VirtualDevice dev)
        {
            return true;
        }
    }
}
