/*
 * Opaque native value type with a declared size of 37 bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 37)]
internal struct NativeBlock37
{
	private long data;
}
