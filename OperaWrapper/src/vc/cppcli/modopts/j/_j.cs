/*
 * Three empty internal marker classes with no members or behavior.
 */
using System.Runtime.CompilerServices;

namespace vc.cppcli.modopts.j
{
	internal class IsChar8_t
	{
	}

	internal class IsChar16_t
	{
	}

	internal class IsChar32_t
	{
	}
}
