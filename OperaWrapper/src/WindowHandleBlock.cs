/*
 * Opaque native C++ value type of 4 bytes with one private int.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct WindowHandleBlock
{
	private int data;
}
