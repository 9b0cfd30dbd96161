/*
 * Response header plus one server response code, laid out in declared order with one-byte packing.
 */
using System.Runtime.InteropServices;
using Dravelin.SharedCore.License.Enums;

namespace Dravelin.SharedCore.License.Containers
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class LicenseProtocolResponseConfirmCheckOut: LicenseProtocolResponseHeader
    {
        public LicenseServerResponseCode ResponseCode;
    }
}
