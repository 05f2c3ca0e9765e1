using System.ComponentModel.Composition;
using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
using static SimCentral.Server.Shared.SimObject;

namespace SimCentral.Server.FrontEnd.Entities.Scenario
{
    /// <summary>
    /// Definition for Scenario entities
    /// </summary>
    [Export(typeof(IEntityDefinition))]
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ScenarioCommandEntityDefinition : GenericEntityDefinition<ScenarioCommand>
    {
        /// <summary>
        /// Gets the name of the entity definition that is used as part of the handle that identifies the entity uniquely as well
        /// as lets the system know what factory to make.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public override string Name => "ScenarioCommand";

        /// <summary>
        /// Gets the type of the object this provider serializes and deserializes
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public override ItemTypes RelatedType { get; } = ItemTypes.ScenarioCommand;

        /// <summary>
        /// Gets the graphical definition.
        /// </summary>
        /// <value>
        /// The graphical definition.
        /// </value>
        public override GraphicalObjectDefinition GraphicalObjectDefinition => GraphicalObjectDefinition.None;
    }
}
