using System.ComponentModel.Composition;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.Utilities.Contracts;

namespace SimCentral.Client.Shell.Helpers
{
    /// <summary>
    /// The environment of the client the shell runs in: the wait window is shown while connecting
    /// unless the client runs without UI (<see cref="IClientDataAccess.IsUiLess"/>).
    /// </summary>
    [Export(typeof(IClientEnvironment))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ClientEnvironment : IClientEnvironment
    {
        private readonly IClientDataAccess clientDataAccess;

        [ImportingConstructor]
        public ClientEnvironment(IClientDataAccess clientDataAccess)
        {
            this.clientDataAccess = clientDataAccess;
        }

        public bool IsUseWaitWindow() => !clientDataAccess.IsUiLess;
    }
}
