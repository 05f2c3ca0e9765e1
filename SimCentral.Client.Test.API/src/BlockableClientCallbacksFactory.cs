/*
 * Each call to Create returns a new BlockableClientCallbacks bound to the given data model, so the
 * client's callbacks gain the blocking waits.
 */
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Test.API
{
    public class BlockableClientCallbacksFactory : IClientCallbacksFactory
    {
        public IClientCallbacks Create(IClientDataModel clientDataModel)
        {
            return new BlockableClientCallbacks(clientDataModel);
        }
    }
}
