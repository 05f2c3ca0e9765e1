/*
 * Opaque native value type with a declared size of 41 bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 41)]
internal struct NativeBlock41
{
	private long data;
}
