/*
 * Exposes scripted test operations on the optimization sets of an open simulation: reading a set's
 * variables, changing a variable's key, active flag or bounds, deleting a variable, running a set,
 * requesting a restore of defaults and creating a set. Each method first finds the simulation by
 * case-insensitive name in clientDataModel.OpenSims, then gets its sets container from
 * OptimizationSetsAddInHelper.GetSimulationOptimizationSets and finds the set by case-insensitive
 * name, throwing ArgumentException when either is missing. Methods that work on variables open a
 * ScopedOptimizationSetMonitoring scope and call Waiter.WaitForResult before reading Variables.
 * Most changes are sent as Update calls, naming a property by string with its new value, inside
 * Waiter.WaitForExecutionThenResult with clientDataAccess. The fields clientDataModel,
 * monitoringService and clientDataAccess are shared by the methods.
 */
namespace SimCentral.Client.Test.API.Manager
{
    using SimCentral.Client.DataServices.Interfaces;
    using static SimCentral.Client.DataServices.DataModel.OptimizationSet;
    using System;
    using System.Linq;
    using SimCentral.Scripting.Interface;

    /// <summary>
    /// Performs Optimization Set related actions
    /// </summary>
    [ExportManager("OptimizationSet", "")]
    public partial class OptimizationSetHelper : IHelper
    {
        #region PUBLIC METHODS

        /// <summary>
        /// Retrieves the optimization set variables
        /// </summary>
        /// <param name="simulationName">Name of the simulation</param>
        /// <param name="optimizationSetName">Name of the set</param>
        /// <returns>The name, description, draft change, variable, lower bound and upper bounds</returns>
        public dynamic GetOptimizationVariables(string simulationName, string optimizationSetName)
        {
            // FirstOrDefault takes the first case-insensitive match, so "Sim1" and "sim1" resolve
            // to the same open simulation, whichever comes first in OpenSims.
            var sim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (sim == null)
            {
                throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            }

            // The returned container holds the OptimizationSets collection and, as used further
            // down, the IsOptimizationSetRunning flag and the CreateOptimizationSet action.
            var optimizationSets = OptimizationSetsAddInHelper.GetSimulationOptimizationSets(sim);
            var optimizationSet = optimizationSets.OptimizationSets.FirstOrDefault(e => string.Equals(e.Name, optimizationSetName, StringComparison.OrdinalIgnoreCase));
            if (optimizationSet == null)
            {
                throw new ArgumentException("No optimization set with such name exists", nameof(optimizationSetName));
            }

            // The monitoring scope is disposed when the using block exits, also when an exception
            // is thrown inside it, so every read below happens while the set is monitored.
            using (new ScopedOptimizationSetMonitoring(monitoringService, optimizationSet))
            {
                // Variables is read only after this wait returns. In the projection, isActive
                // becomes "Active" for true and an empty string for false, and the method returns
                // the list as dynamic so script callers can read the anonymous members by name.
                Waiter.WaitForResult(clientDataAccess, sim);
                // The projection is materialized here so the variables are read while monitoring
                // is still active, before the using block is left.
                return optimizationSet.Variables.Select(e => new
                {
                    draftChange = e.DraftChange,
                    variable = e.VariablePrimaryKey,
                    lowerBound = e.LowerBound,
                    upperBound = e.UpperBound,
                    displayName = e.DisplayName,
                    value = e.Value,
                    defaultValue = e.DefaultValue,
                    isActive = e.IsActive ? "Active" : string.Empty
                }).ToList();
            }
        }

        /// <summary>
        /// Updates the variable of the last optimization variable
        /// </summary>
        /// <param name="simulationName">Name of the simulation</param>
        /// <param name="optimizationSetName">Name of the set</param>
        /// <param name="variable">The new variable</param>
        /// <returns></returns>
        public bool Update_Variable(string simulationName, string optimizationSetName, string variable)
        {
            // Lookup of the simulation and the set follows the same case-insensitive rules and
            // exceptions as in GetOptimizationVariables.
            var sim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (sim == null)
            {
                throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            }

            var optimizationSets = OptimizationSetsAddInHelper.GetSimulationOptimizationSets(sim);
            var optimizationSet = optimizationSets.OptimizationSets.FirstOrDefault(e => string.Equals(e.Name, optimizationSetName, StringComparison.OrdinalIgnoreCase));
            if (optimizationSet == null)
            {
                throw new ArgumentException("No optimization set with such name exists", nameof(optimizationSetName));
            }

            using (new ScopedOptimizationSetMonitoring(monitoringService, optimizationSet))
            {
                // Waiting after the monitoring scope opens ensures Variables is current before
                // Last is taken.
                Waiter.WaitForResult(clientDataAccess, sim);
                // The update always targets the last entry of Variables, whatever its key, and
                // Last throws InvalidOperationException when the set has no variables. The bool
                // from the waiter becomes the method's result.
                return Waiter.WaitForExecutionThenResult(sim, () => optimizationSet.Variables.Last().Update("VariablePrimaryKey", variable), clientDataAccess);
            }
        }

        /// <summary>
        /// Updates the variable of the specified optimization variable
        /// </summary>
        /// <param name="simulationName">Name of the simulation</param>
        /// <param name="optimizationSetName">Name of the set</param>
        /// <param name="optimizationVariableName">The optimization variable</param>
        /// <param name="variable">The new variable</param>
        /// <returns></returns>
        public bool Update_OptimizationVariable(string simulationName, string optimizationSetName, string optimizationVariableName, string variable)
        {
            var sim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (sim == null)
            {
                throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            }

            var optimizationSets = OptimizationSetsAddInHelper.GetSimulationOptimizationSets(sim);
            var optimizationSet = optimizationSets.OptimizationSets.FirstOrDefault(e => string.Equals(e.Name, optimizationSetName, StringComparison.OrdinalIgnoreCase));
            if (optimizationSet == null)
            {
                throw new ArgumentException("No optimization set with such name exists", nameof(optimizationSetName));
            }

            // Same monitoring scope and wait as the other variable methods, so the lookup below
            // sees the current variables.
            using (new ScopedOptimizationSetMonitoring(monitoringService, optimizationSet))
            {
                Waiter.WaitForResult(clientDataAccess, sim);
                // Variables are matched on VariablePrimaryKey, ignoring case, and the first match
                // is used when several keys differ only in case.
                var optimizationVariable = optimizationSet.Variables.FirstOrDefault(e => e.VariablePrimaryKey.Equals(optimizationVariableName, StringComparison.OrdinalIgnoreCase));
                if (optimizationVariable == null)
                {
                    // ArgumentOutOfRangeException derives from ArgumentException, so a caller
                    // catching ArgumentException also catches this missing-variable case along
                    // with the missing simulation or set.
                    throw new ArgumentOutOfRangeException(nameof(optimizationVariableName), "No variable with such name exists");
                }

                // Changing VariablePrimaryKey changes the key that later calls must pass as
                // optimizationVariableName, since lookups match on this property.
                return Waiter.WaitForExecutionThenResult(sim, () => optimizationVariable.Update("VariablePrimaryKey", variable), clientDataAccess);
            }
        }

        /// <summary>
        /// Updates the optimization variable's is active state
        /// </summary>
        /// <param name="simulationName">Name of the simulation</param>
        /// <param name="optimizationSetName">Name of the set</param>
        /// <param name="optimizationVariableName">The optimization variable'</param>
        /// <param name="isActive">Whether this optimization variable is active</param>
        /// <returns></returns>
        public bool Update_OptimizationVariable_IsActive(string simulationName, string optimizationSetName, string optimizationVariableName, bool isActive)
        {
            var sim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (sim == null)
            {
                throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            }

            var optimizationSets = OptimizationSetsAddInHelper.GetSimulationOptimizationSets(sim);
            var optimizationSet = optimizationSets.OptimizationSets.FirstOrDefault(e => string.Equals(e.Name, optimizationSetName, StringComparison.OrdinalIgnoreCase));
            if (optimizationSet == null)
            {
                throw new ArgumentException("No optimization set with such name exists", nameof(optimizationSetName));
            }

            using (new ScopedOptimizationSetMonitoring(monitoringService, optimizationSet))
            {
                Waiter.WaitForResult(clientDataAccess, sim);
                // Same key lookup as Update_OptimizationVariable, so the variable is found by its
                // current VariablePrimaryKey, not its display name.
                var optimizationVariable = optimizationSet.Variables.FirstOrDefault(e => e.VariablePrimaryKey.Equals(optimizationVariableName, StringComparison.OrdinalIgnoreCase));
                if (optimizationVariable == null)
                {
                    throw new ArgumentOutOfRangeException(nameof(optimizationVariableName), "No variable with such name exists");
                }

                // The bool is sent as the IsActive value; GetOptimizationVariables later reports
                // it as "Active" or an empty string.
                return Waiter.WaitForExecutionThenResult(sim, () => optimizationVariable.Update("IsActive", isActive), clientDataAccess);
            }
        }

        /// <summary>
        /// Updates the optimization variable's lower and upper bounds
        /// </summary>
        /// <param name="simulationName">Name of the simulation</param>
        /// <param name="optimizationSetName">Name of the set</param>
        /// <param name="optimizationVariableName">The optimization variable'</param>
        /// <param name="lowerBound">The lower bound</param>
        /// <param name="upperBound">The upper bound</param>
        /// <returns></returns>
        public bool Update_OptimizationVariableBounds(string simulationName, string optimizationSetName, string optimizationVariableName, double? lowerBound, double? upperBound)
        {
            var sim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (sim == null)
            {
                throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            }

            var optimizationSets = OptimizationSetsAddInHelper.GetSimulationOptimizationSets(sim);
            var optimizationSet = optimizationSets.OptimizationSets.FirstOrDefault(e => string.Equals(e.Name, optimizationSetName, StringComparison.OrdinalIgnoreCase));
            if (optimizationSet == null)
            {
                throw new ArgumentException("No optimization set with such name exists", nameof(optimizationSetName));
            }

            using (new ScopedOptimizationSetMonitoring(monitoringService, optimizationSet))
            {
                Waiter.WaitForResult(clientDataAccess, sim);
                // Bounds are nullable and passed through as given, so a null lowerBound or
                // upperBound is sent as a null value.
                var optimizationVariable = optimizationSet.Variables.FirstOrDefault(e => e.VariablePrimaryKey.Equals(optimizationVariableName, StringComparison.OrdinalIgnoreCase));
                if (optimizationVariable == null)
                {
                    throw new ArgumentOutOfRangeException(nameof(optimizationVariableName), "No variable with such name exists");
                }

                // The two bounds go out as separate requests, lower first, and the second runs
                // even when the first reports failure.
                var success = Waiter.WaitForExecutionThenResult(sim, () => optimizationVariable.Update("LowerBound", lowerBound), clientDataAccess);
                var success1 = Waiter.WaitForExecutionThenResult(sim, () => optimizationVariable.Update("UpperBound", upperBound), clientDataAccess);
                // The non-short-circuit AND gives true only when both succeed; for example lower
                // true and upper false returns false, while the lower bound stays changed.
                return success & success1;
            }
        }

        /// <summary>
        /// Deletes the specified optimization row.
        /// </summary>
        /// <param name="simulationName">Name of the simulation.</param>
        /// <param name="optimizationSetName">Name of the optimization set.</param>
        /// <param name="optimizationVariableName">Name of the optimization variable.</param>
        public bool Delete_OptimizationRow(string simulationName, string optimizationSetName, string optimizationVariableName)
        {
            var sim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (sim == null)
            {
                throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            }

            var optimizationSets = OptimizationSetsAddInHelper.GetSimulationOptimizationSets(sim);
            var optimizationSet = optimizationSets.OptimizationSets.FirstOrDefault(e => string.Equals(e.Name, optimizationSetName, StringComparison.OrdinalIgnoreCase));
            if (optimizationSet == null)
            {
                throw new ArgumentException("No optimization set with such name exists", nameof(optimizationSetName));
            }

            using (new ScopedOptimizationSetMonitoring(monitoringService, optimizationSet))
            {
                Waiter.WaitForResult(clientDataAccess, sim);
                // The variable must exist before the delete request; a missing key throws instead
                // of returning false.
                var optimizationVariable = optimizationSet.Variables.FirstOrDefault(e => e.VariablePrimaryKey.Equals(optimizationVariableName, StringComparison.OrdinalIgnoreCase));
                if (optimizationVariable == null)
                {
                    throw new ArgumentOutOfRangeException(nameof(optimizationVariableName), "No variable with such name exists");
                }

                // RequestDelete is passed as a method group for the waiter to run, and its result
                // is cast to bool for the return value.
                return (bool)Waiter.WaitForExecutionThenResult(sim, optimizationVariable.RequestDelete, clientDataAccess);
            }
        }

        /// <summary>
        /// Runs the optimization.
        /// </summary>
        /// <param name="simulationName">Name of the simulation.</param>
        /// <param name="optimizationSetName">Name of the optimization set.</param>
        public bool Run_Optimization(string simulationName, string optimizationSetName)
        {
            var sim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (sim == null)
            {
                throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            }

            var optimizationSets = OptimizationSetsAddInHelper.GetSimulationOptimizationSets(sim);
            // When any set of this simulation is running, the method returns false before the set
            // name is checked, so an unknown name is not reported while a run is active.
            if (optimizationSets.IsOptimizationSetRunning)
            {
                return false;
            }

            // Unlike the variable methods, no monitoring scope is opened for starting a run.
            var optimizationSet = optimizationSets.OptimizationSets.FirstOrDefault(e => string.Equals(e.Name, optimizationSetName, StringComparison.OrdinalIgnoreCase));
            if (optimizationSet == null)
            {
                throw new ArgumentException("No optimization set with such name exists", nameof(optimizationSetName));
            }
            // A run starts by setting RunState to Running; the result of this update is ignored,
            // and the method's answer comes from WaitForOptimizationRunCompletion.
            Waiter.WaitForExecutionThenResult(sim, () => optimizationSet.Update("RunState", OptimizationSetRunState.Running), clientDataAccess);
            return WaitForOptimizationRunCompletion(optimizationSet, sim);
        }

        /// <summary>
        /// Raises the restore default optimization event.
        /// </summary>
        /// <param name="simulationName">Name of the simulation.</param>
        /// <param name="optimizationSetName">Name of the optimization set.</param>
        public bool RaiseRestoreDefaultOptimization(string simulationName, string optimizationSetName)
        {
            var sim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (sim == null)
            {
                throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            }

            var optimizationSets = OptimizationSetsAddInHelper.GetSimulationOptimizationSets(sim);
            var optimizationSet = optimizationSets.OptimizationSets.FirstOrDefault(e => string.Equals(e.Name, optimizationSetName, StringComparison.OrdinalIgnoreCase));
            if (optimizationSet == null)
            {
                throw new ArgumentException("No optimization set with such name exists", nameof(optimizationSetName));
            }
            // The restore is requested by setting RunState directly, without the waiter, so
            // nothing here waits for the defaults to be applied.
            optimizationSet.Update("RunState", OptimizationSetRunState.RestoreDefaultValueRequested);
            // True means only that the simulation and the set were found and the request was set,
            // not that the values were restored.
            return true;
        }

        /// <summary>
        /// Creates the optimization.
        /// </summary>
        /// <param name="simulationName">Name of the simulation.</param>
        /// <param name="optimizationSetName">Name of the optimization set.</param>
        /// <param name="optimizationSetDescription">Description of the optimization set.</param>
        public bool Create_Optimization(string simulationName, string optimizationSetName, string optimizationSetDescription)
        {
            // Null or empty names are rejected before any lookup, since the new set's name is set
            // from this value.
            if (string.IsNullOrEmpty(optimizationSetName))
            {
                throw new ArgumentException("optimizationSetName must be set", nameof(optimizationSetName));
            }

            var sim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (sim == null)
            {
                throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            }

            var optimizationSets = OptimizationSetsAddInHelper.GetSimulationOptimizationSets(sim);
            // The duplicate check ignores case, so creating "Set1" fails when "set1" exists.
            if (optimizationSets.OptimizationSets.Any(e => string.Equals(e.Name, optimizationSetName, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException("A set with the name already exits", nameof(optimizationSetName));
            }

            // The set is created with the container's own action, before it has the requested name
            // or description.
            Waiter.WaitForExecutionThenResult(sim, optimizationSets.CreateOptimizationSet, clientDataAccess);
            // The last entry of OptimizationSets is taken as the newly created set, and the name
            // and description updates below go to that entry.
            IOptimizationSet optimizationSet = optimizationSets.OptimizationSets.Last();
            // The name is applied in a separate request, so until it completes the new set carries
            // whatever name it was created with.
            Waiter.WaitForExecutionThenResult(sim, () => optimizationSet.Update("Name", optimizationSetName), clientDataAccess);
            // A null or empty description is not sent, leaving the new set's description as it was
            // created.
            if (!string.IsNullOrEmpty(optimizationSetDescription))
            {
                Waiter.WaitForExecutionThenResult(sim, () => optimizationSet.Update("Description", optimizationSetDescription), clientDataAccess);
            }

            // Returns true whatever the update results were; only the exceptions above signal
            // failure.
            return true;
        }

        #endregion PUBLIC METHODS
    }
}
