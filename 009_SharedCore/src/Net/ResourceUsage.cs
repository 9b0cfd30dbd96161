/*
 * Usage bits that combine with |.
 */
namespace Dravelin.SharedCore.Net
{
    public enum ResourceUsage
    {
        Connectable = 0x00000001,
        Container = 0x00000002,
        NoLocalDrive = 0x00000004,
        Sibling = 0x00000008,
        Attached = 0x00000010,
        /// <summary>
        /// All is 0x13, from 0x01 | 0x02 | 0x10.
        /// </summary>
        All = (Connectable | Container | Attached),
        /// <summary>
        /// unchecked lets 0x80000000 fit in an int, where it becomes int.MinValue.
        /// </summary>
        Reserved = unchecked((int)0x80000000)
    }
}
