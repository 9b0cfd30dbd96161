using System.Runtime.InteropServices;
using Dravelin.SharedCore.License.Enums;

namespace Dravelin.SharedCore.License.Containers
{
    /// <summary>
    /// Ask to the license service: check in what was checked out.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class LicenseProtocolAskCheckIn
    {
        /// <summary>
        /// Pack = 1 and sequential layout make the declared field order the marshaled byte order,
        /// with no padding.
        /// </summary>
        public short TotalLength;
        public LicenseServerAskCode AskCode;

        /// <summary>
        /// The utility that asks
        /// </summary>
        public int Source;

        /// <summary>
        /// The cookie returned by the check-out response, naming the check-out to check in.
        /// </summary>
        public int CheckOutCookie;
    }
}
