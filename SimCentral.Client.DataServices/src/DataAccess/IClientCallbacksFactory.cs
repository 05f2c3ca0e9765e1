using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataAccess
{
    /// <summary>
    /// Factory to create Client specific implementation of IClientCallbacks.
    /// This is to be used in Client Side only. FactoryImports attribute is mandatory.
    /// </summary>
    public interface IClientCallbacksFactory
    {
        /// <summary>
        /// Builds the callbacks instance tied to the given client data model.
        /// </summary>
        IClientCallbacks Create(IClientDataModel clientDataModel);
    }
}
