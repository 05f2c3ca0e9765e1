namespace SimCentral.Server.FrontEnd.Entities.CaseStudy
{
    using System.ComponentModel.Composition;
    using SimCentral.Server.SimulationBuilding.Engineering.CaseStudy;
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
    }
}
