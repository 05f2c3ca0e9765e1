/*
 * Gathers a model's direct children into one list in a fixed order: variables, parameters, all
 * models, then connectors when the parent is a Flowsheet, then ports.
 */
namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    using System.Collections.Generic;
    using System.Linq;

    using NewCode;

    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Shared;

    public static class ModelExtensionHelper
    {
        public static IReadOnlyList<ISimObject> GetChildrenList(this IModelBase parent)
        {
            IEnumerable<ISimObject> returnLst = parent.GetVariables();
            returnLst = returnLst.Concat(parent.GetParameters())
                                 .Concat(parent.GetAllModels());
            
            // Parents that are not a Flowsheet, or that return null connectors, add nothing here.
            var connectors = (parent as Flowsheet)?.GetConnectors();
            if (connectors != null)
            {
                returnLst = returnLst.Concat(connectors);
            }
            
            var ports = parent.GetPorts();
            if (ports != null)
            {
                returnLst = returnLst.Concat(ports);
            }

            // ToList runs the chained Concat once and returns a snapshot.
            return returnLst.ToList();
        }
    }
}
