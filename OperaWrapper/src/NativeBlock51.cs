/*
 * Opaque native value type with a declared size of 51 bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 51)]
internal struct NativeBlock51
{
	private long data;
}
