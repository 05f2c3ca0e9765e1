/*
 * Serializable exception in ModuleSupport whose three constructors only forward message, inner
 * exception or serialization data to System.Exception.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ModuleSupport
{
	[Serializable]
	internal class Exception : System.Exception
	{
		protected Exception(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public Exception(string message, System.Exception innerException) : base(message, innerException)
		{
		}

		public Exception(string message) : base(message)
		{
		}
	}
}
