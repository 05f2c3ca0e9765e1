/*
 * Opaque native value type with a declared size of 45 bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 45)]
internal struct NativeBlock45
{
	private long data;
}
