/*
 * Opaque native value type declared as 68 bytes, one private int.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 68)]
internal struct IntBlock68
{
	private int data;
}
