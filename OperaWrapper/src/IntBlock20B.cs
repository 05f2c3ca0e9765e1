/*
 * Opaque 20-byte native value type with no members beyond one int.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct IntBlock20B
{
	private int data;
}
