/*
 * Opaque 8-byte native C++ value type holding one private long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct _iobuf
{
	private long data;
}
