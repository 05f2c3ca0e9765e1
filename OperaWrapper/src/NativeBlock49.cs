/*
 * Opaque native value type with a declared size of 49 bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 49)]
internal struct NativeBlock49
{
	private long data;
}
