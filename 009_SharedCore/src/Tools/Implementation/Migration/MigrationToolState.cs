/*
 * Migration tool states numbered 1 to 3; 0 names no state.
 */
namespace Dravelin.SharedCore.Tools.Implementation.Migration
{
    public enum MigrationToolState
    {
        Preparing = 1,
        Running,
        Completing
    }
}
