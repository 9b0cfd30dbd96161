using System.Runtime.InteropServices;
using Dravelin.SharedCore.License.Enums;

namespace Dravelin.SharedCore.License.Containers
{
    /// <summary>
    /// Response of the license service to the activation that was set.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class LicenseProtocolResponseSetActivation : LicenseProtocolResponseHeader
    {
        /// <summary>
        /// Marshaled after the inherited TotalLength and AskCode.
        /// </summary>
        public LicenseServerResponseCode ResponseCode;
    }
}
