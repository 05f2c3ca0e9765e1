/*
 * Opaque native value type with a declared size of 52 bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 52)]
internal struct NativeBlock52
{
	private long data;
}
