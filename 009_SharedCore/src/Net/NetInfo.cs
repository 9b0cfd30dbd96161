/*
 * Fields use the default sequential layout, so their order and widths set the unmanaged layout;
 * Handle is pointer-sized.
 */
using System;

namespace Dravelin.SharedCore.Net
{
    public struct NetInfo
    {
        public Int32 Structure;
        public Int32 ProviderVersion;
        public Int32 Status;
        public Int32 Characteristics;
        public IntPtr Handle;   
        public Int16 NetType;        
        public Int32 Printers;
        public Int32 Drives;
    }    
}
