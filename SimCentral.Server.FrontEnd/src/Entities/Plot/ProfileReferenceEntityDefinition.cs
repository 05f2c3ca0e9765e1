/*
 * Registers the profile reference item type on top of the plot reference base. It reuses the
 * base's 32 by 32 default size, JSON shape and Name and SequenceId property lists, and supplies
 * only its item type and name.
 */
using System.ComponentModel.Composition;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.Plot
{
    [Export(typeof(IGraphicalEntitySerializer))]
    [Export(typeof(IEntityDefinition))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProfileReferenceEntityDefinition : PlotReferenceEntityDefinition
    {
        public override SimObject.ItemTypes RelatedType => SimObject.ItemTypes.ProfileReference;
        //Use simobject name for easier mapping since it's text only.
        public override string Name => "ProfileReference";
    }
}
