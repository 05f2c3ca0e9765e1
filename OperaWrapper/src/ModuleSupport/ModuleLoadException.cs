/*
 * Serializable exception in ModuleSupport whose constructors pass message, inner exception or
 * serialization data straight to System.Exception.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ModuleSupport
{
	[Serializable]
	internal class ModuleLoadException : System.Exception
	{
		/// <summary>
		/// Message text for a failure that follows the primary load failure; it ends with a
		/// newline.
		/// </summary>
		public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

		protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public ModuleLoadException(string message, System.Exception innerException) : base(message, innerException)
		{
		}

		public ModuleLoadException(string message) : base(message)
		{
		}
	}
}
