/*
 * Serializable exception offering only a parameterless constructor, giving the default message,
 * plus the serialization constructor.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ModuleSupport
{
	[Serializable]
	internal class OpenMPWithMultipleAppdomainsException : System.Exception
	{
		protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public OpenMPWithMultipleAppdomainsException()
		{
		}
	}
}
