/*
 * Opaque native value type with a declared size of 53 bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 53)]
internal struct NativeBlock53
{
	private long data;
}
