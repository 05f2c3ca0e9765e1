/*
 * Opaque 80-byte native value type, the target of OperaWrapper's optimizableModel pointer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 80)]
internal struct OptimizableModel
{
	private long data;
}
