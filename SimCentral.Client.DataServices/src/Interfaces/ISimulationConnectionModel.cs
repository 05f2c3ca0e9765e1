namespace SimCentral.Client.DataServices.Interfaces
{
    using DataModel;
    using DataModel.Abstract;
    using NextGenServices.Proxy.ISimSessionService.SimSessionService;
    using System.Dynamic;

    /// <summary>
    /// The ISimulationConnectionModel interface.
    /// </summary>
    public interface ISimulationConnectionModel : ISimObject
    {
        /// <summary>
        /// Collection that holds a list of connection models
        /// </summary>
        SimObjectCollection<ConnectionModelConfiguration> ConnectionModels { get; }
    }
}
