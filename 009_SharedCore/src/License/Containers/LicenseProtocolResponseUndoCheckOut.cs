using System.Runtime.InteropServices;
using Dravelin.SharedCore.License.Enums;

namespace Dravelin.SharedCore.License.Containers
{
    /// <summary>
    /// Response of the license service to an undo of a check-out.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class LicenseProtocolResponseUndoCheckOut : LicenseProtocolResponseHeader
    {
        /// <summary>
        /// The only field after the inherited header. No cookie comes back.
        /// </summary>
        public LicenseServerResponseCode ResponseCode;
    }
}
