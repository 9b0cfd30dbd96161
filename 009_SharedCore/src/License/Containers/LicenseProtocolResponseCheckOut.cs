using System.Runtime.InteropServices;
using Dravelin.SharedCore.License.Enums;

namespace Dravelin.SharedCore.License.Containers
{
    /// <summary>
    /// Response of the license service to a check-out: the cookie that names the check-out.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class LicenseProtocolResponseCheckOut : LicenseProtocolResponseHeader
    {
        /// <summary>
        /// Marshaled right after the inherited header fields, TotalLength and AskCode, in that
        /// order.
        /// </summary>
        public LicenseServerResponseCode ResponseCode;

        /// <summary>
        /// Identifies this check-out in later check-in and undo asks.
        /// </summary>
        public int CheckOutCookie;
    }
}
