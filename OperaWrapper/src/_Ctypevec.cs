/*
 * Opaque 32-byte native C++ value type holding one private long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct _Ctypevec
{
	private long data;
}
