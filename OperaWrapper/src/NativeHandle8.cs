/*
 * Opaque 8-byte native value type whose static Destroy passes the given pointer to Module1.all.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct NativeHandle8
{
	[SpecialName]
	public unsafe static void Destroy(NativeHandle8* pointer)
	{
		Module1.all(pointer);
	}

	private long data;
}
