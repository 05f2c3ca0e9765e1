using System;
using System.Runtime.Serialization;
using System.Text;
using Ixvoto.Utilities;

namespace Ixvoto.Math.Parser
{
	/// <summary>
	/// Exception thrown by the Parser to message details regarding parser errors.
	/// </summary>
	[Serializable]
	public class ParserException : Exception
	{
		/// <summary>
		/// Only the three- and four-argument constructors set formula and position (the
		/// three-argument one sets position -1). With any other constructor, formula stays null
		/// and position stays 0, so the summary shows only the message.
		/// </summary>
		private readonly string formula;
		private readonly int    position;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ParserException()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="msg">Exception detail message.</param>
		public ParserException(string msg) : base(msg)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="msg">Exception detail message.</param>
		/// <param name="exception">Inner exception.</param>
		public ParserException(string msg, Exception exception) : base(msg, exception)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="msg">Exception detail message.</param>
		/// <param name="exception">Inner exception.</param>
		/// <param name="formula">Invalid formula.</param>
		/// <param name="position">Position of the error within the formula.</param>
		public ParserException(string msg, Exception exception, string formula, int position) : base(msg, exception)
		{
			this.formula  = formula;
			this.position = position;
		}

		/// <summary>
		/// Constructor for an error that belongs to the whole formula, with no position in it.
		/// </summary>
		/// <param name="msg">Exception detail message.</param>
		/// <param name="exception">Inner exception.</param>
		/// <param name="formula">Invalid formula.</param>
		public ParserException(string msg, Exception exception, string formula) : this(msg, exception, formula, -1)
		{
		}

		/// <summary>
		/// Constructor for binary (de)serialization.
		/// </summary>
		/// <param name="info">Serialization information for object.</param>
		/// <param name="context">Streaming context.</param>
		protected ParserException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Generates a string summary of the exception
		/// </summary>
		/// <returns>String summary</returns>
		public string ToSummaryString()
		{
			PooledStringBuilder psb     = PooledStringBuilder.GetInstance();
			StringBuilder       builder = psb.Builder;

			builder.Append("{0}.".FormatWith( Message ));
			// Position is printed only together with a non-empty formula, because an offset alone
			// has no text to point into.
			if( !string.IsNullOrEmpty( formula ) )
			{
				builder.Append( "   Formula  = '{0}'.".FormatWith( formula ) );
				// A negative position leaves out the position part but keeps the message and
				// formula.
				if( position >= 0)
				{
					builder.Append("   Position = '{0}'".FormatWith( position ) );
				}
			}
			return psb.ToStringAndFree();
		}
	}
}
