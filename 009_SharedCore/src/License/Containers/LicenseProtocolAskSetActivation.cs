using System;
using System.Runtime.InteropServices;
using Dravelin.SharedCore.License.Enums;

namespace Dravelin.SharedCore.License.Containers
{
    /// <summary>
    /// Ask to the license service: set the activation received from the activation service.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class LicenseProtocolAskSetActivation
    {
        /// <summary>
        /// The declared order is the marshaled order, and Pack = 1 leaves no padding.
        /// </summary>
        public short TotalLength;
        public LicenseServerAskCode AskCode;
        public ActivationData ActivationData;
    }
}
