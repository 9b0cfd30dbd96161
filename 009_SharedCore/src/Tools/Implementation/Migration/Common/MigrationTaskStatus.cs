/*
 * Migration task statuses numbered 0 to 11 in the declared order, so NotStarted is the default.
 */
namespace Dravelin.SharedCore.Tools.Implementation.Migration.Common
{
    public enum MigrationTaskStatus
    {
        NotStarted,
        Running,
        Succeeded,
        Failed,
        Stopped,
        StopPending,
        Paused,
        Waiting,
        Completed,
        StageI,
        IncorrectlyAborted,
        Disabled
    }
}
