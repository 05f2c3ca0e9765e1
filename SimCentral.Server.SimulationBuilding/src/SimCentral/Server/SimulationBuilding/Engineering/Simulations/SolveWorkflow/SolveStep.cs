using System;
using System.ComponentModel.Composition;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Logging;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow
{
    /// <summary>
    /// The solve step of analyse and solve: makes the system solver over the blocks the analysis found
    /// (SolnSimulation.MakeSystemSolver with the simulation's solver settings), solves them, and writes the
    /// values and solved status of the block variables back into the simulation's variables.
    /// </summary>
    [Export(typeof(ISolveStep))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SolveStep : ISolveStep
    {
        public bool Execute(ISimulationActivities simulationActivities, ISimulation simulation, AnalyzeAndSolveRequest requestType, bool analyzerSucceeded)
        {
            // Nothing is solved after a failed analysis; an analysis-only request succeeds with its analysis.
            if (!analyzerSucceeded || requestType == AnalyzeAndSolveRequest.AnalyzeOnly)
            {
                return analyzerSucceeded;
            }

            var solnSim = simulation.SolnSimulation;
            bool isDynamics = ((ISimulationInternal)simulation).CurrentSimulationMode == SimulationMode.Dynamics;

            using (LogUtilities.DiagTimeReport.Measure.Block("Solve Simulation", "Execute"))
            try
            {
                using (new SolvingActivity(simulationActivities))
                {
                    if (simulationActivities.IsCancellationRequested)
                    {
                        return false;
                    }

                    var systemSolver = solnSim.MakeSystemSolver(simulation.SolverSettings.GetSolverParameters(false, isDynamics));
                    // No solvable block: nothing to solve, the analysed state stands.
                    if (systemSolver == null)
                    {
                        solnSim.PreviouslySolved = true;
                        return true;
                    }

                    bool solved = systemSolver.Solve(isDynamics);
                    systemSolver.UpdateSolverStats();
                    CommonStepCode.CopyDataFromFlattenedModelToSim(simulation, systemSolver.SubBlocksToSolve);
                    solnSim.PreviouslySolved = solved;
                    return solved;
                }
            }
            catch (AssertException)
            {
                throw;
            }
            catch (Exception exception) when (!EnvironmentContext.IsUnitTestFrameworkRelatedException(exception))
            {
                LogUtilities.WriteLine("Caught exception during Solve");
                LogUtilities.WriteLine(exception);
                solnSim.PreviouslySolved = false;
                simulation.MainFlowsheet.HasUnexpectedExceptionError = true;
                return false;
            }
        }
    }
}
