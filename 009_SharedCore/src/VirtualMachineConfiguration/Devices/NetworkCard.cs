namespace Dravelin.SharedCore.VirtualMachineConfiguration.Devices
{
    using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;

    /// <summary>
    /// The network card.
    /// </summary>
    public class NetworkCard : VirtualDevice
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkCard" /> class.
        /// </summary>
        public NetworkCard()
            : base(DeviceType.NetworkCard)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkCard" /> class.
        /// </summary>
        /// <param name="linkedKey">
        /// The linked key.
        /// </param>
        public NetworkCard(int linkedKey)
            : base(linkedKey, DeviceType.NetworkCard)
        {
        }

        #endregion
    }
}
