/*
 * The default IClientCallbacksFactory: each Create call returns a new ClientCallbacks bound to the
 * given client data model.
 */
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataAccess
    {
    public class DefaultClientCallbacksFactory : IClientCallbacksFactory
        {
        public IClientCallbacks Create( IClientDataModel clientDataModel )
            {
            return new ClientCallbacks( clientDataModel );
            }
        }
    }
