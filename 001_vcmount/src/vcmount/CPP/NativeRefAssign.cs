/*
 * Passes both pointers unchanged to the native Module1.AssignReference; the struct has no managed
 * fields and only reserves 16 bytes so pointers to it match the native object's size.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable disable
namespace std;

[NativeCppClass]
[Microsoft.VisualC.MiscellaneousBits(64)]
[Microsoft.VisualC.DebugInfoInPDB]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal unsafe struct NativeRefAssign
{
  [SpecialName]
  public static void AssignFrom(NativeRefAssign* __get_ref_s, NativeRefAssign* __get_ref_t)
  {
    Module1.AssignReference(__get_ref_s, __get_ref_t);
  }
}
