/*
 * Mirrors the Windows LSA_OBJECT_ATTRIBUTES structure for interop, so sequential layout keeps
 * field order matching the native one.
 */
using System.Runtime.InteropServices;

namespace RtsTaskCommon
{
	[StructLayout(LayoutKind.Sequential)]
	internal struct LSA_OBJECT_ATTRIBUTES
	{
		internal int Length;
		internal nint RootDirectory;
		internal nint ObjectName;
		internal int Attributes;
		internal nint SecurityDescriptor;
		internal nint SecurityQualityOfService;
	}
}
