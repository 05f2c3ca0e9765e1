/*
 * Wraps an exception raised while processing a client command as a TimerTickException with a fixed
 * title and a fixed message.
 */
namespace SimCentral.Client.DataServices.DataAccess
{
    using System;

    [Serializable]
    public class UnexpectedTimerTickException : TimerTickException
    {
        private const string DetailMessage = "An unexpected error occurred processing a command on the client.";

        public UnexpectedTimerTickException(Exception ex)
            : base(DetailMessage, ex)
        {
        }

        public override string ErrorTitle
        {
            get
            {
                return "Client Command Processing Error";
            }
        }

        /// <summary>
        /// Builds the fixed message, a blank line, then "Cause = " and the inner exception's
        /// ToString(), which includes its type and stack trace.
        /// </summary>
        public override string UserMessage
        {
            get
            {
                return DetailMessage + NewLine + NewLine + "Cause = " + InnerException.ToString();
            }
        }

    }
}
