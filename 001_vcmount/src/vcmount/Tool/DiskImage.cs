/*
 * Handle to one image the virtual disk driver has mounted, identified by its image number.
 * GetMountInfo asks the driver for its list of mounted images and pulls out this image's path,
 * volume GUIDs and read-only flag. Unmount and Dispose ask the driver to release the image once.
 * Every driver call goes through VirtualDiskDriver.Current.Handle, so these methods throw if no
 * driver is loaded or it has been unloaded.
 */
using System;
using System.Runtime;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

using System.Collections.Generic;

namespace Dravelin.Shared.Tools.Mount {
    public partial class DiskImage : IDisposable {
        private uint imageNumber;
        private bool mounted;

        /// <summary>
        /// Instances are created only for an image that is already mounted, so mounted starts true.
        /// </summary>
        private DiskImage(uint imageNumber) {
            this.imageNumber = imageNumber;
            this.mounted = true;
        }

        public static DiskImage Mount(string path, [MarshalAs(UnmanagedType.U1)]bool readOnly) {
            return Mount(path, readOnly, '\xFF');
        }

        public bool Mounted {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return mounted;
            }
        }

        public unsafe MountedDiskInfo GetMountInfo() {
            void* v;
            byte* list;
            byte* target;
            byte* volume;
            uint i, j;
            uint size;

            var bufSize = 1024;

            // The buffer starts at 1024 bytes. Each retry frees it and doubles the size, for
            // example 1024, 2048 and then 4096, until the query returns 0.
            v = Module1.malloc(1024);

            if (v != null)
            {
                while(true)
                {
                    var hr = Module1.QueryMountedImages(VirtualDiskDriver.Current.Handle, (VDD_DISK_IMAGE_LIST*)v, (uint)bufSize);
                    if (hr == 0) break;

                    Module1.free(v);
                    // Only the result 0x7A leads to a retry with a larger buffer; any other
                    // nonzero result throws, and the buffer has already been freed.
                    if (hr != 0x7A)
                    {
                        throw new Win32Exception(unchecked((int)hr), "can't query mounted images");
                    }

                    bufSize <<= 1;

                    v = Module1.malloc((uint)bufSize);
                    if (v == null)
                    {
                        throw new OutOfMemoryException();
                    }
                }
            }
            else
            {
                throw new OutOfMemoryException();
            }

            list = (byte*)v;
            target = list + 4;

            // The buffer starts with the entry count. Each entry holds the offset of the next
            // entry, measured from list + 4, at byte 20, and the image number at byte 4. The loop
            // stops at the first match.
            for(i=0, size = *(uint*)list; i < size; i++, target = list + 4 + *(int*)(target + 20))
            {
                if (*(uint*)(target + 4) == imageNumber)
                {
                    break;
                }
            }

            // Having i equal the count means no entry matched; the buffer is freed before
            // throwing.
            if (i == size)
            {
                Module1.free(v);
                throw new InvalidOperationException("image is not mounted");
            }

            // The path offset at byte 16 is also measured from list + 4, and the string is read up
            // to its first null character.
            var path = new string((char*)(list + 4 + *(int*)(target + 16)));

            var guids = new List<Guid>(*(int*)(target + 12));

            volume = target + 24;
            // The volume count is at byte 12, and the GUIDs follow from byte 24 as 16-byte
            // records, split into the Guid constructor's parts.
            for(j=0, size = *(uint*)(target + 12); j < size; j++, volume += 16)
            {
                var guid = new Guid(*(uint*)volume,
                    *(ushort*)(volume + 4),
                    *(ushort*)(volume + 6),
                    volume[8],
                    volume[9],
                    volume[10],
                    volume[11],
                    volume[12],
                    volume[13],
                    volume[14],
                    volume[15]);

                guids.Add(guid);
            }

            // Any nonzero first byte of the entry means read-only.
            var readOnly = *target != 0;

            Module1.free(v);

            return new MountedDiskInfo(path, guids, readOnly);
        }

        public unsafe void Unmount([MarshalAs(UnmanagedType.U1)]bool force) {
            if (mounted)
            {
                // When force is true the driver gets 1, otherwise 0. On failure mounted stays
                // true, so the unmount can be tried again.
                uint hr = Module1.UnmountImage(VirtualDiskDriver.Current.Handle, imageNumber, force ? 1 : 0);
                if (hr != 0)
                {
                    throw new Win32Exception(unchecked((int)hr), "can't unmount image");
                }

                mounted = false;
            }
        }

        unsafe void disposing() {
            this.Unmount(true);
        }

        /// <summary>
        /// Unmounting is forced. Because Unmount throws on a driver error, Dispose can throw
        /// Win32Exception.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing) {
            if (disposing)
                this.Unmount(true);
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
