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
    public static extern uint QueryMountedImages(void* driver, VDD_DISK_IMAGE_LIST* list, uint size);

    [DllImport("vcdisk")]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern uint UnmountImage(void* driver, uint imageNumber, int force);

    /// <summary>
    /// The path goes across as a raw UTF-16 pointer, so the caller keeps the string pinned for the
    /// whole call. The drive letter is marshalled as one 16-bit unit.
    /// </summary>
    [DllImport("vcdisk")]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern uint MountImage(void* driver, char* path, int readOnly, [MarshalAs(UnmanagedType.U2)] char driveLetter, int* diskNumber, uint* imageNumber);

    /// <summary>
    /// The handle written through this pointer is the driver argument that the other calls take.
    /// </summary>
    [DllImport("vcdisk")]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern uint OpenDiskDriver(void** driver);

    [DllImport("vcdisk")]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern uint LoadDiskDriver(char* path);

    [DllImport("vcdisk")]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern uint UnloadDiskDriver(void* driver, int flags);

    /// <summary>
    /// A block from this malloc is released through the free below, which is bound to the same C
    /// runtime library. Another allocator's free does not apply to it.
    /// </summary>
    [DllImport("ucrtbased.dll", CallingConvention=CallingConvention.Cdecl, EntryPoint="malloc", SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void* malloc(uint size);

    [DllImport("ucrtbased.dll", CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    public static extern void free(void* memory);
}

// The driver's list of mounted images: a uint count, then the entries (see DiskImage.GetMountInfo).
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct VDD_DISK_IMAGE_LIST
{
}
