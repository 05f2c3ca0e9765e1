/*
 * Opaque 16-byte native value type whose Destroy hands its pointer to
 * Module1.__ExceptionPtrDestroy.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct exception_ptr
	{
		[SpecialName]
		public unsafe static void Destroy(exception_ptr* pointer)
		{
			Module1.__ExceptionPtrDestroy((void*)pointer);
		}

		private long data;
	}
}
