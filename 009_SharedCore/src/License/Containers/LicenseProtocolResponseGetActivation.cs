/*
 * Defines the marshalled reply to a get-activation license request: the shared header, a response
 * code and a fixed 20-byte body, packed with no padding between fields.
 */
using System;
using System.Runtime.InteropServices;
using Dravelin.SharedCore.License.Enums;

namespace Dravelin.SharedCore.License.Containers
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class LicenseProtocolResponseGetActivation : LicenseProtocolResponseHeader
    {
        public LicenseServerResponseCode ResponseCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20 /*20bytes for SHA1 */)]
        public byte[] RequestBody;

    }
}
