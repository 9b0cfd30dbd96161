/*
 * Fixed sizes and counts for license data; because they are consts, their values are compiled into
 * each caller.
 */
namespace Dravelin.SharedCore.License.Containers
{
    public static class LicenseConsts
    {
        public const int PackSize = 1;
        public const int OperationUniqueIdSize = 64;
        public const int SystemUniqueIdSize = 20;
        public const int UniqueKeySize = 20;
        public const int SignatureSize = 128;
        public const int SerialNumberSize = 24;
        public const int LicensedToSize = 128;
        /// <summary>
        /// Eight counters and eight parameters match the eight RestrictOperationsCount and
        /// RestrictOperationsParameter flags in LicenseRestrictions.
        /// </summary>
        public const int MaxLicenseCounters = 8;
        public const int MaxLicenseParameters = 8;
        public const int MaxSourceSystemAddress = 6;
    }
}
