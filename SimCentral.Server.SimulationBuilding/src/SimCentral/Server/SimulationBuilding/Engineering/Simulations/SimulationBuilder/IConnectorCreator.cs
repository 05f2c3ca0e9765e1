/*
 * Creates port connectors in a flowsheet, attaches their to and from ports by path, and creates
 * their connections.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IConnectorCreator
    {
        IPortConnector Create(IInternalFlowsheet flowsheet, string name, string description, bool isConnectionModel);
        /// <summary>
        /// This overload takes an optional usedModel, defaulting to null, instead of the
        /// isConnectionModel flag.
        /// </summary>
        IPortConnector Create(IInternalFlowsheet flowsheet, string name, string description, IModelBase? usedModel = null);
        
        /// <summary>
        /// Both port setters take the port as a path string together with the main flowsheet.
        /// </summary>
        void SetToPort(IInternalFlowsheet mainFlowsheet, IPortConnector connector, string path);
        void SetFromPort(IInternalFlowsheet mainFlowsheet, IPortConnector connector, string path);
        void CreateConnections(IPortConnector connector);
    }
}
