using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;

namespace Dravelin.SharedCore.VirtualMachineConfiguration.Adapters
{
    public class EthernetAdapter : VirtualAdapter
    {
        private string networkName;
        private bool connected;
        /// <summary>
        /// Adapters are connected at start unless set otherwise, while Connected starts false.
        /// </summary>
        private bool startConnected = true;

        public EthernetAdapter(int linkedKey)
            : base(AdapterType.Ethernet, linkedKey)
        { }

        /// <summary>
        /// Gets or sets the name of the network the adapter joins (null: the first network of the host).
        /// </summary>
        public string NetworkName
        {
            get { return networkName; }
            set { networkName = value; }
        }

        /// <summary>
        /// Gets or sets whether the adapter is connected now.
        /// </summary>
        public bool Connected
        {
            get { return connected; }
            set { connected = value; }
        }

        /// <summary>
        /// Gets or sets whether the adapter is connected when the machine starts (true by default).
        /// </summary>
        public bool StartConnected
        {
            get { return startConnected; }
            set { startConnected = value; }
        }

        /// <summary>
        /// Controls the installation of concrete devices.
        /// </summary>
        /// <param name="dev">VirtualDevice object.</param>
        /// <returns>A bool representing the Installation status.</returns>
        protected override bool InstallConcreteDevice(VirtualDevice dev)
        {
            // Nothing is installed for this adapter; it always reports success.
            return true;
        }

        /// <summary>
        /// Controls the uninstallation of concrete devices.
        /// </summary>
        /// <param name="dev">VirtualDevice object.</param>
        /// <returns>A bool representing the Uninstallation status.</returns>
        protected override bool UninstallConcreteDevice(VirtualDevice dev)
        {
            // Nothing is removed for this adapter; it always reports success.
            return true;
        }
    }
}
