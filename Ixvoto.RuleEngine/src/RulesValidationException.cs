/*
 * Exception for failed rule validation, tagged with the IIsControlFlowException interface; its
 * constructors only pass their arguments on to Exception.
 */
namespace Ixvoto.RuleEngine {
	using System;
	using Ixvoto.Utilities;

	[Serializable()]
	public class RulesValidationException : Exception, IIsControlFlowException
	{
		public RulesValidationException()
			: base()
		{ }

		public RulesValidationException(string message)
			: base(message)
		{ }

		public RulesValidationException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		/// <summary>
		/// Serialization constructor, which lets this Serializable exception be rebuilt from
		/// SerializationInfo.
		/// </summary>
		protected RulesValidationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{ }
	}
}
