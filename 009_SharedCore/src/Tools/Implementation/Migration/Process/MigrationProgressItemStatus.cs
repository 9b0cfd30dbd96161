/*
 * Progress item statuses numbered 0 to 5; NotStarted is the default.
 */
namespace Dravelin.SharedCore.Tools.Implementation.Migration.Process
{
    public enum MigrationProgressItemStatus
    {
        NotStarted,
        Running,
        Succeeded,
        Failed,
        Stopped,
        Paused
    }
}
