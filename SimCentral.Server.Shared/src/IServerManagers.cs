using System.Collections.Generic;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// The server-wide managers a session works with: the client communication and the registered
    /// sessions.
    /// </summary>
    public interface IServerManagers
    {
        ICommunication Communication { get; set; }

        ISimSessionInternal SimSession { get; set; }

        ISimSessionInternal GetSimSession(int sessionId);

        IReadOnlyCollection<ISimSessionInternal> GetSimSessions();

        Ixvoto.Utilities.IExperimentalFeatures ExperimentalFeatures { get; }
    }
}
