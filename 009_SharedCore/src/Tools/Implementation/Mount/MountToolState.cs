/*
 * Mount tool states: Mounting is 1 and Unmounting is 2, so 0 names neither.
 */
namespace Dravelin.SharedCore.Tools.Implementation.Mount
{
    public enum MountToolState
    {
        Mounting = 1,
        Unmounting
    }
}
