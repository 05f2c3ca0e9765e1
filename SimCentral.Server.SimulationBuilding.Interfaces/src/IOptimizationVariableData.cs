using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// A reference to one variable that an optimization set may move, with optional bounds; a null
   /// bound means none is set on this entry.
   /// </summary>
   public interface IOptimizationVariableData : IReference, ISimObject, IErrorReport
   {
      /// <summary>
      /// Set to true if the variable is available to be optimized.
      /// Can also be done so by adding to the activeCollection of an OptimizationSet.
      /// </summary>
      bool IsActive { get; set; }

      /// <summary>
      /// lower bound value
      /// </summary>
      double? LowerBound { get; set; }

      /// <summary>
      /// upper bound value
      /// </summary>
      double? UpperBound { get; set; }

      /// <summary>
      /// solver variable of the variable in an optimization set that is driving to solve it.
      /// </summary>
      ISolnVariableSlim SolnVariable { get; }

      /// <summary>
      /// Status of the variable (State of the variable as in, initial error, intermediate uncalculated error, intermediate delta error, etc.,) in the optimization 
      /// set.
      /// </summary>
      VariableStatusType VariableStatus { get; }

      /// <summary>
      /// Table Error message that is to be shown for a particular status of the Variable in the optimization set at in memory level.
      /// </summary>
      string ErrorMessage { get; }

      /// <summary>
      /// validate upper and lower bound values and if there are errors, set the optimization variable data error status
      /// </summary>
      void ValidateAndSetVariableDataError();

      /// <summary>
      /// Get the variable bound status
      /// </summary>
      VariableStatusType VariableBoundStatus { get; }

      /// <summary>
      /// Get the variable bound errors  
      /// </summary>
      string VariableBoundErrorMessage { get; }

      /// <summary>
      /// Interface API to get optimization variable bounds: lower bound.
      /// 
      /// If the OptimizationSet contains an UI or static-set errant lower bound, this will replace the errant lower bound with the SimObject lower bound 
      /// at the time of this call, so the error (if any) is not propagated to OptimizationSetRunManager.
      /// </summary>
      /// <returns></returns>
      double GetVariableLowerBoundValue();

      /// <summary>
      /// Interface API to get optimization variable bounds: upper bound.
      /// 
      /// If the OptimizationSet contains an UI or static-set errant upper bound, this will replace the errant upper bound with the SimObject upper bound 
      /// at the time of this call, so the error (if any) is not propagated to OptimizationSetRunManager.
      /// </summary>
      /// <returns></returns>
      double GetVariableUpperBoundValue();

      /// <summary>
      /// Determines whether the given value is within the bounds of the OptimizationVariableData's solution variable.
      /// </summary>
      /// <returns>
      /// <c>true</c> if the current value of the OptimizationVariableData's solution variable is within bounds. <c>false</c> otherwise.
      /// </returns>
      bool CheckVariableBoundViolation();
   }
}
