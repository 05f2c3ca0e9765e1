using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// Port connector that refers to a model instance.
    /// </summary>
    public interface IConnectionModel : IPortConnector
    {
        /// <summary>
        /// Model instance that this connector points to.
        /// </summary>
        IModelInstance ReferencedModelInstance { get; set; }

        //This should not be used for normal operation. This is used when IModel is replaced
        //using the new one to update the connection-model. This is used by the UI to replace strings
        //in the Port connector for name changes.
        string OldInputConnectorName { get; set; }
        string OldOutputConnectorName { get; set; }

        //This should contain the dictionary of user modified graphical properties for the exposed ports
        //in the port connector. This information should be stored with every save to ensure that the graphical
        //location of the exposed ports is not lost during the exposed port name change.
        Dictionary<string, string> OutConnectorStrings { get; set; }

        /// <summary>
        /// Position doubles of the exposed ports, kept together with OutConnectorStrings.
        /// </summary>
        Dictionary<string, double> OutConnectorDouble { get; set; }

        //Cross reference each element (Connector) start and end point to the new name of the port-connector.
        void RenameFromToMultiPortElementEndPoints(string newConnectorName);
    }
}
