namespace SimCentral.Client.DataServices.DataAccess
{
    using System;
    using System.ServiceModel;
    using Ixvoto.Utilities.Logging;
    using NextGenServices.Proxy.ISimSessionService;

    /// <summary>
    /// The server callback.
    /// </summary>
    public class ServerCallback : IServerCallback, IRunOneStep
    {
        #region Fields

        /// <summary>
        /// The communication exceptions container.
        /// </summary>
        private readonly ICommunicationExceptionCollection exceptions;

        /// <summary>
        /// The unit of work messages container.
        /// </summary>
        private readonly IUnitOfWorkMessageContainer messages;

        /// <summary>
        /// The largest time frame allowed for checking callback messages.
        /// </summary>
        private static readonly TimeSpan MaxAllowedRunTime = TimeSpan.FromMilliseconds(100);

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerCallback"/> class.
        /// </summary>
        /// <param name="messages">
        /// The unit of work messages container.
        /// </param>
        /// <param name="exceptions">
        /// The communication exceptions container.
        /// </param>
        public ServerCallback(IUnitOfWorkMessageContainer messages, ICommunicationExceptionCollection exceptions)
        {
            this.messages = messages;
            this.exceptions = exceptions;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets an open proxy object (ISimSession channel) when available.
        /// </summary>
        private SimSessionServiceReferenceProxyObject Channel
        {
            get
            {
                // The proxy is looked up on every call because it can be replaced when it is
                // recycled. A proxy that is not open, or not of this type, gives null.
                var potentialCallbackProxyObject = Proxy as SimSessionServiceReferenceProxyObject;
                if (potentialCallbackProxyObject != null && potentialCallbackProxyObject.State == CommunicationState.Opened)
                {
                    return potentialCallbackProxyObject;
                }

                return null;
            }
        }

        /// <summary>
        /// <see cref="IServerCallback"/> for more information.
        /// </summary>
        /// <remarks>
        /// Due to recycling (when a proxy object dies, a new one is put in its place)
        /// we have to retrieve the object each time an action is to be performed.
        /// </remarks>
        public SimSessionService.ISimSession Proxy { get; set; }

        #endregion        

        #region Private Methods

        /// <summary>
        /// Executes a step in the main loop.
        /// </summary>
        public void RunStep()
        {
            // The channel is read once, so the whole step works against the same proxy even if it
            // is swapped in the meantime.
            var channel = Channel;
            if (channel == null)
            {
                // The channel is not available; The SimulationModelManager will deal with the Disconnect
                return;
            }

            Messages.UnitOfWorkMsg message = null; // default value
            // The start time is taken once. The loop keeps draining messages until there are none
            // left, or for at most 100 ms, so one step cannot stall the caller.
            var endTime = DateTime.Now;

            do
            {
                message = GetMessage(channel);

                // A null result means either that no message was waiting or that the call failed.
                // Both end the loop.
                if (message != null)
                {
                    // There are messages to process.
                    if (ContainsErrorMessage(message))
                    {
                        // This is an error message from the server.
                        // Put it into a exceptions list, and it will be processed in the tick event.
                        exceptions.AddErrorMessage(message.DirtyItems[0].Strings["ClientID"], string.Empty);
                    }

                    // This check is independent of the Rename/ClientID check, so one message can
                    // add two error entries. The message is still queued either way.
                    var errorMessage = GetErrorString(message);
                    if (errorMessage != null)
                    {
                        // This is an error message from the server.
                        // Put it into a exceptions list, and it will be processed in the tick event.
                        exceptions.AddErrorMessage("popup", errorMessage);
                    }

                    // Cache the message, and it will be processed in the tick event.
                    messages.Add(message);
                }
            }
            while (message != null && DateTime.Now < (endTime + MaxAllowedRunTime));
        }
        #endregion

        #region Methods

        /// <summary>
        /// Determines if the message contains an error message from the server.
        /// </summary>
        /// <param name="message">
        /// The unit of work message to test.
        /// </param>
        /// <returns>
        /// <c>true</c> if the message contains an error message from the server; otherwise, <c>false</c>.
        /// </returns>
        private static bool ContainsErrorMessage(Messages.UnitOfWorkMsg message)
        {
            /*********************************************************************************
             * WARNING: As long as this error reporting mechanism is in place, SS MUST 
             * observe the following format when reporting an error.
             *
             *   message.DirtyItems[0].Strings["Rename"] = "..."
             *   message.DirtyItems[0].Strings["ClientID"] = "..."
             *
             *********************************************************************************/
            return message.DirtyItems != null && message.DirtyItems.Length > 0
                && message.DirtyItems[0].Strings != null
                && message.DirtyItems[0].Strings.ContainsKey("Rename")
                && message.DirtyItems[0].Strings.ContainsKey("ClientID");
        }


        /// <summary>
        /// This returns null when there are no dirty items; otherwise it returns the first item's
        /// ErrorString, which may itself be null.
        /// </summary>
        private static string GetErrorString(Messages.UnitOfWorkMsg message)
        {
            /*********************************************************************************
            * WARNING: As long as this error reporting mechanism is in place, SS MUST 
            * observe the following format when reporting an error.
            *
            *   message.DirtyItems[0].ErrorString = "..."
            *
            *********************************************************************************/
            if (message.DirtyItems == null || message.DirtyItems.Length == 0)
                return null;
            return message.DirtyItems[0].ErrorString;
        }
        /// <summary>
        /// Tries to call the proxy object's CheckCallbackMsg function to obtain messages (if any).
        /// </summary>
        /// <param name="channel">
        /// An open proxy object (ISimSession channel).
        /// </param>
        /// <returns>
        /// A message to process; or <c>null</c>.
        /// </returns>
        private static Messages.UnitOfWorkMsg GetMessage(SimSessionServiceReferenceProxyObject channel)
        {
            // Communication failures are logged and reported as null rather than thrown, so the
            // polling loop simply stops for this step. Any other exception type propagates to the
            // caller.
            Messages.UnitOfWorkMsg message = null;
            try
            {
                message = channel.CheckCallbackMsg();
            }
            catch (CommunicationObjectFaultedException ex)
            {
                LogUtilities.LogWarning(ex, "CheckCallbackMsg() call failed.");
            }
            catch (CommunicationException ex)
            {
                LogUtilities.LogWarning(ex, "CheckCallbackMsg() call failed.");
            }

            return message;
        }
        #endregion
    }
}
