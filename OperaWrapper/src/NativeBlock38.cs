/*
 * Opaque native value type with a declared size of 38 bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 38)]
internal struct NativeBlock38
{
	private long data;
}
