using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvoto.Math;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.SolutionEngine;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// An objective function plus the variables an optimizer may move to reach the goal, with the
   /// run state and errors of the last run.
   /// </summary>
   public interface IOptimizationSet : ISimObject, IErrorReport
   {
      /// <summary>
      /// Objective function of the optimization set
      /// </summary>
      IReference ObjectiveFunction { get; set; }

      /// <summary>
      /// Objective goal of the optimization set.
      /// </summary>
      ObjectiveFunctionGoal ObjectiveGoal { get; set; }

      /// <summary>
      /// Error message of the optimization set.
      /// </summary>
      string ErrorMessage { get; }

      /// <summary>
      /// Returns true if the current OptimizationSet has any error.
      /// </summary>
      bool HasError { get; }

      /// <summary>
      /// Returns true if the current OptimizationSet has the objective function error.
      /// </summary>
      bool HasObjectiveFunctionError { get; }

      /// <summary>
      /// Error message related to the objective function of the optimization set.
      /// </summary>
      string ObjectiveFunctionErrorMessage { get; }

      /// <summary>
      /// Status of the optimization variables in the optimization set.
      /// </summary>
      VariableStatusType VariablesError { get; }

      /// <summary>
      /// Error message related to the optimization variables in the optimization set.
      /// </summary>
      string VariablesErrorMessage { get; }

      /// <summary>
      /// Add the optimization variable with the requested variable name into the optimization set.
      /// </summary>
      /// <param name="variableName"></param>
      IOptimizationVariableData AddOptimizationVariableData(string variableName);

      /// <summary>
      /// Remove the optimization variable from the optimization set.
      /// </summary>
      /// <param name="variable"></param>
      void RemoveOptimizationVariableData(IOptimizationVariableData variable);

      /// <summary>
      /// Get the collection of optimization variables of the optimization set.
      /// </summary>
      IReadOnlyList<IOptimizationVariableData> OptimizationVariables { get; }

      /// <summary>
      /// Updates the objective function name and variable name basis on the changes in the model/parameter/variable name
      /// </summary>
      /// <param name="oldName"></param>
      /// <param name="newName"></param>
      void UpdateOnModelRename(string oldName, string newName);

      /// <summary>
      /// Updates the objective function name and variable name basis on the changes in the model/parameter/variable name
      /// This should be on Flowsheet name rename of the model in the region folder.
      /// </summary>
      void UpdateOnSimRename();

      /// <summary>
      /// Handles the objective function change and it's errors
      /// </summary>
      void ProcessObjectiveFunctionChange();

      /// <summary>
      /// Handles the optimization variable change and it's errors
      /// </summary>
      void ProcessOptimizationVariableChange();

      /// <summary>
      /// Returns the RunState of the optimization set.
      /// </summary>
      OptimizationSetRunState RunState { get; }

      /// <summary>
      /// Launch optimization routine
      /// </summary>
      /// <returns>Returns an awaitable task that upon completion, returns the analyze and solve result.</returns>
      Task<AnalyzeAndSolveResult> Run();

      /// <summary>
      /// Returns true if there is Solver Error.
      /// </summary>
      bool IsSolverError { get; }

      /// <summary>
      /// Returns the simulation error message if any.
      /// </summary>
      string RunErrorMessage { get; }

      /// <summary>
      /// Requests the optimizer to stop the current optimization set run.
      /// After stopping the current optimization set run, new optimization set run cannot be requested to start without 
      /// changing the optimization set RunState
      /// </summary>
      void RequestStop();

      /// <summary>
      /// Set the RunState of the current optimization set to OptimizationSetRunState.Ready to indicate that the 
      /// optimization set never ran. If the set has been run prior to making a call to this API, the previous run results 
      /// will be cleared.
      /// </summary>
      void ResetToNeverRun();

      /// <summary>
      /// With the enumeration value PrunePriorToStop, it allows us to store the default value of forcing prune or not.
      /// </summary>
      bool PruningOption { get; }
   }
}
