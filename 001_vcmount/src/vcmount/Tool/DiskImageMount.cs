/*
 * Mounts a disk image through the handle of the currently loaded driver and wraps the image number
 * reported by the native call in a DiskImage, throwing a Win32Exception for any nonzero status.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Dravelin.Shared.Tools.Mount {
    public partial class DiskImage {
        // driveLetter: the letter to mount the image's volume on, '\xFF' for none.
        public static unsafe DiskImage Mount(string path, [MarshalAs(UnmanagedType.U1)]bool readOnly, char driveLetter) {
            int diskNumber;
            uint imageNumber;
            uint hr;

            // Pins the string so the native call receives a stable pointer to its characters for
            // the duration of the call.
            fixed (char* p = path)
            {
                hr = Module1.MountImage(VirtualDiskDriver.Current.Handle, p, readOnly ? 1 : 0, driveLetter, &diskNumber, &imageNumber);
            }

            if (hr != 0)
            {
                // The unchecked cast lets a status above int.MaxValue become a negative
                // NativeErrorCode instead of raising OverflowException in a checked context.
                throw new Win32Exception(unchecked((int)hr), "can't mount image");
            }

            return new DiskImage(imageNumber);
        }
    }
}
