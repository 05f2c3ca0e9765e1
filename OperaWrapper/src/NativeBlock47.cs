/*
 * Opaque native value type with a declared size of 47 bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 47)]
internal struct NativeBlock47
{
	private long data;
}
