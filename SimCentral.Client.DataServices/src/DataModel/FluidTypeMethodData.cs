/*
 * Holds binary interaction overview grids keyed by string and exposes them read-only, with the
 * dictionary checked by ThrowIfNullArgument before it is stored.
 */
using System.Collections.Generic;
using static Ixvoto.Utilities.Utilities.Extensions;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public class FluidTypeMethodData : IFluidTypeMethodData
    {
        public FluidTypeMethodData(IReadOnlyDictionary<string, BinaryInteractionOverview[,]> componentsOverviewData)
        {
            componentsOverviewData.ThrowIfNullArgument(nameof(componentsOverviewData));

            ComponentsOverviewData = componentsOverviewData;
        }

        public IReadOnlyDictionary<string, BinaryInteractionOverview[,]> ComponentsOverviewData { get; }
    }
}
