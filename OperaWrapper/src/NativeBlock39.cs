/*
 * Opaque native value type with a declared size of 39 bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 39)]
internal struct NativeBlock39
{
	private long data;
}
