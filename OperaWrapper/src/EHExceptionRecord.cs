/*
 * Opaque 64-byte native C++ value type with a nested 32-byte EHParameters type; neither exposes
 * any members.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 64)]
internal struct EHExceptionRecord
{
	[NativeCppClass]
	[CLSCompliant(false)]
	[StructLayout(LayoutKind.Sequential, Size = 32)]
	public struct EHParameters
	{
		private long data;
	}

	private long data;
}
