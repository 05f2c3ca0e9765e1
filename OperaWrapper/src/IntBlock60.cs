/*
 * Opaque native value type declared as 60 bytes, one private int.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 60)]
internal struct IntBlock60
{
	private int data;
}
