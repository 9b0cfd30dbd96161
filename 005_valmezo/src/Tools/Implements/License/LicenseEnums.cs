using System;

namespace Dravelin.Valmezo.Client.Tools.Implements.License
{
    /// <summary>
    /// The client's names for the license service's restriction bits and check-out operations.
    /// </summary>
    public class LicenseEnums
    {
        /// <summary>
        /// Bits of LicenseProtocolResponseLicenseInfo.RestrictionMask (the low bits and the counter and
        /// parameter bits are the ones of LicenseRestrictions).
        /// </summary>
        [Flags]
        public enum LicenseRestrictionMask
        {
            RestrictTimePeriod = 0x00000001,
            RestrictSourceSystemsCount = 0x00000002,
            TrialLicenseType = 0x00000004,
            RestrictEnableEsxDirectOutput = 0x00000010,
            RestrictEnableXenDirectOutput = 0x00000020,
            RestrictEnableColdMigration = 0x00000040,
            MigrateOnlySystemVolumes = 0x00000080,
            RestrictMigrationCount = 0x00000100,
            RestrictPerSocketLicensing = 0x00000200,
            /// <summary>
            /// GetLicenseInfo casts the raw mask, so bits with no name here are still kept in the
            /// value.
            /// </summary>
            RestrictMigrationCapacity = 0x00010000
        }

        /// <summary>
        /// What a check-out takes: a migration, or the sockets of an ESX host (the counter index).
        /// </summary>
        public enum LicenseOperation
        {
            /// <summary>
            /// Sent unchanged as OperationId of the check-out ask; the two-argument LicenseManager
            /// constructor picks Migration.
            /// </summary>
            Migration = 0,
            CheckSocket = 1
        }
    }
}
