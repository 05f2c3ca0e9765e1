namespace SimCentral.Client.DataServices.DataAccess
{
    using System;
    using NextGenServices.Proxy.ISimSessionService;

    /// <summary>
    /// Server command fault exception.
    /// </summary>
    [Serializable]
    public class ServerCommandFaultException : TimerTickException
    {
        #region Fields

        /// <summary>
        /// The original fault is kept so callers can read details beyond the message and source.
        /// </summary>
        private readonly Messages.CommandFault commandFault;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerCommandFaultException"/> class.
        /// </summary>
        public ServerCommandFaultException(Messages.CommandFault commandFault)
            : base("A command fault occurred (" + commandFault.Message + ", " + commandFault.Source + ").")
        {
            // The base message is built from the fault before this assignment, so a null fault
            // fails in the constructor initializer.
            this.commandFault = commandFault;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the error title.
        /// </summary>
        public override string ErrorTitle => "Server Command Processing Error";

        /// <summary>
        /// Gets the server command fault.
        /// </summary>
        public Messages.CommandFault ServerCommandFault => commandFault;

        /// <summary>
        /// Gets the user message.
        /// </summary>
        public override string UserMessage => "An unexpected error occurred while processing a command on the server." + NewLine + NewLine + "Message = " + commandFault.Message + "." + NewLine + "Source = " + commandFault.Source + ".";     
        #endregion
    }
}
