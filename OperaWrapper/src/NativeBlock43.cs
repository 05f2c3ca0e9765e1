/*
 * Opaque native value type with a declared size of 43 bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 43)]
internal struct NativeBlock43
{
	private long data;
}
