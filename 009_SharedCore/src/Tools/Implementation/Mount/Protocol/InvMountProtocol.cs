/*
 * Declares native entry points in vUtils.dll. One checks a system and setup folder pair against a
 * migration type and HAL type. The other writes the virtual disk driver's file name into a
 * caller-supplied Unicode StringBuilder of the given size.
 */
using System.Text;
using System.Runtime.InteropServices;
using Dravelin.SharedCore.Computer;

namespace Dravelin.SharedCore.Tools.Implementation.Mount.Protocol
{
    class InvMountProtocol
    {
        const string DllName = "vUtils.dll";

        [DllImport(DllName)]
        public static extern bool ValidateInstallFolder(byte[] systemFolder, byte[] setupFolder, int migrationType, HalType halType);

        [DllImport(DllName, SetLastError = false, CharSet = CharSet.Unicode)]
        public static extern void GetVirtualDiskDriverFileName(StringBuilder buffer, int sizebuf);
    }
}
