/*
 * Opaque native value type with a declared size of 42 bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 42)]
internal struct NativeBlock42
{
	private long data;
}
