/*
 * Opaque native value type with a declared size of 35 bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 35)]
internal struct NativeBlock35
{
	private long data;
}
