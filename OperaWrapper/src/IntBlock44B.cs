/*
 * Opaque 44-byte native value type with no members beyond one int.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 44)]
internal struct IntBlock44B
{
	private int data;
}
