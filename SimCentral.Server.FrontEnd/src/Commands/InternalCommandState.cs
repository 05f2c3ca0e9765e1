/*
 * Immutable snapshot pairing a status-message state, an operation state and a history string, each
 * set once by the constructor and exposed read-only.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;

namespace SimCentral.Server.FrontEnd.Commands
{
    public class InternalCommandState
    {
        /// <summary>
        /// No argument is checked, so a null history is kept as given.
        /// </summary>
        public InternalCommandState(StatusMsg.State state, OperationState commandStatus, string history)
        {
            State = state;
            CommandStatus = commandStatus;
            History = history;
        }

        public StatusMsg.State State { get; }

        public OperationState CommandStatus { get; }

        public string History { get; }
    }
}
