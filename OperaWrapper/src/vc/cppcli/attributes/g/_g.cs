/*
 * Repeatable assembly attribute that takes a name argument it never stores.
 */
using System;

namespace vc.cppcli.attributes.g
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	internal class CppInlineNamespaceAttribute : Attribute
	{
		public CppInlineNamespaceAttribute(string name)
		{
		}
	}
}
