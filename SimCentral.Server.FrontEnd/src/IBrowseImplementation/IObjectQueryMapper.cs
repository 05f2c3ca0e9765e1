/*
 * Maps each query Structure (default, reduced, changed specs) to an ordered list of functions,
 * each taking a model to a sequence of related models.
 */
using System;
using System.Collections.Generic;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    public enum Structure
    {
        Default,
        Reduced,
        ChangedSpecs
    }

    public interface IObjectQueryMapper
    {
        IReadOnlyList<Func<IModelBase, IEnumerable<IModelBase>>> this[Structure structure] { get; }
    }
}
