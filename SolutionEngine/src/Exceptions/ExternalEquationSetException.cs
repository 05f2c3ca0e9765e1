/*
 * Carries a failure raised from an external equation set together with the model and the variable
 * values in effect at the time. Both are held in NonSerialized fields behind read-only properties,
 * so they exist only on an instance built by the three-argument constructor and are absent after
 * serialization. The other public constructors throw DoesNotExecuteException with their arguments
 * in its text. ToSummaryString turns the message and inner exception into one text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ixvoto.Utilities;

using SimSci.SimCentral.Interfaces;

namespace SolutionEngine.Exceptions
{
    [Serializable]
    public class ExternalEquationSetException : Exception
    {
        [NonSerialized]
        private readonly IExternalEquationSet externalModel;

        [NonSerialized]
        private readonly Dictionary<string, double> variablesDouble;

        public ExternalEquationSetException()
        {
            throw new DoesNotExecuteException("This constructor should not be executed: ExternalEquationSetException()");
        }

        public ExternalEquationSetException(string message)
        {
            throw new DoesNotExecuteException("This constructor should not be executed: ExternalEquationSetException(string):  " + message);
        }

        public ExternalEquationSetException(string message, Exception inner)
        {
            throw new DoesNotExecuteException("This constructor should not be executed: ExternalEquationSetException(string, Exception)  " + message + "  " + inner);
        }

        protected ExternalEquationSetException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// External model that threw exception
        /// </summary>
        public IExternalEquationSet ExternalModel
        {
            get
            {
                return externalModel;
            }
        }

        /// <summary>
        /// Variables set when exception was thrown
        /// </summary>
        public Dictionary<string, double> VariablesDouble
        {
            get
            {
                return variablesDouble;
            }
        }

        public ExternalEquationSetException(IExternalEquationSet externalModel, Dictionary<string, double> variables, string message)
            : base(message)
        {
            this.externalModel = externalModel;
            // The dictionary reference is kept as given, so later changes the caller makes to it
            // are visible through VariablesDouble.
            variablesDouble = variables;
        }

        /// <summary>
        /// Summary string
        /// </summary>
        /// <returns>Summary string</returns>
        public string ToSummaryString()
        {
            PooledStringBuilder psb = PooledStringBuilder.GetInstance();
            var stringBuilder = psb.Builder;
            // Each part is written only when present, using Append with no line break between
            // them; with an empty message and no inner exception the result is an empty string.
            if (Message.Length > 0)
            {
                stringBuilder.Append("Message:  " + Message);
            }

            if (InnerException != null)
            {
                stringBuilder.Append("InnerException:  " + InnerException?.ToString());
            }

            return psb.ToStringAndFree();
        }
    }
}
