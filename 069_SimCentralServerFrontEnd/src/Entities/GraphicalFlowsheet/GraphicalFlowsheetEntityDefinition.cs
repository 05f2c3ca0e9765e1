using System.Collections.Generic;
using System.ComponentModel.Composition;
using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.GraphicalFlowsheet
{
    /// <summary>
    /// Serializes a sub-flowsheet (a graphical flowsheet among the main flowsheet's browse children) as the
    /// client's sub-flowsheet handler reads it: its item type, key, name and graphics.
    /// </summary>
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class GraphicalFlowsheetEntityDefinition : IEntitySerializer
    {
        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.GraphicalFlowsheet;

        public object GetJson(ISimObject simObject)
        {
            var flowsheet = (IGraphicalFlowsheet)simObject;
            return new Dictionary<string, object>
            {
                ["ItemType"] = "GraphicalFlowsheet", ["ObjectKey"] = flowsheet.ObjectId, ["Name"] = flowsheet.Name, ["GraphicObject"] = flowsheet.Trim(),
            };
        }
    }
}
