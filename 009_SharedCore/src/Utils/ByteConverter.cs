using System.Runtime.InteropServices;
using System;


namespace Dravelin.SharedCore.Utils
{
    /// <summary>
    /// Provides methods to convert byte arrays to structures and back.
    /// </summary>
    public static class ByteConverter
    {
        /// <summary>
        /// Return a byte array from an arbitrary structure.
        /// Return byte[] with the bytes from the structure.
        /// </summary>
        public static byte[] GetBytes(object @object)
        {
            // The runtime type must have a layout the marshaler accepts. The result is exactly its
            // marshaled size.
            int objSize = Marshal.SizeOf(@object.GetType());
            IntPtr buff = Marshal.AllocCoTaskMem(objSize);

            try
            {
                // false: the buffer is new, so there is no old content to release.
                Marshal.StructureToPtr(@object, buff, false);
                byte[] retval = new byte[objSize];
                Marshal.Copy(buff, retval, 0, retval.Length);
                return retval;
            }
            finally
            {
                Marshal.FreeCoTaskMem(buff);
            }
        }


        /// <summary>
        /// Get an arbitrary structure from a byte array.
        /// Return Structure with the data from the byte array.
        /// </summary>
        /// <param name="bytes">Byte array with data to make the structure from.</param>
        /// <param name="type">Type of the object to create</param>
        public static object GetObject(byte[] bytes, Type type)
        {
            int objSize = Marshal.SizeOf(type);
            IntPtr buff = Marshal.AllocCoTaskMem(objSize);

            try
            {
                // A shorter array fills only the start of the structure; bytes past the marshaled
                // size are ignored.
                Marshal.Copy(bytes, 0, buff, Math.Min(bytes.Length, objSize));
                return Marshal.PtrToStructure(buff, type);
            }
            finally
            {
                Marshal.FreeCoTaskMem(buff);
            }
        }
    }
}
