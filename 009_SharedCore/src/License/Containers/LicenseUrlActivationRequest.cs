using System;
using System.Runtime.InteropServices;

namespace Dravelin.SharedCore.License.Containers
{
    /// <summary>
    /// Activation request sent to the activation web service (or saved to a request file).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class LicenseUrlActivationRequest
    {
        /// <summary>
        /// These bytes are posted base-64 encoded or written raw to a request file, so field order
        /// and sizes are the format.
        /// </summary>
        public Int16 Version;

        public Int16 ProductId;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20 /*20bytes for SHA1 */)]
        public byte[] RequestBody;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public byte[] SerialNumber;

        public Int16 ActivationMode;
    }
}
