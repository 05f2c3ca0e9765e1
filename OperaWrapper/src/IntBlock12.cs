/*
 * Opaque native value type declared as 12 bytes, one private int.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct IntBlock12
{
	private int data;
}
