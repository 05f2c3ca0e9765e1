/*
 * Serves scripted writes and reads of flowsheet variables by name. SetVariableValue unpacks name,
 * value and optional unit arrays from the request, takes a write lock and calls a static overload
 * that ParameterManager also uses for its variable fallback. That overload sets the values on the
 * main flowsheet, then either starts a save and reports the solve status or returns a generic
 * error. GetVariableValue takes a read lock and returns the flowsheet's values serialized to JSON.
 */
namespace SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Threading;
    using System.Threading.Tasks;
    using JetBrains.Annotations;
    using Newtonsoft.Json;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.FrontEnd.DirectAccessImplementation;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using static DirectAccessMethodAttribute;
    using static NextGenServices.Contract.ISimSessionService.Messages.StatusMsg;
    using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;

    /// <summary>
    /// One shared MEF instance serves all requests, so the class keeps no per-request state.
    /// </summary>
    [Export(typeof(IDirectAccessManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class VariableManager : SimulationBasedDirectAccessManager
    {
        /// <summary>
        /// The handler table is built once per instance through
        /// DirectAccessMethodAttribute.Discover, and the base class dispatches on it.
        /// </summary>
        [ImportingConstructor]
        public VariableManager() => RequestProcessors = DirectAccessMethodAttribute.Discover(this);

        protected override IReadOnlyDictionary<string, (IDirectAccessMethodDefinition methodDefinition, Func<ISimSessionInternal, Request, ISimulation, CancellationToken, Task<DirectAccessMethodReturnValue>> executeDirectAccessMethod)> RequestProcessors { get; }

        [NotNull]
        [DirectAccessMethod(stopIntegrating: false, undoRedo: UndoRedoWorkFlow.DoNothing)]
        public Task<DirectAccessMethodReturnValue> SetVariableValue(ISimSessionInternal session, [NotNull] Request request, ISimulation sim, CancellationToken cancellationToken)
        {
            // extract out the required parameters and convert their types
            ApiValidator.ValidateForStringArray(request.Parameters[1], out var varNames);
            // Names, values and units are parallel arrays taken from indexes 1 to 3; index 0 is
            // the simulation name consumed by the base class.
            ApiValidator.ValidateForDoubleArray(request.Parameters[2], out var varValues);
            string[] unitNames = null;
            // A null fourth entry means no units were supplied, and null is passed on.
            if (request.Parameters[3] != null)
            {
                ApiValidator.ValidateForStringArray(request.Parameters[3], out unitNames);
            }

            // The write lock spans the static overload, which takes no lock of its own.
            using (var locker = new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim))
            {
                return SetVariableValue(sim, varNames, varValues, unitNames);
            }
        }

        /// <summary>
        /// Takes no lock, so callers must hold the simulation's write lock, as both callers in
        /// these files do.
        /// </summary>
        internal static Task<DirectAccessMethodReturnValue> SetVariableValue(ISimulation sim, string[] varNames, double[] varValues, string[] unitNames)
        {
            // The flowsheet returns a tuple: Item1 says whether the write succeeded and Item2
            // decides the reported solve status.
            var result = ((IFlowsheet)sim.MainFlowsheet).SetVariableValue(varNames, varValues, unitNames);
            var success = result.Item1;
            if (success)
            {
                // Item2 true is reported as Attempted and false as NotAttempted.
                var solveStatus = result.Item2
                ? AnalyzeAndSolveStatus.Attempted
                : AnalyzeAndSolveStatus.NotAttempted;

                // A save is started only after a successful write, and its task goes into the
                // result without being awaited.
                var saveResult = ((ISimulationInternal)sim).Save(SimulationScriptingOptionsHelper.SimulationScriptingOptions(sim).UpdateDefaultSnapshot);
                return Task.FromResult(ReturnHelper.AsModificationChange(new Response(State.Success, OperationState.Success, bool.TrueString), (analyzeAndSolveStatus: solveStatus,
                    saveResult: saveResult)));
            }

            // A failed write gives one generic message for the whole batch, and no save is
            // started.
            return Task.FromResult(ReturnHelper.AsError("Variables write operation failed"));
        }

        /// <summary>
        /// Read value of variables
        /// </summary>
        /// <param name="session">simulation session.</param>
        /// <param name="request">name of the method and variables whose values needs to be read</param>
        /// <param name="sim">A simulation instance</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        [NotNull]
        [DirectAccessMethod(stopIntegrating: false, undoRedo: UndoRedoWorkFlow.DoNothing)]
        public Task<DirectAccessMethodReturnValue> GetVariableValue(ISimSessionInternal session, [NotNull] Request request, ISimulation sim, CancellationToken cancellationToken)
        {
            // extract out the required parameters and convert their types
            ApiValidator.ValidateForStringArray(request.Parameters[1], out var varNames);

            // Units for reads sit at index 2, not 3 as for writes, because reads carry no values.
            string[] unitNames = null;
            if (request.Parameters[2] != null)
            {
                ApiValidator.ValidateForStringArray(request.Parameters[2], out unitNames);
            }

            // A read lock is enough here; the flowsheet values are serialized with Json.NET into
            // the payload string.
            using (var locker = new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim, isReadLock: true))
            {
                return Task.FromResult(ReturnHelper.AsSuccessfulReadOnlyRequest(JsonConvert.SerializeObject(((IFlowsheet)sim.MainFlowsheet).GetVariableValue(varNames, unitNames))));
            }
        }
    }
}
