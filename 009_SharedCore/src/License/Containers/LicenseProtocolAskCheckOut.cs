using System.Runtime.InteropServices;
using Dravelin.SharedCore.License.Enums;

namespace Dravelin.SharedCore.License.Containers
{
    /// <summary>
    /// Ask to the license service: check a license out for an operation on a system.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class LicenseProtocolAskCheckOut
    {
        /// <summary>
        /// Pack = 1 and sequential layout make the declared order and sizes the wire format, with
        /// no padding. Each id array has one byte beyond its id size, which holds the terminating
        /// NULL.
        /// </summary>
        public short TotalLength;
        public LicenseServerAskCode AskCode;

        /// <summary>
        /// The utility that asks
        /// </summary>
        public int Source;

        /// <summary>
        /// Id of the operation, NULL terminated
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = LicenseConsts.OperationUniqueIdSize + 1)]
        public byte[] TransactionId;

        /// <summary>
        /// Unique id of the system, NULL terminated
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = LicenseConsts.SystemUniqueIdSize + 1)]
        public byte[] SystemUniqueId;

        /// <summary>
        /// The fixed arrays always marshal as exactly SizeConst bytes.
        /// </summary>
        public int OperationId;

        /// <summary>
        /// How much each license counter is taken by the operation
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = LicenseConsts.MaxLicenseCounters)]
        public byte[] RestrictionIncrementCounter;
    }
}
