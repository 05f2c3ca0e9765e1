/*
 * Declares the internal optimization-set contract, which adds a hook for newly created variables,
 * and the two algorithm choices: infeasible and feasible path.
 */
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NewCode;

namespace SimCentral.Server.SimulationBuilding.Engineering.Optimization
{
internal interface IInternalOptimizationSet : IOptimizationSet, ISimObject, IErrorReport
{
    void AddNewlyCreatedVariable(IOptimizationVariableData newlyCreatedVariable);

}

public enum OptimizationAlgorithm
{
    InfeasiblePath,
    FeasiblePath
}
}
