/*
 * Passes both pointers unchanged to the native Module1.AssignValue; the struct has no managed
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
internal unsafe struct NativeValueAssign
{
  [SpecialName]
  public static void AssignFrom(NativeValueAssign* __get_ref_s, NativeValueAssign* __get_ref_t)
  {
    Module1.AssignValue(__get_ref_s, __get_ref_t);
  }
}
