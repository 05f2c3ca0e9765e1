/*
 * Opaque native C++ value type of 36 bytes with no members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct _s__RTTIBaseClassDescriptor
{
	private int data;
}
