/*
 * Base class sets static _Needs_Context to true; both derived classes declare their own false
 * field that hides it.
 */
using System.Runtime.CompilerServices;

namespace msclr.interop
{
	internal class context_node_base
	{
		public static bool _Needs_Context = true;
	}

	internal class ContextFreeNode : context_node_base
	{
		public static bool _Needs_Context = false;
	}

	internal class ContextFreeMarker : context_node_base
	{
		public static bool _Needs_Context = false;
	}
}
