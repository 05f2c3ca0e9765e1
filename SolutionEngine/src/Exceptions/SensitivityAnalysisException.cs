/*
 * Exception for sensitivity analysis whose Message also reports the inner exception's message.
 */
using System;
using System.Text;

namespace SolutionEngine.Exceptions
{
    [Serializable]
    public class SensitivityAnalysisException : Exception
    {
        public SensitivityAnalysisException(string message, Exception inner = null)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Each message is followed by a newline, so the text always ends with one, and the inner
        /// message line appears only when InnerException is set.
        /// </summary>
        public override string Message
        {
            get
            {
                var builder = new StringBuilder();
                builder.AppendLine(base.Message);
                if (InnerException != null)
                {
                    builder.AppendLine(InnerException.Message);
                }

                return builder.ToString();
            }
        }
    }
}
