/*
 * Opaque native C++ value type of 16 bytes, exposing no members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _CUSTOM_SYSTEM_EVENT_TRIGGER_CONFIG
{
	private long data;
}
