/*
 * Wraps any exception raised while connecting in a ConnectException with a fixed message.
 * UserMessage appends two new lines and the inner exception's full text to that message.
 */
namespace SimCentral.Client.DataServices.DataAccess
{
    using System;

    [Serializable]
    public class UnexpectedConnectException : ConnectException
    {
        private const string DetailMessage = "An unexpected error occurred while trying to connect to the MELNOVO Process Simulation server.";

        public UnexpectedConnectException(Exception ex)
            : base(DetailMessage, ex)
        {
        }

        public override string UserMessage
        {
            get
            {
                return DetailMessage + NewLine + NewLine + "Cause = " + InnerException.ToString();
            }
        }
    }
}
