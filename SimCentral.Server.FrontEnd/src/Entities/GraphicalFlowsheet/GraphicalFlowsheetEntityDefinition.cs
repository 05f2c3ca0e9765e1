using System.Collections.Generic;
using System.ComponentModel.Composition;
using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.GraphicalFlowsheet
{
    /// <summary>
    /// Serializes a sub-flowsheet (a graphical flowsheet among the main flowsheet's browse children) as the
    /// client's sub-flowsheet handler reads it: its item type, key, name and graphics; a new name, and its block
    /// moved (its graphics, compared as a whole), go to the clients as a change of the entity.
    /// </summary>
    [Export(typeof(IEntityDefinition))]
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class GraphicalFlowsheetEntityDefinition : IEntitySerializer, IEntityDefinition
    {
        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.GraphicalFlowsheet;

        public string Name => "GraphicalFlowsheet";

        public GraphicalObjectDefinition GraphicalObjectDefinition => GraphicalObjectDefinition.GraphicalObject;

        public IReadOnlyCollection<string> GetStringAndEnumProperties() => new[] { "Name" };

        public IReadOnlyCollection<string> GetIntProperties() => null;

        public IReadOnlyCollection<string> GetBoolProperties() => null;

        public IReadOnlyCollection<string> GetArrayObjectProperties() => null;

        public IReadOnlyCollection<string> GetObjectProperties() => null;

        public IReadOnlyCollection<string> GetDoubleProperties() => null;

        public IReadOnlyCollection<string> GetLongProperties() => null;

        public IReadOnlyCollection<string> GetDictionaryProperties() => new[] { "GraphicObject" };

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
