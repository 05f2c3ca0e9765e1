/*
 * Builds SolverParameters, with the optimization and dynamics flags both defaulting to false, and
 * tracks model instances, which are added by object but removed by name.
 */
using SolutionEngine.Solvers;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface ISolverSettings
    {
        SolverParameters GetSolverParameters(bool isOptimization = false, bool isDynamics = false);

        bool IsDiagnosticOptionAdded { get; }

        bool IsOptimizationOptionAdded { get; }

        void AddInstance(IModelInstance instance);

        void RemoveInstance(string instanceName);
    }
}
