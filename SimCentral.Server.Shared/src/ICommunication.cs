using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// Sends the changes of a unit of work to the connected clients (the session's callback queue).
    /// </summary>
    public interface ICommunication
    {
        void SendUpdate(WorkInProgress work);

        void SendDeltaUpdate(WorkInProgress work);

        void NotifyClients(object sender, UnitOfWorkMsg work);

        void NotifyClient(int sessionId, object sender, UnitOfWorkMsg work);
    }
}
