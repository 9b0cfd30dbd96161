using System.Runtime.InteropServices;

namespace Dravelin.SharedCore.Utils
{
    public class KernelWrapper
    {
        const string DllName = "kernel32.dll";

        /// <summary>
        /// Returns nonzero on success and zero on failure, so only trust the counts after a nonzero
        /// result. Under disk quotas, bytes available can be less than total free.
        /// </summary>
        [DllImport(DllName)]
        public static extern int GetDiskFreeSpaceEx(string lpDirectoryName,                    // pointer to the directory name
                                                          ref long lpFreeBytesAvailable,    // receives the number of bytes on
                                                          // disk available to the caller
                                                          ref long lpTotalNumberOfBytes,    // receives the number of bytes on
                                                          // disk
                                                          ref long lpTotalNumberOfFreeBytes // receives the free bytes
            );                                                     

    }
}
