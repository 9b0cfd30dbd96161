using System;
using System.Runtime.InteropServices;

namespace Dravelin.SharedCore.License.Containers
{
    /// <summary>
    /// Class ActivationData contain information about activation license data
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ActivationData
    {
        /// <summary>
        /// License information structure
        /// </summary>
        public LicenseInformation License;

        /// <summary>
        /// Bufer with signature of activated MachineBasicData
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst =128)]
        public byte[] Signature;

        /// <summary>
        /// Bufer with original hash of MachineBasicData
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public byte[] SerialNumber;
    }
}
