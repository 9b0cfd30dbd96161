/*
 * Architecture flags, each a single bit, at positions 16, 17 and 18.
 */
namespace Dravelin.SharedCore.Computer
{
    public enum OsArchitecture
    {
        x32 = 1 << 16,
        x64 = 1 << 17,
        Ia64 = 1 << 18
    }
}
