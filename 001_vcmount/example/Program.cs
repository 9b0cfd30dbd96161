/*
 * Takes a driver file and image paths from the command line and returns 0 on success, 2 for too
 * few arguments and 1 when any step fails with a Win32Exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dravelin.Shared.Tools.Mount.Example {
    // Loads the virtual-disk driver, mounts each image file read-only, lists them, unmounts the first one
    // and unloads the driver.
    //   mono bin/mountexample.exe <driver file> <image file>...
    static class Program {
        static int Main(string[] args) {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: mountexample <driver file> <image file>...");
                return 2;
            }

            try
            {
                // The driver has to be loaded first, because DiskImage.Mount passes
                // VirtualDiskDriver.Current.Handle to the native call.
                VirtualDiskDriver.Load(args[0]);
                try
                {
                    var images = new List<DiskImage>();
                    for (int n = 1; n < args.Length; n++)
                        images.Add(DiskImage.Mount(args[n], true));

                    foreach (var image in images)
                    {
                        var info = image.GetMountInfo();
                        Console.WriteLine("mounted {0}{1}, volumes {2}", info.ImagePath, info.ReadOnly ? " read-only" : "", string.Join(", ", info.VolumeGuids));
                    }

                    // images[0] always exists here, since at least one image path was required and
                    // any failed mount has already thrown.
                    images[0].Unmount(false);
                    Console.WriteLine("unmounted {0}", args[1]);
                    return 0;
                }
                finally
                {
                    // Runs on success and on any exception, so the driver is unloaded before the
                    // catch below prints the error.
                    VirtualDiskDriver.Unload();
                }
            }
            catch (Win32Exception e)
            {
                // e.Message is the text given when the exception was thrown, such as "can't mount
                // image"; the second Win32Exception built from the same code supplies the system's
                // description of that code.
                Console.Error.WriteLine("{0}: {1}", e.Message, new Win32Exception(e.NativeErrorCode).Message);
                return 1;
            }
        }
    }
}
