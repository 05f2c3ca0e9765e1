/*
 * Opaque native value type declared as 28 bytes, one private int.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct IntBlock28A
{
	private int data;
}
