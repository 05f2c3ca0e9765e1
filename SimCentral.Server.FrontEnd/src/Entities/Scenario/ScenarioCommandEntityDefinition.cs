using System.Collections.Generic;
using System.ComponentModel.Composition;
using SimCentral.Server.Shared;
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

        /// <summary>
        /// The command as the client's scenario command takes it, by these names (the object itself would be written as
        /// its name); its variable's type comes before Arg4, whose units the client shows by it.
        /// </summary>
        public override object GetJson(ISimObject simObject)
        {
            var command = (ScenarioCommand)simObject;
            return new
            {
                ItemType = command.ItemTypeString,
                command.ObjectId,
                command.Name,
                command.SequenceId,
                command.VariableOrParameterRealType,
                command.DefaultUnit,
                command.ParameterDataType,
                command.ParameterEnumValues,
                command.CommandName,
                command.Arg1,
                command.Arg2,
                command.Arg3,
                command.Arg4,
                command.Arg5,
                command.Arg6,
                command.ErrorMessage,
                command.IsStaleError,
                command.IsParserError,
                IsInputError = command.ErrorState.HasInputError,
                IsSolverError = command.ErrorState.HasSolverError
            };
        }

        /// <summary>
        /// The flags an update of the command compares, those GetJson writes (they have no setters).
        /// </summary>
        public override IReadOnlyCollection<string> GetBoolProperties() => new[] { "IsStaleError", "IsParserError", "IsInputError", "IsSolverError" };
    }
}
