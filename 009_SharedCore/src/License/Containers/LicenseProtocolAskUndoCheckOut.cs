using System.Runtime.InteropServices;
using Dravelin.SharedCore.License.Enums;

namespace Dravelin.SharedCore.License.Containers
{
    /// <summary>
    /// Ask to the license service: undo a check-out.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class LicenseProtocolAskUndoCheckOut
    {
        public short TotalLength;
        public LicenseServerAskCode AskCode;
        /// <summary>
        /// The cookie from the check-out response whose check-out is undone.
        /// </summary>
        public int CheckOutCookie;
    }
}
