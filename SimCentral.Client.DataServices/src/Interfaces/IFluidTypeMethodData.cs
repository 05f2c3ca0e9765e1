/*
 * Exposes per-key overview grids; each value is a two-dimensional BinaryInteractionOverview array.
 */
using System.Collections.Generic;

namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IFluidTypeMethodData
    {
        IReadOnlyDictionary<string, DataModel.BinaryInteractionOverview[,]> ComponentsOverviewData { get; }
    }
}
