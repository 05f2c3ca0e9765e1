/*
 * Creates a connector model from its XML element within the main flowsheet, given a session id and
 * a load context. The override list pairs each model with filtered parameter, variable and
 * selected-variable XML lists. ModelLoader is settable, so a model loader can be supplied from
 * outside.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IConnectorLoader
    {
        IModelBase CreateConnector(int sessionId, IInternalFlowsheet mainFlowsheet, XElement connectorElement,
            List<(IModelBase model,
                List<XElement> filteredParameterList,
                List<XElement> filteredVariableList,
                List<XElement> filteredSelectedVariableList)> overrideParamVarValue,
            ISimLoadContext simLoadContext);

        IModelLoader ModelLoader { get; set; }
    }
}
