/*
 * Exception raised when a filter chain runs past its last filter. The parameterless constructor
 * supplies a default message telling callers to end the chain with 'Finally' or with a filter that
 * short-circuits.
 */
namespace Ixvoto.RuleEngine.RulesFramework {
	using System;

	[Serializable()]
	public class EndOfChainException : Exception
	{
		public EndOfChainException()
			: base("Next filter does not exist. Use 'Finally' or a filter that short-circuits before reaching the end of the chain")
		{ }

		public EndOfChainException(string message)
			: base(message)
		{ }

		public EndOfChainException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		protected EndOfChainException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{ }
	}
}
