/*
 * Opaque 72-byte native C++ value type holding one private long.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 72)]
internal struct _TP_CALLBACK_ENVIRON_V3
{
	private long data;
}
