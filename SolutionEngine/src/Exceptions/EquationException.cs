/*
 * Builds an exception tied to one equation, holding its number, name, description and formula plus
 * two prebuilt texts. The full constructor stores the equation fields, then calls GetSummary,
 * which reads them along with the base Message and InnerException, and finally wraps that summary
 * with a variable table into LongMessage. The shorter public constructors throw a plain Exception
 * carrying their arguments in its text, so only the full constructor and the serialization
 * constructor yield an instance.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ixvoto.Math.Exceptions;
using Ixvoto.Utilities;

namespace SolutionEngine.Exceptions
{
    [Serializable]
    public class EquationException : Exception
    {
        public EquationException()
        {
            throw new Exception("This constructor should not be executed: EquationException()");
        }

        public EquationException(string message)
        {
            throw new Exception("This constructor should not be executed: EquationException(string):  " + message);
        }

        public EquationException(string message, Exception inner)
        {
            throw new Exception("This constructor should not be executed: EquationException(string, Exception)  " + message + "  " + inner);
        }

        public EquationException(string message, Exception inner, int equationNumber, string equationName, string equationFormula, string equationDescription, string variableTable = "")
            : base(message, inner)
        {
            EquationFormula = equationFormula;
            EquationDescription = equationDescription;
            EquationNumber = equationNumber;
            EquationName = equationName;
            // GetSummary must run after the four assignments above because it formats them;
            // Message and InnerException are already set by the base constructor.
            Summary = GetSummary();

            PooledStringBuilder psb = PooledStringBuilder.GetInstance();
            var stringBuilder = psb.Builder;
            stringBuilder.AppendLine(Summary);
            stringBuilder.AppendLine();
            stringBuilder.AppendLine(variableTable);

            // With an empty variableTable, TrimEnd strips the trailing newlines and LongMessage
            // equals Summary.
            LongMessage = psb.ToStringAndFree().TrimEnd();
        }

        /// <summary>
        /// Only what the base Exception reads from info is restored; the equation fields, Summary
        /// and LongMessage keep their defaults.
        /// </summary>
        protected EquationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        protected readonly string EquationFormula;

        public string Summary { get; private set; }

        public string EquationName { get; private set; }

        public string EquationDescription { get; private set; }

        public int EquationNumber { get; private set; }

        public string LongMessage { get; private set; }

        private string GetSummary()
        {
            PooledStringBuilder psb = PooledStringBuilder.GetInstance();
            var stringBuilder = psb.Builder;
            stringBuilder.AppendLine(StringUtilities.FormatWith("{0}       {1}", EquationName, EquationDescription));
            stringBuilder.AppendLine(StringUtilities.FormatWith("{0}", EquationFormula));
            stringBuilder.AppendLine();
            stringBuilder.AppendLine(Message);
            // A SimSciMathException contributes its own summary string, any other inner exception
            // contributes only its Message, and with no inner exception the summary ends at
            // Message.
            if (InnerException != null)
            {
                var derived = InnerException as SimSciMathException;
                if (derived != null)
                {
                    stringBuilder.AppendLine(derived.ToSummaryString());
                }
                else
                {
                    stringBuilder.Append(InnerException.Message);
                }
            }

            return psb.ToStringAndFree().TrimEnd();
        }
    }
}
