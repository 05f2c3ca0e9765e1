/*
 * Serves name-keyed requests that read and edit a simulation's optimization sets and their
 * optimizer variables, and that start or stop an optimization run. RequestProcessors maps each
 * method name to a static handler that takes the request and the simulation; every handler
 * validates the parameter count, and most resolve a set from Parameters[1] and, for variable
 * requests, a variable from Parameters[2]. Handlers that edit sets or variables record a starting
 * revision, make their changes inside a RequiredSimLocker, bump revision counters and call
 * DirectAccessUtilMethods.SaveSimulation before the locker is disposed. The read handlers share
 * GetOptimizationInfoAsSerializedValue, which builds JSON under its own locker. A timed-out
 * RunOptimization request is turned into a stop of the same set.
 */
using JetBrains.Annotations;

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Ixvoto.Math;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Tasks;
using Newtonsoft.Json;
using SimCentral.Server.FrontEnd.DirectAccessImplementation;
using SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Optimization;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;

namespace SimCentral.Server.FrontEnd.Entities.OptimizationSet
{
    /// <summary>
    /// MEF exports this manager under the IDirectAccessManager contract with a shared creation
    /// policy, so the container hands out a single instance wherever that contract is supplied.
    /// </summary>
    [Export(typeof(IDirectAccessManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    // ReSharper disable once UnusedMember.Global
    public class OptimizationSetManager : SimulationBasedDirectAccessManagerDeprecated
    {
        /// <summary>
        /// Maps request method names to handlers. The getter builds a new dictionary on each
        /// access, so the table carries no state between requests. The "RunOptimization" key must
        /// stay in step with the name checked in OnTimeoutException.
        /// </summary>
        protected override IReadOnlyDictionary<string, Func<Request, ISimulation, Response>> RequestProcessors
        {
            get
            {
                return new Dictionary<string, Func<Request, ISimulation, Response>>
                {
                    { "GetOptimizationSet", GetOptimizationSet },
                    { "GetOptimizationSetList", GetOptimizationSetList },
                    { "CreateOptimizationSet", CreateOptimizationSet },
                    { "DeleteOptimizationSet", DeleteOptimizationSet },
                    { "UpdateOptimizationSet", UpdateOptimizationSet },
                    { "CopyOptimizationSet", CopyOptimizationSet },
                    { "RunOptimization", RunOptimization },
                    { "StopOptimization", StopOptimization },

                    { "GetOptimizerVariables", GetOptimizerVariables },
                    { "CreateOptimizerVariable", CreateOptimizerVariable },
                    { "UpdateOptimizerVariableBounds", UpdateOptimizerVariableBounds },
                    { "UpdateOptimizerVariableActiveState", UpdateOptimizerVariableActiveState },
                    { "UpdateOptimizerVariableName", UpdateOptimizerVariableName },
                    { "DeleteOptimizerVariable", DeleteOptimizerVariable }
                };
            }
        }
        /// <summary>
        /// When a RunOptimization request times out, StopOptimization is called with the same
        /// request before the base handling runs. This works because both methods take exactly two
        /// parameters with the set name at index 1, so the stop passes the same validation. The
        /// name comparison ignores case, so "runoptimization" also triggers the stop.
        /// </summary>
        protected override void OnTimeoutException(Request request, ISimulation simulation, System.TimeoutException e)
        {
            if (request.MethodName.Equals("RunOptimization", StringComparison.OrdinalIgnoreCase))
            {
                StopOptimization(request, simulation);
            }

            // Base handling runs for every timed-out request, after any stop request has been
            // issued.
            base.OnTimeoutException(request, simulation, e);
        }

        #region Private methods

        /// <summary>
        /// Returns a JSON array of {Name, Description} objects, one per set in the manager's order;
        /// two sets give a two-element array. Exactly one parameter is expected and it is never
        /// read. The null set argument is accepted because the "OptimizationSets" branch does not
        /// touch it.
        /// </summary>
        [NotNull]
        private static Response GetOptimizationSetList([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: GetOptimizationSetList");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 1);

            // All handlers return the same two status values; only the third argument, the
            // payload, differs between them: JSON text or null.
            return new Response(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success,
                SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.OperationState.ProductionHold,
                GetOptimizationInfoAsSerializedValue(sim, null, "OptimizationSets"));
        }

        /// <summary>
        /// Expects the set name at Parameters[1]. ApiValidator resolves it to the set, which is
        /// then serialized with its error flags, run state, objective function and goal.
        /// </summary>
        [NotNull]
        private static Response GetOptimizationSet([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: GetOptimizationSet");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);

            IOptimizationSet optimizationSet;
            ApiValidator.ValidateForOptimizationSetName(request.Parameters[1], sim, out optimizationSet);

            return new Response(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success,
                SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.OperationState.ProductionHold,
                GetOptimizationInfoAsSerializedValue(sim, optimizationSet, "IOptimizationSet"));
        }

        /// <summary>
        /// Creates a set named by Parameters[1], with an optional description at Parameters[2]. The
        /// name must be a string, must not match an existing set name ignoring case (for example
        /// "Opt1" is rejected if "OPT1" exists), and must pass the collection naming rules. All
        /// three checks run before the locker is taken, so a rejected name changes nothing.
        /// </summary>
        [NotNull]
        private static Response CreateOptimizationSet([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: CreateOptimizationSet");

            ApiValidator.ValidateNumberOfParametersToBeBetween(request.Parameters.Length, 2, 3);

            object paramRaw = request.Parameters[1];
            string optimizationSetName = paramRaw as string;
            if (null == optimizationSetName)
            {
                throw new System.ArgumentException("Could not get optimizationSet name");
            }

            // The duplicate check runs before the naming rules, so a duplicate gets the "already
            // exists" message even if it would also break those rules.
            if (((ISimulationInternal)sim).OptimizationSetManager.OptimizationSets.Any(a => a.Name.Equals(optimizationSetName, StringComparison.OrdinalIgnoreCase)))
            {

                throw new System.ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "OptimizationSet {0} already exists", optimizationSetName));
            }

            ApiValidator.ValidateNamingRulesForSimulationCollectionName(optimizationSetName);

            // The simulation's revision from before any edit is what SaveSimulation receives; it
            // is read outside the locker.
            int initialRevision = sim.Revision;
            using (RequiredSimLocker edit = new RequiredSimLocker(sim, false))
            {
                ((ISimulationInternal)sim).OptimizationSetManager.Add();
                // The manager's Add takes no name, so the new set is found as the last entry in
                // OptimizationSets. This relies on Add appending to the end of the collection.
                var newOptimizationSet = ((ISimulationInternal)sim).OptimizationSetManager.OptimizationSets.Last();
                newOptimizationSet.Name = optimizationSetName;

                // Reuses the update helper. With only two parameters it does nothing; with a
                // non-null third parameter, that value must be a string, and applying it also
                // bumps the new set's revision.
                UpdateOptimizationSetDescription(request, newOptimizationSet);
                DirectAccessUtilMethods.SaveSimulation(sim, initialRevision, false);
            }

            return new Response(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success,
                SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.OperationState.ProductionHold,
                null);
        }

        /// <summary>
        /// Removes the set named by Parameters[1] through the manager's one-argument Delete, using
        /// the set's ObjectId, and then saves. The set comes from ApiValidator's lookup of that
        /// name before any lock is taken.
        /// </summary>
        [NotNull]
        private static Response DeleteOptimizationSet([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: DeleteOptimizationSet");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);

            IOptimizationSet optimizationSet;
            ApiValidator.ValidateForOptimizationSetName(request.Parameters[1], sim, out optimizationSet);

            int initialRevision = sim.Revision;
            using (RequiredSimLocker edit = new RequiredSimLocker(sim, false))
            {
                ((ISimulationInternal)sim).OptimizationSetManager.Delete(optimizationSet.ObjectId);
                DirectAccessUtilMethods.SaveSimulation(sim, initialRevision, false);
            }

            return new Response(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success,
                SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.OperationState.ProductionHold,
                null);
        }

        /// <summary>
        /// Takes 3 to 5 parameters: the set name at index 1, then an optional description (2),
        /// objective goal (3) and objective function (4). A missing trailing parameter or a null
        /// entry leaves that field unchanged, so [x, "Set1", null, null, ""] only clears the
        /// objective function. Each field that is applied bumps the set's revision.
        /// </summary>
        [NotNull]
        private static Response UpdateOptimizationSet([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: UpdateOptimizationSet");
            ApiValidator.ValidateNumberOfParametersToBeBetween(request.Parameters.Length, 3, 5);

            IOptimizationSet optimizationSet;
            ApiValidator.ValidateForOptimizationSetName(request.Parameters[1], sim, out optimizationSet);
            // Unlike create, delete and copy, the starting revision here is the set's own
            // revision, not the simulation's.
            int initialRevision = optimizationSet.Revision;

            using (RequiredSimLocker edit = new RequiredSimLocker(sim, false))
            {
                // The three helpers run in this order and each may throw. If a later helper
                // throws, the changes already made by earlier ones stay on the in-memory set and
                // SaveSimulation is not reached.
                UpdateOptimizationSetDescription(request, optimizationSet);
                UpdateOptimizationObjectiveFunctionGoal(request, optimizationSet);
                UpdateOptimizationSetObjectiveFunction(request, optimizationSet, sim);

                DirectAccessUtilMethods.SaveSimulation(sim, initialRevision, false);
            }

            return new Response(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success,
                SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.OperationState.ProductionHold,
                null);
        }

        /// <summary>
        /// Applies Parameters[2] as the description when that entry exists and is non-null. Any
        /// non-string value throws ArgumentException; a string is stored as given and bumps the
        /// set's revision.
        /// </summary>
        private static void UpdateOptimizationSetDescription(Request request, IOptimizationSet optimizationSet)
        {
            if (request.Parameters.Length > 2 && request.Parameters[2] != null)
            {
                object paramRaw = request.Parameters[2];

                string optimizationSetDescription = paramRaw as string;
                if (null == optimizationSetDescription)
                {
                    throw new System.ArgumentException("Could not get optimizationSetDescription");
                }
                if (optimizationSetDescription != null)
                {
                    optimizationSet.Description = optimizationSetDescription;
                    optimizationSet.Revision++;
                }
            }
        }

        /// <summary>
        /// Parses Parameters[3] into ObjectiveFunctionGoal with Enum.TryParse without ignoreCase,
        /// so the text must match a member name's case. A string that fails to parse throws and
        /// leaves the goal unchanged, and a non-string value throws before any parsing.
        /// </summary>
        private static void UpdateOptimizationObjectiveFunctionGoal(Request request, IOptimizationSet optimizationSet)
        {
            if (request.Parameters.Length > 3 && request.Parameters[3] != null)
            {
                object paramRaw = request.Parameters[3];

                string optimizationSetGoal = paramRaw as string;
                if (null == optimizationSetGoal)
                {
                    throw new System.ArgumentException("Could not get optimizationSetGoal");
                }
                if (optimizationSetGoal != null)
                {
                    bool success = Enum.TryParse(optimizationSetGoal, out ObjectiveFunctionGoal goal);
                    if (success)
                    {
                        optimizationSet.ObjectiveGoal = goal;
                        optimizationSet.Revision++;
                    }
                    else
                    {
                        throw new System.ArgumentException("Invalid Objective Function Goal");
                    }
                }
            }
        }

        /// <summary>
        /// Parameters[4] sets the objective function. A null or empty string clears it to null; any
        /// other string becomes a GenericReference built against the simulation. The revision is
        /// bumped in both cases, including when clearing.
        /// </summary>
        private static void UpdateOptimizationSetObjectiveFunction(Request request, IOptimizationSet optimizationSet, ISimulation sim)
        {
            if (request.Parameters.Length > 4 && request.Parameters[4] != null)
            {
                object paramRaw = request.Parameters[4];

                string optimizationSetFunction = paramRaw as string;
                if (null == optimizationSetFunction)
                {
                    throw new System.ArgumentException("Could not get optimizationSetFunction");
                }
                if (string.IsNullOrEmpty(optimizationSetFunction))
                {
                    optimizationSet.ObjectiveFunction = null;
                }
                else
                {
                    optimizationSet.ObjectiveFunction = new GenericReference(sim, optimizationSetFunction);
                }
                optimizationSet.Revision++;
            }
        }

        /// <summary>
        /// Copies the set named by Parameters[1] into the same owner, under a name the manager
        /// derives from the original so it does not clash. The manager's own revision is bumped
        /// here rather than the copied set's.
        /// </summary>
        [NotNull]
        private static Response CopyOptimizationSet([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: CopyOptimizationSet");

            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);

            IOptimizationSet optimizationSet;
            ApiValidator.ValidateForOptimizationSetName(request.Parameters[1], sim, out optimizationSet);
            int initialRevision = sim.Revision;
            using (RequiredSimLocker edit = new RequiredSimLocker(sim, false))
            {
                string uniqueCopyName = ((ISimulationInternal)sim).OptimizationSetManager.GetUniqueCopyOptimizationSetName(optimizationSet.Name);
                optimizationSet.CopyItem(optimizationSet.Owner, uniqueCopyName);
                ((ISimulationInternal)sim).OptimizationSetManager.Revision++;

                DirectAccessUtilMethods.SaveSimulation(sim, initialRevision, false);
            }

            return new Response(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success,
                SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.OperationState.ProductionHold,
                null);
        }

        /// <summary>
        /// Returns JSON {"result":bool} with a Success status even when the run does not happen or
        /// does not converge. result is false when any set is already running, when the run's
        /// AnalyzeAndSolveStatus is not Success, or when the set does not end Converged or reports
        /// a solver error. For example, a converged run with IsSolverError true gives
        /// {"result":false}.
        /// </summary>
        [NotNull]
        private static Response RunOptimization([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: RunOptimization");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);

            IOptimizationSet optimizationSet;
            ApiValidator.ValidateForOptimizationSetName(request.Parameters[1], sim, out optimizationSet);

            bool result = false;

            // A running optimization anywhere in the simulation makes this request return false
            // without touching the named set. The check is made before the locker is taken.
            if (((ISimulationInternal)sim).OptimizationSetManager.IsAnyOptimizationRunning())
            {
                result = false;
            }
            else
            {
                // The locker and SuspendExtendedManualMode both stay in scope for the whole wait.
                // They are disposed in reverse order once the run result has been read.
                using (RequiredSimLocker edit = new RequiredSimLocker(sim, false))
                using (new SuspendExtendedManualMode(sim))
                {
                    // Run() is waited on synchronously through TaskHelper.WaitMax, and the request
                    // thread blocks until Result is available.
                    AnalyzeAndSolveResult runResult = TaskHelper.WaitMax(optimizationSet.Run(), -2, 600000).Result;
                    if (runResult.AnalyzeAndSolveStatus == AnalyzeAndSolveStatus.Success)
                    {
                        result = optimizationSet.RunState == OptimizationSetRunState.Converged && !optimizationSet.IsSolverError;
                    }
                }
            }

            return new Response(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success,
                SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.OperationState.ProductionHold,
                JsonConvert.SerializeObject(new { result }));
        }

        /// <summary>
        /// Only a set whose RunState is Running gets RequestStop; any other state just logs a
        /// warning. Both paths return Success with no payload. Unlike RunOptimization, this handler
        /// takes no RequiredSimLocker.
        /// </summary>
        [NotNull]
        private static Response StopOptimization([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: StopOptimization");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);

            IOptimizationSet optimizationSet;
            ApiValidator.ValidateForOptimizationSetName(request.Parameters[1], sim, out optimizationSet);

            if (optimizationSet.RunState == OptimizationSetRunState.Running)
            {
                optimizationSet.RequestStop();
            }
            else
            {
                LogUtilities.LogWarning("Stop was requested for {0} but it is not running", optimizationSet.Name);
            }

            return new Response(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success,
                SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.OperationState.ProductionHold,
                null);
        }

        /// <summary>
        /// Returns a JSON array with one object per variable of the named set. Each object holds
        /// the active flag, cached reference name, status, bounds, error message and details of the
        /// referenced object.
        /// </summary>
        [NotNull]
        private static Response GetOptimizerVariables([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: GetOptimizerVariables");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);

            IOptimizationSet optimizationSet;
            ApiValidator.ValidateForOptimizationSetName(request.Parameters[1], sim, out optimizationSet);

            return new Response(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success,
                SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.OperationState.ProductionHold,
                GetOptimizationInfoAsSerializedValue(sim, optimizationSet, "OptimizationVariables"));
        }

        /// <summary>
        /// Adds a variable to the set named by Parameters[1], bound to the reference key given as a
        /// string at Parameters[2]. A non-string key throws before anything is added. Locking and
        /// saving happen inside AddOptimizationSetVariableData.
        /// </summary>
        [NotNull]
        private static Response CreateOptimizerVariable([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: CreateOptimizerVariable");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);

            IOptimizationSet optimizationSet;
            ApiValidator.ValidateForOptimizationSetName(request.Parameters[1], sim, out optimizationSet);

            // The "as" cast turns a non-string key into null, so non-string and null parameters
            // both reach the same exception.
            string variableKey = request.Parameters[2] as string;
            if (null == variableKey)
            {
                throw new System.ArgumentException("Could not get variable");
            }

            AddOptimizationSetVariableData(sim, optimizationSet, variableKey);

            return new Response(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success,
                SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.OperationState.ProductionHold,
                null);
        }

        /// <summary>
        /// Expects five parameters: set name (1), variable name (2), lower bound (3) and upper
        /// bound (4). A null bound clears it; any other value is converted with ToString and parsed
        /// as a double. For example, a boxed 2.5 and the text "2.5" both give 2.5 under a culture
        /// that uses a period as decimal separator. The lower bound is applied before the upper
        /// one.
        /// </summary>
        [NotNull]
        private static Response UpdateOptimizerVariableBounds([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: UpdateOptimizerVariableBounds");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 5);

            IOptimizationSet optimizationSet;
            ApiValidator.ValidateForOptimizationSetName(request.Parameters[1], sim, out optimizationSet);
            IOptimizationVariableData optimizationVariableData;
            ApiValidator.ValidateForOptimizationSetVariableName(request.Parameters[2], sim, optimizationSet, out optimizationVariableData);
            int initialRevision = optimizationSet.Revision;

            using (RequiredSimLocker edit = new RequiredSimLocker(sim, false))
            {
                UpdateOptimizerVariableDataLowerBound(request, optimizationVariableData);
                UpdateOptimizerVariableDataUpperBound(request, optimizationVariableData);
                // All three variable update handlers reset the set to its never-run state after a
                // change and then bump the variable's revision. Adding or deleting a variable does
                // not reset it.
                optimizationSet.ResetToNeverRun();
                optimizationVariableData.Revision++;

                DirectAccessUtilMethods.SaveSimulation(sim, initialRevision, false);
            }

            return new Response(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success,
                SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.OperationState.ProductionHold,
                null);
        }

        /// <summary>
        /// Parameters[3] must be a boxed bool. A string such as "true" is rejected by the type
        /// pattern in UpdateOptimizerVariableDataIsActive.
        /// </summary>
        [NotNull]
        private static Response UpdateOptimizerVariableActiveState([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: UpdateOptimizerVariableActiveState");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 4);

            IOptimizationSet optimizationSet;
            ApiValidator.ValidateForOptimizationSetName(request.Parameters[1], sim, out optimizationSet);
            IOptimizationVariableData optimizationVariableData;
            ApiValidator.ValidateForOptimizationSetVariableName(request.Parameters[2], sim, optimizationSet, out optimizationVariableData);
            int initialRevision = optimizationSet.Revision;

            using (RequiredSimLocker edit = new RequiredSimLocker(sim, false))
            {
                UpdateOptimizerVariableDataIsActive(request, optimizationVariableData);
                optimizationSet.ResetToNeverRun();
                optimizationVariableData.Revision++;

                DirectAccessUtilMethods.SaveSimulation(sim, initialRevision, false);
            }

            return new Response(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success,
                SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.OperationState.ProductionHold,
                null);
        }

        /// <summary>
        /// Re-points an existing variable to the reference key at Parameters[3] through
        /// CacheReferencedObjectId. The variable itself is found by the name at Parameters[2].
        /// </summary>
        [NotNull]
        private static Response UpdateOptimizerVariableName([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: UpdateOptimizerVariableName");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 4);

            IOptimizationSet optimizationSet;
            ApiValidator.ValidateForOptimizationSetName(request.Parameters[1], sim, out optimizationSet);
            IOptimizationVariableData optimizationVariableData;
            ApiValidator.ValidateForOptimizationSetVariableName(request.Parameters[2], sim, optimizationSet, out optimizationVariableData);
            int initialRevision = optimizationSet.Revision;

            using (RequiredSimLocker edit = new RequiredSimLocker(sim, false))
            {
                // Resolves to the private three-argument overload rather than this handler,
                // because the argument lists differ.
                UpdateOptimizerVariableName(request, optimizationVariableData, sim);
                optimizationSet.ResetToNeverRun();
                optimizationVariableData.Revision++;

                DirectAccessUtilMethods.SaveSimulation(sim, initialRevision, false);
            }

            return new Response(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success,
                SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.OperationState.ProductionHold,
                null);
        }

        /// <summary>
        /// The set and variable lookups run first. Locking and saving happen in
        /// DeleteOptimizationSetVariableData.
        /// </summary>
        [NotNull]
        private static Response DeleteOptimizerVariable([NotNull] Request request, ISimulation sim)
        {
            LogUtilities.LogDebug("Server: DeleteOptimizerVariable");
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);

            IOptimizationSet optimizationSet;
            ApiValidator.ValidateForOptimizationSetName(request.Parameters[1], sim, out optimizationSet);
            IOptimizationVariableData optimizationVariableData;
            ApiValidator.ValidateForOptimizationSetVariableName(request.Parameters[2], sim, optimizationSet, out optimizationVariableData);

            DeleteOptimizationSetVariableData(sim, optimizationSet, optimizationVariableData.ObjectId);

            return new Response(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success,
                SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.OperationState.ProductionHold,
                null);
        }

        /// <summary>
        /// Builds JSON for one of three property names under a RequiredSimLocker created with true,
        /// whereas every editing path in this class passes false. An unrecognized name matches no
        /// case and returns an empty string. The "IOptimizationSet" and "OptimizationVariables"
        /// cases dereference optimizationSet, so only "OptimizationSets" may be given null.
        /// </summary>
        private static string GetOptimizationInfoAsSerializedValue(ISimulation sim, IOptimizationSet optimizationSet, string propertyName)
        {
            string serializedValue = string.Empty;
            using (new RequiredSimLocker(sim, true))
            {
                switch (propertyName)
                {
                    case "OptimizationSets":
                        serializedValue = JsonConvert.SerializeObject(((ISimulationInternal)sim).OptimizationSetManager.OptimizationSets
                            .Select(a => new { a.Name, a.Description }));
                        break;
                    case "IOptimizationSet":
                        // HasParserError combines the parser flag with the objective function
                        // error, so either one sets it. ObjectiveFunction is null when no function
                        // is set, and RunState is written as the enum's declared name.
                        serializedValue = JsonConvert.SerializeObject(new
                        {
                            optimizationSet.Name,
                            optimizationSet.Description,
                            optimizationSet.ErrorMessage,
                            optimizationSet.ErrorState.HasStaleError,
                            HasParserError = optimizationSet.ErrorState.HasParserError || optimizationSet.HasObjectiveFunctionError,
                            optimizationSet.IsSolverError,
                            RunState = Ixvoto.Utilities.EnumNames.ToDeclaredName(optimizationSet.RunState),
                            ObjectiveFunction = optimizationSet.ObjectiveFunction?.CachedReferenceName,
                            ObjectiveGoal = optimizationSet.ObjectiveGoal.ToString(),
                            optimizationSet.HasObjectiveFunctionError,
                            optimizationSet.ObjectiveFunctionErrorMessage,
                            optimizationSet.VariablesError
                        });
                        break;
                    case "OptimizationVariables":
                        // Each variable's referenced object is fetched through ReferenceHelper
                        // twice. A null object gives null type and units, while a non-null object
                        // must implement IValueContainerInstance because the units are read
                        // through a direct cast.
                        serializedValue = JsonConvert.SerializeObject(optimizationSet.OptimizationVariables
                            .Select(a => new
                            {
                                isActive = a.IsActive,
                                variable = a.CachedReferenceName,
                                variableStatus = a.VariableStatus.ToString(),
                                lowerBound = a.LowerBound,
                                upperBound = a.UpperBound,
                                errorMessage = a.ErrorMessage,
                                referenceType = ReferenceHelper.GetReferenceObject(a)?.ItemTypeString,
                                referenceObjectName = a.GetReferenceObjectName(),
                                referenceDisplayUnits = ((IValueContainerInstance)ReferenceHelper.GetReferenceObject(a))?.DisplayUnits
                            }));
                        break;
                }
            }

            return serializedValue;
        }

        /// <summary>
        /// Creates the variable data in the manager under the set's ObjectId, then binds it to
        /// variableKey with CacheReferencedObjectId and bumps its revision. SaveSimulation gets
        /// true as its third argument here and in DeleteOptimizationSetVariableData, but false in
        /// the other editing handlers.
        /// </summary>
        private static void AddOptimizationSetVariableData(ISimulation sim, IOptimizationSet optimizationSet, string variableKey)
        {
            int initialRevision = sim.Revision;
            using (RequiredSimLocker edit = new RequiredSimLocker(sim, false))
            {
                IOptimizationVariableData optimizationVariableData = ((ISimulationInternal)sim).OptimizationSetManager.AddOptimizationVarData(optimizationSet.ObjectId, string.Empty);
                optimizationVariableData.CacheReferencedObjectId((ISimulationInternal)sim, variableKey);
                optimizationVariableData.Revision++;

                DirectAccessUtilMethods.SaveSimulation(sim, initialRevision, true);
            }
        }

        /// <summary>
        /// Parameters[4] is read without a length check; the caller's five-parameter validation
        /// guarantees that it exists. double.TryParse without culture arguments uses the current
        /// culture.
        /// </summary>
        private static void UpdateOptimizerVariableDataUpperBound(Request request, IOptimizationVariableData optimizationVariableData)
        {
            if (request.Parameters[4] == null)
            {
                optimizationVariableData.UpperBound = null;
                return;
            }

            double upperBound;
            if (!double.TryParse(request.Parameters[4].ToString(), out upperBound))
            {
                throw new System.ArgumentException("Could not get optimization variable upperBound");
            }
            optimizationVariableData.UpperBound = upperBound;
        }

        /// <summary>
        /// Follows the same rules for Parameters[3] as the upper-bound helper: null clears the
        /// bound, and unparsable text throws before the bound changes.
        /// </summary>
        private static void UpdateOptimizerVariableDataLowerBound(Request request, IOptimizationVariableData optimizationVariableData)
        {
            if (request.Parameters[3] == null)
            {
                optimizationVariableData.LowerBound = null;
                return;
            }

            double lowerBound;
            if (!double.TryParse(request.Parameters[3].ToString(), out lowerBound))
            {
                throw new System.ArgumentException("Could not get optimization variable lowerBound");
            }
            optimizationVariableData.LowerBound = lowerBound;
        }

        /// <summary>
        /// The type pattern both checks and unboxes, so null or any non-bool value throws and
        /// IsActive is left unchanged.
        /// </summary>
        private static void UpdateOptimizerVariableDataIsActive(Request request, IOptimizationVariableData optimizationVariableData)
        {
            if (!(request.Parameters[3] is bool isActive))
            {
                throw new System.ArgumentException("Could not get optimization variable isActive");
            }
            optimizationVariableData.IsActive = isActive;
        }

        /// <summary>
        /// Any string is passed to CacheReferencedObjectId; a non-string or null value throws
        /// before the variable changes.
        /// </summary>
        private static void UpdateOptimizerVariableName(Request request, IOptimizationVariableData optimizationVariableData, ISimulation sim)
        {
            string variableName = request.Parameters[3] as string;
            if (null == variableName)
            {
                throw new System.ArgumentException("Could not get optimization variableName");
            }
            optimizationVariableData.CacheReferencedObjectId((ISimulationInternal)sim, variableName);
        }

        /// <summary>
        /// Deletes by the pair of set and variable ObjectIds, through the manager's two-argument
        /// Delete rather than the one-argument overload that DeleteOptimizationSet uses to remove
        /// whole sets.
        /// </summary>
        private static void DeleteOptimizationSetVariableData(ISimulation sim, IOptimizationSet optimizationSet, long variableObjectId)
        {
            int initialRevision = sim.Revision;
            using (RequiredSimLocker edit = new RequiredSimLocker(sim, false))
            {
                ((ISimulationInternal)sim).OptimizationSetManager.Delete(optimizationSet.ObjectId, variableObjectId);
                DirectAccessUtilMethods.SaveSimulation(sim, initialRevision, true);
            }
        }

        #endregion
    }
}
