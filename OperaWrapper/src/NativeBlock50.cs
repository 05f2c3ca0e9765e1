/*
 * Opaque native value type with a declared size of 50 bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 50)]
internal struct NativeBlock50
{
	private long data;
}
