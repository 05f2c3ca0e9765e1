/*
 * One case study sample: its name, its duration in milliseconds, a convergence flag and its owner,
 * with nullable values keyed by reference for the manipulated variables and for the variable
 * parameters.
 */
using System.Collections.Generic;

using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface ICaseStudySampleData
    {
        string Name { get; }
        int DurationInMs { get; set; }
        bool IsConverged { get; set; }

        IReadOnlyDictionary<IReference, double?> ManipulatedKeyValues { get; }
        IReadOnlyDictionary<IReference, double?> VariableParamsKeyValues { get; }

        void AddManipulatedVarParamValues(IReadOnlyDictionary<IReference, double?> keyValues);
        void AddVarParamKeyValues(IReadOnlyDictionary<IReference, double?> keyValues);

        ISimObject Owner { get; }
    }
}
