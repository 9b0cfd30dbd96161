/*
 * Migration target kinds; X2V is 0 and so is the default.
 */
namespace Dravelin.SharedCore.Tools.Implementation.Migration.Common
{
    public enum MigrationType
    {
        X2V,
        X2P
    }
}
