/*
 * Reports a solver failure with the solver name, block and iteration history in effect, and
 * formats them into readable summaries. The full constructor checks the history with
 * ThrowIfNullArgument and stores all three in NonSerialized fields; the other public constructors
 * throw DoesNotExecuteException. ToSummaryString and ToBriefSummaryString both draw on
 * InnerEquationExceptions, which gathers EquationException instances from the inner exception so
 * their texts can be appended or returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;

using SimCentral.Server.Solver.Interfaces;

namespace SolutionEngine.Exceptions
{
    [Serializable]
    public class SolverException : Exception
    {
        public SolverException(string message, Exception inner, string solverName, BlockId blockId, IIterationHistoryCollection iterationHistory)
            : base(message, inner)
        {
            // ToSummaryString dereferences iterationHistory with no null check of its own, so the
            // argument is checked here before being stored.
            iterationHistory.ThrowIfNullArgument("iterationHistory", "SolverException constructor");
            this.iterationHistory = iterationHistory;
            this.solverName = solverName;
            this.blockId = blockId;
        }

        public SolverException()
        {
            throw new DoesNotExecuteException("This constructor should not be executed: SolverException()");
        }

        public SolverException(string message)
        {
            throw new DoesNotExecuteException("This constructor should not be executed: SolverException(string):  " + message);
        }

        public SolverException(string message, Exception inner)
        {
            throw new DoesNotExecuteException("This constructor should not be executed: SolverException(string, Exception): " + message, inner);
        }

        protected SolverException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// These fields are not serialized, so an instance produced by the serialization
        /// constructor holds null or default values for them.
        /// </summary>
        [NonSerialized]
        private readonly string solverName;

        [NonSerialized]
        private readonly BlockId blockId;

        [NonSerialized]
        private readonly IIterationHistoryCollection iterationHistory;

        /// <summary>
        /// IIterationHistory manager that was executing when exception was thrown
        /// </summary>
        public IIterationHistoryCollection IterationHistory 
        { 
            get 
            { 
                return iterationHistory; 
            } 
        }

        /// <summary>
        /// Summary string
        /// </summary>
        /// <returns>Summary string</returns>
        public string ToSummaryString()
        {
            PooledStringBuilder psb = PooledStringBuilder.GetInstance();
            var stringBuilder = psb.Builder;
            stringBuilder.AppendLine(iterationHistory.Summary(string.Empty, blockId));
            // The reported iteration is one below the count, e.g. Iterations of 5 is shown as
            // iteration 4.
            int totalIterations = IterationHistory.Iterations - 1;
            stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "Solver '{0}' iteration {1}. Block {2}", solverName, totalIterations, blockId);

            if (Message.Length > 0)
            {
                // The message goes on the same line as the solver line, after three spaces and
                // followed by a period.
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "   {0}.", Message);
            }

            var equationExceptions = this.InnerEquationExceptions();
            if (equationExceptions.Count > 0)
            {
                stringBuilder.AppendLine();
                foreach (var e in equationExceptions)
                {
                    // The three-space indent applies only to the first line of each LongMessage,
                    // which may span several lines.
                    stringBuilder.AppendLine(StringUtilities.FormatWith("   {0}", e.LongMessage));
                }
            }

            return psb.ToStringAndFree();
        }

        /// <summary>
        /// Brief summary string
        /// </summary>
        /// <returns>Brief summary string</returns>
        public string ToBriefSummaryString()
        {
            var equationExceptions = this.InnerEquationExceptions();
            if (equationExceptions.Count > 0)
            {
                // Only the first equation's short Summary is returned; without any equation
                // exception the full summary is used instead.
                return equationExceptions[0].Summary;
            }

            return this.ToSummaryString();
        }

        private List<EquationException> InnerEquationExceptions()
        {
            var equationExceptions = new List<EquationException>();
            if (InnerException is EquationException)
            {
                equationExceptions.Add(InnerException as EquationException);
            }
            else if (InnerException is AggregateException)
            {
                // Only direct children of the AggregateException are examined, so
                // EquationExceptions nested in a further AggregateException are not collected;
                // order follows InnerExceptions.
                foreach (var e in ((AggregateException)InnerException).InnerExceptions.Where(e => e is EquationException))
                {
                    equationExceptions.Add(e as EquationException);
                }
            }

            // Any other inner exception, or none, yields an empty list.
            return equationExceptions;
        }
    }
}
