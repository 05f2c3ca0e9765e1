using System;
using System.Runtime.Serialization;

namespace Ixvoto.Math.Parser
{
	/// <summary>
	/// Exception encapsulation an invalid argument / operand to a function .
	/// </summary>
	[Serializable]
	public class ParserInvalidArgumentException : ParserException
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="msg">Exception detail message.</param>
		public ParserInvalidArgumentException( string msg ) : base( msg )
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public ParserInvalidArgumentException()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="msg">Exception detail message.</param>
		/// <param name="exception">Inner exception.</param>
		public ParserInvalidArgumentException( string msg, Exception exception ) : base( msg, exception )
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="msg">Exception detail message.</param>
		/// <param name="exception">Inner exception.</param>
		/// <param name="formula">Invalid formula.</param>
		/// <param name="position">Position of the error within the formula.</param>
		public ParserInvalidArgumentException( string msg, Exception exception, string formula, int position ) : base( msg, exception, formula, position )
		{
		}

		/// <summary>
		/// Constructor for binary (de)serialization.
		/// </summary>
		/// <param name="info">Serialization information for object.</param>
		/// <param name="context">Streaming context.</param>
		protected ParserInvalidArgumentException( SerializationInfo info, StreamingContext context ) : base( info, context )
		{
		}
	}
}
