using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Dravelin.SharedCore.Net
{
    /// <summary>
    /// Windows networking functions of mpr.dll (WNet*) that enumerate the network.
    /// </summary>
    public static class WNetWrapper
    {
        #region Sizes

        /// <summary>Size in bytes of a marshalled <see cref="NetResource"/> (NETRESOURCE).</summary>
        public static readonly int NetResourceSize = Marshal.SizeOf(typeof(NetResource));

        /// <summary>Size in bytes of a marshalled <see cref="NetInfo"/> (NETINFOSTRUCT).</summary>
        public static readonly int NetInfoSize = Marshal.SizeOf(typeof(NetInfo));

        #endregion

        #region mpr.dll

        /// <summary>
        /// CharSet.Auto resolves to the W functions on Windows NT, matching NetResource's
        /// CharSet.Auto layout so the strings marshal alike.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Auto)]
        public static extern int WNetOpenEnum(ResourceScope scope, ResourceType type, int usage, IntPtr netResource, out IntPtr enumHandle);

        /// <summary>
        /// count and bufferSize are in-out: the requested entries and buffer size go in, and the
        /// entries written come out.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Auto)]
        public static extern int WNetEnumResource(IntPtr enumHandle, ref int count, IntPtr buffer, ref int bufferSize);

        [DllImport("mpr.dll", CharSet = CharSet.Auto)]
        public static extern int WNetCloseEnum(IntPtr enumHandle);

        [DllImport("mpr.dll", CharSet = CharSet.Auto)]
        public static extern int WNetGetResourceParent(IntPtr netResource, IntPtr buffer, ref int bufferSize);

        [DllImport("mpr.dll", CharSet = CharSet.Auto)]
        public static extern int WNetGetResourceInformation(IntPtr netResource, IntPtr buffer, ref int bufferSize, out IntPtr system);

        [DllImport("mpr.dll", CharSet = CharSet.Auto)]
        public static extern int WNetGetNetworkInformation(string provider, IntPtr netInfo);

        #endregion

        /// <summary>
        /// Throws a <see cref="Win32Exception"/> for a WNet result other than NO_ERROR
        /// (ERROR_NO_MORE_ITEMS, 259, included: it ends an enumeration).
        /// </summary>
        public static void CheckResult(int result)
        {
            // Every nonzero code throws, so callers end their enumeration loops by catching 259.
            if (result != 0)
            {
                throw new Win32Exception(result);
            }
        }
    }
}
