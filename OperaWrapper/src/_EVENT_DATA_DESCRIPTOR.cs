/*
 * Opaque 16-byte native value type with five nested 4-byte unions, each of which also nests a
 * 4-byte struct holding one short. None of these types exposes members, so they only give the
 * native layout a managed name; UnsafeValueType marks the outer type as containing an unmanaged
 * buffer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _EVENT_DATA_DESCRIPTOR
{
	/// <summary>
	/// Explicit layout with the int at offset 0 fills the declared 4 bytes exactly; the other four
	/// unions repeat this shape.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 4)]
	[NativeCppClass]
	internal struct EventDataIntUnionE
	{
		/// <summary>
		/// Its declared size of 4 bytes is larger than the 2-byte short, so the remaining bytes are
		/// padding.
		/// </summary>
		[NativeCppClass]
		[StructLayout(LayoutKind.Sequential, Size = 4)]
		internal struct EventDataShortFieldE
		{
			private short value;
		}

		[FieldOffset(0)]
		private int value;
	}

	[StructLayout(LayoutKind.Explicit, Size = 4)]
	[NativeCppClass]
	internal struct EventDataIntUnionD
	{
		[NativeCppClass]
		[StructLayout(LayoutKind.Sequential, Size = 4)]
		internal struct EventDataShortFieldD
		{
			private short value;
		}

		[FieldOffset(0)]
		private int value;
	}

	[StructLayout(LayoutKind.Explicit, Size = 4)]
	[NativeCppClass]
	internal struct EventDataIntUnion
	{
		[NativeCppClass]
		[StructLayout(LayoutKind.Sequential, Size = 4)]
		internal struct EventDataShortField
		{
			private short value;
		}

		[FieldOffset(0)]
		private int value;
	}

	[StructLayout(LayoutKind.Explicit, Size = 4)]
	[NativeCppClass]
	internal struct EventDataIntUnionC
	{
		[NativeCppClass]
		[StructLayout(LayoutKind.Sequential, Size = 4)]
		internal struct EventDataShortFieldC
		{
			private short value;
		}

		[FieldOffset(0)]
		private int value;
	}

	[StructLayout(LayoutKind.Explicit, Size = 4)]
	[NativeCppClass]
	internal struct EventDataIntUnionB
	{
		[NativeCppClass]
		[StructLayout(LayoutKind.Sequential, Size = 4)]
		internal struct EventDataShortFieldB
		{
			private short value;
		}

		[FieldOffset(0)]
		private int value;
	}

	private long data;
}
