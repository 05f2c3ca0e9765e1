using System.Collections.Generic;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Owns the optimization sets of one flowsheet or freestanding model; sets and their variable
   /// data are addressed by id.
   /// </summary>
   public interface IOptimizationSetManager : ISimObject, IErrorReport
   {
      /// <summary>
      /// Add new optimization set to the particular flowsheet or freestanding model
      /// </summary>
      void Add();

      /// <summary>
      /// Add new optimization variable data
      /// </summary>
      /// <param name="optimizationSetId"></param>
      /// <param name="variableKey"></param>
      IOptimizationVariableData AddOptimizationVarData(long optimizationSetId, string variableKey);

      /// <summary>
      /// Delete the optimization set
      /// </summary>
      /// <param name="optimizationSetId"></param>
      void Delete(long optimizationSetId);

      /// <summary>
      /// Delete the optimization variable data within the optimization set
      /// </summary>
      /// <param name="optimizationSetId"></param>
      /// <param name="variableId"></param>
      void Delete(long optimizationSetId, long variableId);

      /// <summary>
      /// Update the optimization set
      /// </summary>
      /// <param name="optimizationSetId"></param>
      /// <param name="propertyCollection"></param>
      void Update(long optimizationSetId, PropertyCollection propertyCollection);

      /// <summary>
      /// Update the optimization variable data
      /// </summary>
      /// <param name="optimizationSetId"></param>
      /// <param name="optimizerVariableDataId"></param>
      /// <param name="propertyCollection"></param>
      void Update(long optimizationSetId, long optimizerVariableDataId, PropertyCollection propertyCollection);

      /// <summary>
      /// Get the optimization set
      /// </summary>
      /// <param name="optimizationSetId"></param>
      /// <returns></returns>
      IOptimizationSet Get(long optimizationSetId);

      /// <summary>
      /// Get all the optimization sets under the flowsheet
      /// </summary>
      System.Collections.ObjectModel.Collection<IOptimizationSet> OptimizationSets { get; }

      /// <summary>
      /// Pair each of the optimization set with its objective function and optimization variables
      /// </summary>
      void ParseOptimizationSets();

      /// <summary>
      /// Returns the optimization set errors.
      /// </summary>
      string ErrorMessage { get; }

      /// <summary>
      /// Updates the optimization set's objective function name and variable name basis on the changes in the 
      /// model/parameter/variable name
      /// </summary>
      /// <param name="oldName"></param>
      /// <param name="newName"></param>
      void UpdateOptimizationSetsOnModelRename(string oldName, string newName);

      /// <summary>
      /// Updates the optimization set's objective function name and variable name basis on the changes in the 
      /// model/parameter/variable name.
      /// This should be on Flowsheet name rename of the model in the region folder.
      /// </summary>
      void UpdateOnSimRename();

      /// <summary>
      /// Get the optimization sets with the given run state.
      /// </summary>
      /// <param name="optimizationSetRunState">Run state of the optimization set to be retrieved.</param>
      /// <returns></returns>
      [JetBrains.Annotations.NotNull]
      IEnumerable<IOptimizationSet> Get(OptimizationSetRunState optimizationSetRunState);

      /// <summary>
      /// Indicates if any Optimization set is currently being run.
      /// </summary>
      bool IsAnyOptimizationRunning();

      /// <summary>
      /// Returns the last run optimization set.
      /// </summary>
      IOptimizationSet LastRunOptimizationSet { get; }

      /// <summary>
      /// Optimizer factory that is being used.
      /// </summary>
      IOptimizerFactory OptimizerFactory { get; }

      /// <summary>
      /// Flag indicating whether the optimization run should be stopped by pruning.
      /// Some optimization algorithms (e.g., Nelder-Mead) do not internally support pruning, so will ignore this flag.
      /// 
      /// true = stop by pruning (default)
      /// false = stop before pruning
      /// </summary>
      bool PruneOptimizationStop { get; set; }

      /// <summary>
      /// Returns a unique copy name within the optimization set, otherwise returns the same name
      /// </summary>
      /// <param name="optimizationSetName"></param>
      /// <returns></returns>
      string GetUniqueCopyOptimizationSetName(string optimizationSetName);
   }
}
