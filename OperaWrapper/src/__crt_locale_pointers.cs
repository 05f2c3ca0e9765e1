/*
 * Opaque 16-byte native C++ value type with no accessible members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct __crt_locale_pointers
{
	private long data;
}
