/*
 * Plain data holder implementing ILicenseInfo: public mutable fields for trial, migration, socket
 * and size counts, the registrant name and a restriction mask, with no logic here.
 */
#region

using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.License;
using Dravelin.SharedCore.License.Containers;

#endregion

namespace Dravelin.Valmezo.Client.Tools.Implements.License
{
    class ClientLicenseInformation : ILicenseInfo
    {
        public int TrialDaysLeft;
        public int TrialDaysTotal;
        public int MigrationsCountLeft;
        public int MigrationsCountTotal;
        public int PerSocketCountInitial;
        public int PerSocketCount;
        public int MegabytesPerMigration;
        public int SourceSystemsCount;
        public string RegisteredTo;
        public LicenseEnums.LicenseRestrictionMask RestrictionMask;
    }
}
