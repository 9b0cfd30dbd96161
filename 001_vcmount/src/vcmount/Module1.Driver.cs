using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

// The module's native imports that the Tool classes call: the C runtime's malloc and free, and the virtual-disk
// driver's API. The driver's API was native code linked into the mixed-mode image; it is bound here to the library
// "vcdisk" (the stand-in in stubs/vcdisk). The rest of Module1 (Module1.cs) is the C++ runtime's start-up and exit
// code and stays out of the build.
internal unsafe partial class Module1
{
    [DllImport("vcdisk")]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern uint QueryMountedImages(void* __0, VDD_DISK_IMAGE_LIST* __1, uint __2);

    [DllImport("vcdisk")]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern uint UnmountImage(void* __0, uint __1, int __2);

    [DllImport("vcdisk")]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern uint MountImage(void* __0, char* __1, int __2, [MarshalAs(UnmanagedType.U2)] char __3, int* __4, uint* __5);

    [DllImport("vcdisk")]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern uint OpenDiskDriver(void** __0);

    [DllImport("vcdisk")]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern uint LoadDiskDriver(char* __0);

    [DllImport("vcdisk")]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern uint UnloadDiskDriver(void* __0, int __1);

    [DllImport("ucrtbased.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="malloc", SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void* malloc(uint __0);

    [DllImport("ucrtbased.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void free(void* __0);
}

// The driver's list of mounted images: a uint count, then the entries (see DiskImage.GetMountInfo).
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct VDD_DISK_IMAGE_LIST
{
}
