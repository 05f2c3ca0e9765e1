/*
 * Exception type carrying two failures: the primary one as InnerException and a later one in
 * NestedException. ToString lays both out in labeled start and end sections after the type name
 * and message. GetObjectData and the protected constructor move NestedException through
 * serialization under the key "NestedException", so both must keep that key and the
 * System.Exception type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security;

namespace ModuleSupport
{
	[Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

		private System.Exception nestedException;

		protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			NestedException = (System.Exception)info.GetValue("NestedException", typeof(System.Exception));
			GC.KeepAlive(this);
		}

		public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException) : base(message, innerException)
		{
			NestedException = nestedException;
		}

		public System.Exception NestedException
		{
			get
			{
				return nestedException;
			}
			set
			{
				nestedException = value;
			}
		}

		/// <summary>
		/// Fills {0} to {3} with the runtime type, Message, InnerException text and NestedException
		/// text, in the same layout as formatString; any null becomes an empty string, so a missing
		/// inner or nested exception still prints its section markers around an empty body.
		/// </summary>
		public override string ToString()
		{
			string innerText;
			string nestedText;
			if (base.InnerException != null)
			{
				innerText = base.InnerException.ToString();
			}
			else
			{
				innerText = string.Empty;
			}
			if (NestedException != null)
			{
				nestedText = NestedException.ToString();
			}
			else
			{
				nestedText = string.Empty;
			}
			object[] array = new object[4];
			Type type = this.GetType();
			array[0] = type;
			string messageText;
			if (this.Message != null)
			{
				messageText = this.Message;
			}
			else
			{
				messageText = string.Empty;
			}
			array[1] = messageText;
			string innerPart;
			if (innerText != null)
			{
				innerPart = innerText;
			}
			else
			{
				innerPart = string.Empty;
			}
			array[2] = innerPart;
			string nestedPart;
			if (nestedText != null)
			{
				nestedPart = nestedText;
			}
			else
			{
				nestedPart = string.Empty;
			}
			array[3] = nestedPart;
			string result = string.Format("\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n", array);
			GC.KeepAlive(this);
			return result;
		}

		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Inherited exception fields are stored by base.GetObjectData; only NestedException is
			// added here.
			base.GetObjectData(info, context);
			info.AddValue("NestedException", (object)NestedException, typeof(System.Exception));
			GC.KeepAlive(this);
		}
	}
}
