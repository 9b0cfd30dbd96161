/*
 * Lists status values for a computer's resources; Unknown is 0, so it is also the default of an
 * unset field.
 */
namespace Dravelin.SharedCore.Computer.Utils
{
    public enum ComputerResourcesStatus
    {
        Unknown,
        ResourcesUnavailable,
        UnauthorizedAccess,
        ServerUnavailable,
        Failure,
        CannotLoad,
        FixedDisksNumberExceedLimit,
        UnknownComputer
    }
}
