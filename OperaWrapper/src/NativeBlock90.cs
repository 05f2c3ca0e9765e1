/*
 * Opaque native value type with a declared size of 90 bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 90)]
internal struct NativeBlock90
{
	private long data;
}
