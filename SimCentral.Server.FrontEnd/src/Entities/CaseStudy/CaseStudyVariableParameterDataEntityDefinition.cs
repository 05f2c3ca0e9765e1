namespace SimCentral.Server.FrontEnd.Entities.CaseStudy
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using SimCentral.Server.FrontEnd.References;
    using SimCentral.Server.SimulationBuilding.Engineering.CaseStudy;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Definition file for the <see cref="CaseStudyVariableParameterData" /> entity
    /// </summary>
    [Export(typeof(IEntityDefinition))]
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CaseStudyVariableParameterDataEntityDefinition : GenericEntityDefinition<SimulationBuilding.Engineering.CaseStudy.CaseStudyVariableParameterData>
    {
        /// <summary>
        /// Gets a string that represents the SimCentral reference object path name
        /// </summary>
        public override string Name => "CaseStudyVariableParameterData";

        /// <summary>
        /// Gets the <see cref="Shared.SimObject.ItemTypes" /> of the SimObject this
        /// definition is for
        /// </summary>
        public override SimObject.ItemTypes RelatedType =>
            SimObject.ItemTypes.CaseStudyVariableParameterData;

        /// <summary>
        /// Gets the <see cref="GraphicalObjectDefinition" /> related to this
        /// <see cref="IEntityDefinition" />
        /// </summary>
        public override GraphicalObjectDefinition GraphicalObjectDefinition =>
            SimCentral.Server.FrontEnd.Entities.GraphicalObjectDefinition.None;

        /// <summary>
        /// The parameter as the client's case study parameter reads it (the object itself would be written as its name),
        /// with its variable as the client's reference manager reads it (its type and units, by which the editor's row
        /// shows and sends its range).
        /// </summary>
        public override object GetJson(ISimObject simObject)
        {
            var parameter = (ICaseStudyVariableParameterData)simObject;
            var referenceObject = parameter.GetReferenceObject(parameter.VariablePrimaryKey, out string referenceType);
            return new
            {
                ItemType = parameter.ItemTypeString,
                ObjectKey = parameter.ObjectId,
                parameter.Name,
                parameter.SequenceId,
                parameter.VariablePrimaryKey,
                parameter.IsManipulated,
                parameter.Minimum,
                parameter.Maximum,
                parameter.Steps,
                parameter.Stride,
                parameter.CanBePlotted,
                parameter.AxisType,
                ReferenceObject = referenceObject,
                ReferenceType = referenceType
            };
        }

        /// <summary>
        /// The strings an update of the parameter compares, those GetJson writes (its variable among them, which has no setter).
        /// </summary>
        public override IReadOnlyCollection<string> GetStringAndEnumProperties() => new[] { "Name", "VariablePrimaryKey", "AxisType" };
    }
}
