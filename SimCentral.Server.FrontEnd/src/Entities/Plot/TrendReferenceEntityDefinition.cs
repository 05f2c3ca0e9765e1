/*
 * Registers the trend reference item type on top of the plot reference base and supplies only its
 * item type and name. Size, JSON shape and property lists all come from the base.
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
    public class TrendReferenceEntityDefinition : PlotReferenceEntityDefinition
    {
        public override SimObject.ItemTypes RelatedType => SimObject.ItemTypes.TrendReference;

        //Use simobject name for easier mapping since it's text only.
        public override string Name => "TrendReference";

        private static readonly (double Width, double Height) DefaultTrendSize = (36, 32);
    }
}
