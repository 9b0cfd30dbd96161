/*
 * Managed layout of the Windows QUERY_SERVICE_CONFIG structure that QueryServiceConfig fills, so
 * the field order has to follow the native struct.
 */
using System;
using System.Runtime.InteropServices;

namespace Dravelin.SharedCore.Services
{

    public struct QUERY_SERVICE_CONFIG
    {

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 dwServiceType;

        /// <summary>
        /// dwStartType has no MarshalAs, but its enum is uint-based, so it still marshals as four
        /// bytes like the U4 fields.
        /// </summary>
        public SERVICE_START_TYPE dwStartType;

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 dwErrorControl;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpBinaryPathName;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpLoadOrderGroup;

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 dwTagID;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpDependencies;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpServiceStartName;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpDisplayName;
    }
}
