/*
 * Holds license data in a byte-packed sequential layout so it can be marshalled to or from an
 * unmanaged block. Each array field is marshalled inline with the fixed length given in its
 * attribute.
 */
using System;
using System.Runtime.InteropServices;

namespace Dravelin.SharedCore.License.Containers
{    
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class LicenseInformation
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] LicensedTo;
        public int RestrictionMask;
        public int TrialDaysCount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] UniqueKey;
        public double ServerGmtTime;
        public int ProductId;
        public int SourceSystemsCount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] RestrictionCounters;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] RestrictionParameters;
    }
}
