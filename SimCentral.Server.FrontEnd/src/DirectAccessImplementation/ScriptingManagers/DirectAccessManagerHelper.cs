/*
 * Analyzes, solves and saves a simulation or a library after a scripted edit, and hosts flowsheet
 * handlers that add an equation or switch one on or off per mode. Each handler checks its
 * parameters, takes the simulation's write lock and records the revision. It then edits the main
 * flowsheet, raises the revision and hands the recorded revision to AnalyzeSolveAndSaveSimulation,
 * which acts only when the revision has moved past it. The constructor finds the handlers with
 * DirectAccessMethodAttribute.Discover. Parameter checks run before each handler's try block, so
 * what they throw is not turned into an error result there.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Saving;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using Newtonsoft.Json;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Factory;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers
{
    public static class DirectAccessUtilMethods
    {

        /// <summary>
        /// Returns a status and a save task. When sim.Revision is above revision, the top object is
        /// marked for analysis and solving, AnalyzeAndSolve runs and Save starts; otherwise nothing
        /// runs. Example: a handler records 10 and raises the revision to 11, and since 11 &gt; 10
        /// the solve and save happen.
        /// </summary>
        public static (AnalyzeAndSolveStatus, Task<Saved>) AnalyzeSolveAndSaveSimulation(ISimulation sim,
            bool isAnalyzeOnly, long revision, bool persistDefaultSnapshot)
        {
            if (sim.Revision > revision)
            {
                // The change reaches the solver's flattened model only when it is made again, as
                // a variable manager's write of several variables has it made.
                sim.SetNeedsSolveAnalyzeForTopObject(true, true, false);
                // A false result from AnalyzeAndSolve is reported as ModelNotReady, but the save
                // is still started.
                var status = sim.AnalyzeAndSolve(new WorkInProgress(),
                    isAnalyzeOnly)
                    ? AnalyzeAndSolveStatus.Success
                    : AnalyzeAndSolveStatus.ModelNotReady;
                return (status, sim.Save(persistDefaultSnapshot));
            }

            // There has been no change since revision, so this returns ModelNotReady with an
            // already completed Saved.Yes and there is nothing to wait for.
            return (AnalyzeAndSolveStatus.ModelNotReady, Task.FromResult(Saved.Yes));
        }

        /// <summary>
        /// Saves only when the simulation revision has moved past the given one. With silentFail a
        /// failed save is logged and reported as not saved instead of thrown.
        /// </summary>
        public static Task<Saved> SaveSimulation(ISimulation sim, long revision, bool persistDefaultSnapshot = true, bool silentFail = false)
        {
            if (sim.Revision > revision)
            {
                if (!silentFail)
                {
                    return sim.Save(persistDefaultSnapshot);
                }
                try
                {
                    // A save that faults after its task is returned is logged by the continuation
                    // and mapped to Saved.No.
                    return sim.Save(persistDefaultSnapshot).ContinueWith(t =>
                    {
                        if (t.IsFaulted) { LogUtilities.LogError(t.Exception); return Saved.No; }
                        return t.Result;
                    });
                }
                catch (Exception e)
                {
                    // Reached only when Save throws before it returns a task.
                    LogUtilities.LogError(e);
                    return Task.FromResult(Saved.No);
                }
            }

            // Unchanged revision: nothing is saved, and this is reported as Saved.Yes.
            return Task.FromResult(Saved.Yes);
        }
        /// <summary>
        /// When the library revision has moved past revision, this compiles the changed object into
        /// one WorkInProgress, updates the library file for this session and notifies clients. It
        /// then updates either the single simulation named in the unit of work or all of them, and
        /// sends the collected work. The returned task is already complete because the method waits
        /// for the save.
        /// </summary>
        public static (AnalyzeAndSolveStatus, Task<Saved>) AnalyzeSolveLibraryAndSimulation(
            ILibrary library, ISimObject simObject, ISimSessionInternal session, long revision,
            UnitOfWorkMsg uowMsg, ISimulationManager simulationManager)
        {
            if (library.Revision > revision)
            {
                var libraryFile = LibManager.FetchLibraryFile(library.Name);
                // Built from the unit of work's namespace and name; its InSimulationNamespace
                // decides which simulations are updated below.
                var primary = new PrimaryKey(uowMsg.Namespace, uowMsg.NameKey);

                var wip = new WorkInProgress();
                LibraryManagement.Repository.LibraryFile.CompileLibrary(uowMsg, primary, simObject, wip);


                // Skipped when no library file was fetched.
                libraryFile?.Update(session.SessionId);

                SimSession.NotifyClients(library, uowMsg);
                
                Task<Saved> saved;
                if (primary.InSimulationNamespace)
                {
                    var simName = UpdateUoWProcessor.ExtractSimulationNameFromWorkItem(uowMsg);
                    var sim = simulationManager.FindSimulation(simName);

                    // The key lies in a simulation namespace, so only the simulation named in the
                    // work item is updated.
                    saved = simulationManager.UpdateSimulationAfterLibraryChange(wip,
                        uowMsg, (ISimulationInternal)sim);
                }
                else
                {
                    // Otherwise every simulation is updated from the same work, using this
                    // session's id.
                    saved = simulationManager.UpdateAllSimulationAfterLibraryChange(
                        session.SessionId,
                        wip,
                        uowMsg,
                        isLibraryRename: false);
                }
                
                // Fluid types have their dirty flags cleared only after the simulations were
                // updated.
                if (simObject is FluidType fluidType)
                {
                    fluidType.ClearAllDirtyFlag();
                }

                // Sent last, so this one update carries the compile work and the simulation
                // changes added to wip.
                simulationManager.Communication.SendUpdate(wip);

                // saved.Result blocks this thread until the save finishes; a faulted save throws
                // here.
                return (AnalyzeAndSolveStatus.Success, Task.FromResult(saved.Result));
            }


            return (AnalyzeAndSolveStatus.ModelNotReady, Task.FromResult(Saved.Yes));
        }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "Unity.IncorrectMethodSignature")]
    [Export(typeof(IDirectAccessManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FlowsheetManager : SimulationBasedDirectAccessManager
    {
        [ImportingConstructor]
        public FlowsheetManager() : base()
        {
            // Discover throws on any attributed method with the wrong signature, so one bad
            // handler stops the manager from being constructed.
            RequestProcessors = DirectAccessMethodAttribute.Discover(this);
        }

        protected override System.Collections.Generic.IReadOnlyDictionary<string, (IDirectAccessMethodDefinition, Func<ISimSessionInternal, Request, ISimulation, System.Threading.CancellationToken, Task<DirectAccessMethodReturnValue>>)> RequestProcessors { get; }

        #region Direct Access Methods

        /// <summary>
        /// Takes exactly three parameters: [1] is the name, [2] is the formula, and [0] is not read
        /// here. Adds a flowsheet equation at (70, 15), 140 wide and 30 high, and returns its name
        /// as JSON together with the solve-and-save result.
        /// </summary>
        [DirectAccessMethod(true, DirectAccessMethodAttribute.UndoRedoWorkFlow.ClearStack)]
        public static Task<DirectAccessMethodReturnValue> CreateEquation(ISimSessionInternal session,
             [NotNull] Request request, ISimulation simulation, System.Threading.CancellationToken cancellationToken)
        {
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
            ApiValidator.ValidateForString(request.Parameters[1], out var name, "name");
            ApiValidator.ValidateForString(request.Parameters[2], out var formula, "formula");
            try
            {
                using (new SimulationBuilder.RequiredSimLocker(simulation, isReadLock: false))
                {
                    //remember initial revision
                    var initialSimulationRevision = simulation.Revision;

                    const double defaultHeight = 30.0;
                    const double defaultWidth = 140.0;

                    var graphicalProperties = new GraphicalProperties()
                    {
                        X = 70, Y = 15, Height = defaultHeight, Width = defaultWidth
                    };

                    var result = simulation.MainFlowsheet.AddFlowsheetEquation(name, formula, graphicalProperties);
                    // A null result means the equation was not added, and it is reported as an
                    // invalid name.
                    if (result != null)
                    {
                        // it is required to separate simulation modification from simobject modification
                        // because we use simobject revision in undo/redo process
                        unchecked
                        {
                            // Both raises sit in an unchecked block, so a revision at its maximum
                            // wraps instead of throwing under checked arithmetic. The simulation
                            // raise puts its revision past initialSimulationRevision, which is
                            // what lets the solve and save below run.
                            ++(result.Revision);
                            ++(simulation.Revision);
                        }

                        // The solve runs inside the write lock; the save task it starts may finish
                        // later.
                        return Task.FromResult(ReturnHelper.AsModificationChange(
                            new Response(StatusMsg.State.Success,
                                OperationState.Success, JsonConvert.SerializeObject(result.Name)),
                            DirectAccessUtilMethods.AnalyzeSolveAndSaveSimulation(simulation, false,
                                initialSimulationRevision, true)));
                    }

                    return Task.FromResult(ReturnHelper.AsError("Name is invalid"));
                }
            }
            catch (Exception e)
            {
                // Only the message is logged, at info level; the error result carries the full
                // exception text.
                LogUtilities.LogInfo("Server: CreateEquation API failed " + e.Message);
                return Task.FromResult(ReturnHelper.AsError(e.ToString()));
            }
        }

        /// <summary>
        /// Request parameters: [0] target, [1] equation name, [2] mode (Process, FluidFlow or Dynamics, or its
        /// property IsActiveIn…Mode), [3] active flag; exactly four are required. The flag is applied as a
        /// unit of work's "Mode" change applies it.
        /// </summary>
        [DirectAccessMethod(true, DirectAccessMethodAttribute.UndoRedoWorkFlow.ClearStack)]
        public static Task<DirectAccessMethodReturnValue> SetEquationActiveInMode(ISimSessionInternal session,
             [NotNull] Request request, ISimulation simulation, System.Threading.CancellationToken cancellationToken)
        {
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 4);
            ApiValidator.ValidateForString(request.Parameters[1], out var name, "name");
            ApiValidator.ValidateForString(request.Parameters[2], out var mode, "simMode");
            ApiValidator.ValidateForBoolean(request.Parameters[3], out var isActive, "isActive");
            try
            {
                using (new SimulationBuilder.RequiredSimLocker(simulation, isReadLock: false))
                {
                    var initialSimulationRevision = simulation.Revision;
                    // The first equation whose name matches, ignoring case, is used.
                    var equation = (IFlowsheetEquation)simulation.MainFlowsheet.GetEquations().FirstOrDefault(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
                    if (equation == null)
                    {
                        return Task.FromResult(ReturnHelper.AsError("Equation not found"));
                    }

                    // A mode found in ModeToPropertyMapping is replaced by its property name; any
                    // other string is passed on unchanged, so a property name can be given
                    // directly.
                    simulation.MainFlowsheet.ChangeFlowsheetEquation(equation,
                        NewCode.FlowsheetEquation.ModeToPropertyMapping.TryGetValue(mode, out var property) ? property : mode, isActive);
                    unchecked
                    {
                        // Only the simulation revision is raised here, which lets the call below
                        // solve and save.
                        ++(simulation.Revision);
                    }

                    return Task.FromResult(ReturnHelper.AsModificationChange(
                        new Response(StatusMsg.State.Success, OperationState.Success, bool.TrueString),
                        DirectAccessUtilMethods.AnalyzeSolveAndSaveSimulation(simulation, false,
                            initialSimulationRevision, true)));
                }
            }
            catch (Exception e)
            {
                LogUtilities.LogInfo("Server: SetEquationActiveInMode API failed " + e.Message);
                return Task.FromResult(ReturnHelper.AsError(e.ToString()));
            }
        }

        #endregion
    }
}
