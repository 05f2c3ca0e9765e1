/*
 * Exception for a license failure while connecting; its user message puts a fixed license-error
 * sentence ahead of the exception's own Message, joined by a space.
 */
namespace SimCentral.Client.DataServices.DataAccess
{
    using System;
    using Ixvoto.Utilities.Logging;
    
    [Serializable]
    public class LicenseErrorConnectException : ConnectException
    {
        private const string DetailMessage = "A License error occurred while trying to connect to the MELNOVO Process Simulation server.";

        public LicenseErrorConnectException(string msg) : base(msg) { }

        public override string UserMessage => $"{DetailMessage} {base.Message}";     
    }
}
