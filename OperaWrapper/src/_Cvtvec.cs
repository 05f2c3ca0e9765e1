/*
 * Opaque 44-byte native C++ value type holding one private int.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 44)]
internal struct _Cvtvec
{
	private int data;
}
