/*
 * Exposes snapshot operations on open simulations (listing, creating, deleting, overwriting,
 * resetting, reverting, special loads, renaming, describing, history flushing, review and bulk
 * overwrite) as exported script methods that take one dynamic input object. Every exported method
 * reads its inputs first, builds a closure that finds the simulation in clientDataModel.OpenSims
 * by case-insensitive name, and hands that closure to Waiter.ExecuteTask with a timeout. Most
 * closures that change a simulation call Waiter.WaitForResult before they return or re-read the
 * snapshot list. Methods that need an existing snapshot resolve it through
 * GetSimulationAndSnapshot, which also waits on a name predicate and, unless told otherwise,
 * checks the snapshot's mode against the simulation's. The special-load options live in the shared
 * clientDataModel.Preferences: the constructor switches five of them on,
 * SetSnapshotSpecialLoadOption changes them, and SpecialLoadRevert reads all eight when it runs.
 */
using JetBrains.Annotations;
using Newtonsoft.Json.Linq;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Enum;
using SimCentral.Client.DataServices.Extensions;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Extensions;
using SimCentral.Scripting.Interface;
using SimCentral.Scripting.Interface.Attribute;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// Registers this class under the manager name "Snapshot", the prefix that the Python wrapper
    /// examples in the doc comments use, as in Snapshot.GetAllSnapshots.
    /// </summary>
    [ExportManager("Snapshot", "")]
    public class SnapshotManager : IHelper
    {
        #region private members
        /// <summary>
        /// Source of the open simulations, the special-load Preferences and the LocalClientId that
        /// rename and description updates send with their requests.
        /// </summary>
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// Passed to every Waiter wait call and to the extension post in Review; it is the same
        /// kind of object the constructor reaches through clientDataModel.ClientDataAccess, but
        /// injected separately.
        /// </summary>
        private readonly IClientDataAccess clientDataAccess;
        /// <summary>
        /// Used by RevertSnapshot alone, which calls Block on it between sending the revert request
        /// and waiting for the result.
        /// </summary>
        private readonly IBlockableClientCallbacks clientCallBacks;
        #endregion
        #region constructor

        /// <summary>
        /// MEF builds this manager through this constructor, supplying both parts; a null for
        /// either throws ArgumentNullException before any field is set, so a constructed instance
        /// always holds both.
        /// </summary>
        [ImportingConstructor]
        internal SnapshotManager([NotNull] IClientDataModel clientDataModel, IClientDataAccess clientDataAccess)
        {
            if (clientDataModel == null)
                throw new ArgumentNullException(@"clientDataModel");
            if (clientDataAccess == null)
            {
                throw new ArgumentNullException(@"clientDataAccess");
            }
            this.clientDataModel = clientDataModel;
            this.clientDataAccess = clientDataAccess;
            // The callbacks come from the model's own data access rather than from the
            // clientDataAccess argument, and the explicit cast throws InvalidCastException if that
            // object does not implement IBlockableClientCallbacks.
            this.clientCallBacks = (IBlockableClientCallbacks)this.clientDataModel.ClientDataAccess.ClientCallbacks;
            // Creating the manager switches on five special-load preferences (calculated values,
            // specified values, specification status, real parameters, external tag data) in the
            // shared Preferences object; state values, load history and invariant data keep
            // whatever value they already had, and all eight feed SpecialLoadRevert.
            clientDataModel.Preferences.IsSnapshotVariableCalculatedValuesChecked = true;
            clientDataModel.Preferences.IsSnapshotVariableSpecifiedValuesChecked = true;
            clientDataModel.Preferences.IsSnapshotVariableSpecificationStatusChecked = true;
            clientDataModel.Preferences.IsSnapshotRealParameterValuesChecked = true;
            clientDataModel.Preferences.IsSnapshotExternalTagDataChecked = true;
        }
        #endregion

        #region Method

        /// <summary>
        /// Fetch all snapshot names of simulation
        /// </summary>
        /// <returns>snapshot in simualation</returns>
        /// <exception cref="System.ArgumentException">Thrown when simulatio is not found <param name="simulationName"></param></exception>
        /// <generatepythonwrapper>
        /// <para>
        /// snapshots:list = Snapshot.GetAllSnapshots(
        /// dict(
        ///   simulationName = ?,
        ///   timeOut = 2000
        /// ))
        /// </para>
        /// <para>
        /// Snapshot.GetAllSnapshots(simulationName)
        /// </para>
        /// </generatepythonwrapper>
        [ExportMethod("Fetch all snapshot names and snapshot metadata in simulation")]
        [MethodParameter("simulationName: string", @"simulationName ")]
        [MethodParameter("timeOut: number", @"timeout in ms")]
        [MethodReturn("{name: string, hasHistory: boolean, mode: string}[]", @"snapshot names and snapshot metadata in simulation.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<System.Object> GetAllSnapshots(dynamic input)
        {
            // Inputs are cast from the dynamic object here, outside the closure, so a failing cast
            // surfaces from this method directly instead of from inside Waiter.ExecuteTask; the
            // same pattern is used by every exported method.
            var simulationName = (string)input.simulationName;
            int timeout = (int)input.timeOut;
            Func<System.Object> function = () =>
            {
                // Name matching is ordinal and case-insensitive, so "Sim1" finds a simulation
                // named "SIM1"; if two open simulations differ only by case, FirstOrDefault takes
                // the first in OpenSims order.
                var simulation = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
                if (simulation == null)
                    throw new System.ArgumentException("simulation doesn't exists", @"simulationName");

                // Each snapshot becomes a SnapshotMetadata with its name, history flag and mode
                // rendered through the enum's ToString; a simulation with no snapshots yields an
                // empty array, not an exception.
                return simulation.Snapshots
                       .Select(d => new ExternalType.SnapshotMetadata
                       {
                           name = d.Name,
                           hasHistory = d.HasHistory,
                           mode = d.SimulationMode.ToString()
                       })
                       .ToArray();
            };

            // The closure runs under Waiter.ExecuteTask with the caller's timeout and no hint
            // text; what the waiter returns is passed straight back as the method's result.
            var returnObj = await Waiter.ExecuteTask(function, timeout, null);
            return returnObj;
        }

        /// <summary>
        /// Create snapshot 
        /// </summary>
        /// <param name="simulationName">simulation name</param>
        /// <returns>created snapshot</returns>
        /// <exception cref="System.ArgumentException">Thrown when simulatio is not found <param name="simulationName"></param></exception>
        /// <generatepythonwrapper>
        /// <para>
        /// snapshotName:str = Snapshot.CreateSnapshot(
        /// dict(
        ///   simulationName = ?,
        ///   timeOut = 2000
        /// ))
        /// </para>
        /// <para>
        /// Snapshot.CreateSnapshot(simulationName)
        /// </para>
        /// </generatepythonwrapper>
        [ExportMethod("Create snapshot")]
        [MethodParameter("simulationName: string", @"simulationName ")]
        [MethodParameter("timeOut: number", @"timeout in ms")]
        [MethodReturn("string", @"snapshot name")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<System.Object> CreateSnapshot(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            int timeout = (int)input.timeOut;
            Func<System.Object> function = () =>
            {
                var simulation = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
                if (simulation == null)
                    throw new System.ArgumentException("simulation doesn't exists", @"simulationName");

                // Passing null as the name leaves naming to the simulation; a false return skips
                // the wait and the method answers with an empty string instead of a name.
                if (simulation.CreateSnapshot(null))
                {
                    Waiter.WaitForResult(clientDataAccess, simulation, null);
                    // The new snapshot is taken to be the last entry of Snapshots, read only after
                    // WaitForResult returns; Last throws InvalidOperationException if the list is
                    // still empty at that point.
                    return simulation.Snapshots.Last().Name;
                }

                // An empty string, not null, tells the caller that CreateSnapshot reported
                // failure.
                return string.Empty;
            };

            var returnObj = await Waiter.ExecuteTask(function, timeout, null);
            return returnObj;
        }

        /// <summary>
        /// Delete snapshot 
        /// </summary>
        /// <param name="simulationName">simulation name</param>
        /// <param name="snapshotName">snapshot that needs to be deleted</param>
        /// <returns>nothing true if the snapshot is removed from simualation</returns>
        /// <exception cref="System.ArgumentException">Thrown when simulatio is not found <param name="simulationName"></param></exception>
        /// <exception cref="System.ArgumentException">Thrown when snapshot is not found <param name="snapshotName"></param></exception>
        /// <generatepythonwrapper>
        /// <para>
        /// isSnapshotDeleted:boolean = Snapshot.DeleteSnapshot(
        /// dict(
        ///   simulationName = ?,
        ///   snapshotName = ?,
        ///   timeOut = 2000
        /// ))
        /// </para>
        /// <para>
        /// Snapshot.DeleteSnapshot(simulationName,snapshotName)
        /// </para>
        /// </generatepythonwrapper>
        [ExportMethod("Delete snapshot")]
        [MethodParameter("simulationName: string", @"simulationName ")]
        [MethodParameter("snapshotName: string", @" snapshotName")]
        [MethodParameter("timeOut: number", @"timeout in ms")]
        [MethodReturn("boolean", @"return if the snapshot is deleted.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<System.Object> DeleteSnapshot(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var snapshotName = (string)input.snapshotName;
            int timeout = (int)input.timeOut;
            Func<System.Object> function = () =>
            {
                ISimulation simulation;
                ISnapshot targetSnap;
                // Deletion passes false for the mode check, so a snapshot taken in a different
                // simulation mode can still be deleted, while simulation and snapshot must both
                // exist.
                this.GetSimulationAndSnapshot(simulationName, snapshotName, out simulation, out targetSnap, false);
                // Task.Wait with a millisecond timeout returns whether the delete request finished
                // within that time, so the value returned is that completion flag; the same
                // timeout also bounds the outer ExecuteTask.
                var result = targetSnap.RequestDeleteFromCollection().Wait(timeout);
                Waiter.WaitForResult(this.clientDataAccess, simulation, null);
                return result;
            };

            // This hint text is passed by the methods that require an existing snapshot (delete,
            // overwrite, reset, revert, invariant revert, special load); the other methods pass
            // null.
            var returnObj = await Waiter.ExecuteTask(function, timeout, "Does the snapshot exists ?");
            return returnObj;
        }

        /// <summary>
        /// Overwrite snapshot 
        /// </summary>
        /// <param name="simulationName">simulation name</param>
        /// <param name="snapshotName">snapshot that needs to be overwrite</param>
        /// <returns>nothing true if the snapshot is removed from simualation</returns>
        /// <exception cref="System.ArgumentException">Thrown when simulatio is not found <param name="simulationName"></param></exception>
        /// <exception cref="System.ArgumentException">Thrown when snapshot is not found <param name="snapshotName"></param></exception>
        /// <generatepythonwrapper>
        /// <para>
        /// isSnapshotOverwritten:boolean = Snapshot.OverwriteSnapshot(
        /// dict(
        ///   simulationName = ?,
        ///   snapshotName = ?,
        ///   includeHistory = ?,
        ///   allowCreate = ?,
        ///   timeOut = 2000
        /// ))
        /// </para>
        /// <para>
        /// Snapshot.OverwriteSnapshot(simulationName,snapshotName,includeHistory,allowCreate)
        /// </para>
        /// </generatepythonwrapper>
        [ExportMethod("Overwrite snapshot")]
        [MethodParameter("simulationName: string", @"simulationName ")]
        [MethodParameter("snapshotName: string", @" snapshotName")]
        [MethodParameter("timeOut: number", @"timeout in ms")]
        [MethodParameter("includeHistory: boolean", @"include history on Overwrite snapshot")]
        [MethodParameter("allowCreate: boolean", @"creates a new snapshot if it doesn't exists")]
        [MethodReturn("boolean", @"return if the snapshot is overwritten.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<System.Object> OverwriteSnapshot(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var snapshotName = (string)input.snapshotName;
            bool includeHistory = (bool)input.includeHistory;
            bool allowCreate = (bool)input.allowCreate;
            int timeout = (int)input.timeOut;
            Func<System.Object> function = () =>
            {
                var simulation = this.clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
                if (simulation == null)
                    throw new System.ArgumentException("simulation doesn't exists", @"simulationName");
                // Unlike the helper, this lookup does not first wait on the snapshot name, so it
                // sees the snapshot list as it is when the closure runs.
                var targetSnap = simulation.Snapshots.FirstOrDefault(e => string.Equals(e.Name, snapshotName, StringComparison.OrdinalIgnoreCase));
                if (targetSnap != null)
                {
                    // An existing snapshot can only be overwritten in its own mode; a mismatch
                    // throws before any request is sent, whatever allowCreate says.
                    if (targetSnap.SimulationMode != simulation.CurrentSimulationMode)
                        throw new System.ArgumentException("snapshot mode doesn't match the current mode", @"snapshotName");
                    // Result blocks until the overwrite task ends, and any fault in that task
                    // arrives here wrapped in an AggregateException; this path returns without
                    // calling WaitForResult.
                    if (targetSnap.OverWriteSnapshot(includeHistory).Result)
                    {
                        return true;
                    }
                }
                else
                {
                    // For a missing name the outcome splits three ways: allowCreate true and
                    // creation succeeds gives true after a wait, allowCreate true and creation
                    // fails gives false, and allowCreate false throws.
                    if (allowCreate)
                    {
                        if (simulation.CreateSnapshot(snapshotName))
                        {
                            Waiter.WaitForResult(this.clientDataAccess, simulation, null);
                            return true;
                        }
                    }
                    else
                    {
                        // The parameter name reported is snapshotName, matching the input member
                        // the caller supplied.
                        throw new System.ArgumentException("snapshot doesn't exists", @"snapshotName");
                    }
                }
                // Reached when an existing snapshot's overwrite returned false or when a requested
                // creation returned false.
                return false;
            };

            var returnObj = await Waiter.ExecuteTask(function, timeout, "Does the snapshot exists ?");
            return returnObj;
        }

        /// <summary>
        /// Reset snapshot 
        /// </summary>
        /// <param name="simulationName">simulation name</param>
        /// <param name="snapshotName">snapshot that needs to be reset</param>
        /// <returns>return true if the snapshot is reset in simulation</returns>
        /// <exception cref="System.ArgumentException">Thrown when simulatio is not found <param name="simulationName"></param></exception>
        /// <exception cref="System.ArgumentException">Thrown when snapshot is not found <param name="snapshotName"></param></exception>
        /// <exception cref="System.ArgumentException">Thrown when snapshot mode doesn't match simulatio mode<param name="snapshotName"></param></exception>
        /// <generatepythonwrapper>
        /// <para>
        /// isSnapshotReset:boolean = Snapshot.ResetSnapshot(
        /// dict(
        ///   simulationName = ?,
        ///   snapshotName = ?,
        ///   timeOut = 2000
        /// ))
        /// </para>
        /// <para>
        /// Snapshot.ResetSnapshot(simulationName,snapshotName)
        /// </para>
        /// </generatepythonwrapper>
        [ExportMethod("Reset snapshot")]
        [MethodParameter("simulationName: string", @"simulationName ")]
        [MethodParameter("snapshotName: string", @" snapshotName")]
        [MethodParameter("timeOut: number", @"timeout in ms")]
        [MethodReturn("boolean", @"return if the snapshot is reset in simulation.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<System.Object> ResetSnapshot(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var snapshotName = (string)input.snapshotName;
            int timeout = (int)input.timeOut;
            Func<System.Object> function = () =>
            {
                ISimulation simulation;
                ISnapshot targetSnap;
                // Reset uses the helper's default mode check, so it throws if the snapshot was
                // taken in a mode other than the simulation's current one.
                this.GetSimulationAndSnapshot(simulationName, snapshotName, out simulation, out targetSnap);
                // The "IsReset" flag is pushed to the server as true; Wait(timeout) yields whether
                // that update completed within the timeout, and this flag is what the method
                // returns.
                var result = targetSnap.UpdateValueOnServer(@"IsReset", true).Wait(timeout);
                Waiter.WaitForResult(this.clientDataAccess, simulation, null);
                return result;
            };

            var returnObj = await Waiter.ExecuteTask(function, timeout, "Does the snapshot exists ?");
            return returnObj;
        }

        /// <summary>
        /// Revert snapshot 
        /// </summary>
        /// <param name="simulationName">simulation name</param>
        /// <param name="snapshotName">snapshot that needs to be reset</param>
        /// <returns>return true if the snapshot is reset in simulation</returns>
        /// <exception cref="System.ArgumentException">Thrown when simulatio is not found <param name="simulationName"></param></exception>
        /// <exception cref="System.ArgumentException">Thrown when snapshot is not found <param name="snapshotName"></param></exception>
        /// <exception cref="System.ArgumentException">Thrown when snapshot mode doesn't match simulatio mode<param name="snapshotName"></param></exception>
        /// <generatepythonwrapper>
        /// <para>
        /// isSnapshotReverted:boolean = Snapshot.RevertSnapshot(
        /// dict(
        ///   simulationName = ?,
        ///   snapshotName = ?,
        ///   timeOut = 2000
        /// ))
        /// </para>
        /// <para>
        /// Snapshot.RevertSnapshot(simulationName,snapshotName)
        /// </para>
        /// </generatepythonwrapper>
        [ExportMethod("Revert snapshot")]
        [MethodParameter("simulationName: string", @"simulationName ")]
        [MethodParameter("snapshotName: string", @" snapshotName")]
        [MethodParameter("timeOut: number", @"timeout in ms")]
        [MethodReturn("boolean", @"return if the snapshot is reverted.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<System.Object> RevertSnapshot(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var snapshotName = (string)input.snapshotName;
            int timeout = (int)input.timeOut;
            Func<System.Object> function = () =>
            {
                ISimulation simulation;
                ISnapshot targetSnap;
                // Revert resolves the snapshot with the mode check on, exactly as reset does.
                this.GetSimulationAndSnapshot(simulationName, snapshotName, out simulation, out targetSnap);
                // The result is captured before blocking, so the value returned only reflects
                // whether the "IsRevert" update finished within the timeout.
                var result = targetSnap.UpdateValueOnServer(@"IsRevert", true).Wait(timeout);
                // Revert differs from reset by this Block call, which receives the same timeout as
                // the update wait and runs before WaitForResult; keep that order if steps are
                // added.
                this.clientCallBacks.Block(simulation, timeout);
                Waiter.WaitForResult(this.clientDataAccess, simulation, null);
                return result;
            };

            var returnObj = await Waiter.ExecuteTask(function, timeout, "Does the snapshot exists ?");
            return returnObj;
        }

        /// <summary>
        /// Revert Invariants in snapshot 
        /// </summary>
        /// <param name="simulationName">simulation name</param>
        /// <param name="snapshotName">snapshot that needs to be special reset</param>
        /// <returns>return true if the snapshot is reset in simulation</returns>
        /// <exception cref="System.ArgumentException">Thrown when simulatio is not found <param name="simulationName"></param></exception>
        /// <exception cref="System.ArgumentException">Thrown when snapshot is not found <param name="snapshotName"></param></exception>
        /// <exception cref="System.ArgumentException">Thrown when snapshot mode doesn't match simulatio mode<param name="snapshotName"></param></exception>
        /// <generatepythonwrapper>
        /// <para>
        /// isSnapshotReverted:boolean = Snapshot.RevertInvariantsInSnapshot(
        /// dict(
        ///   simulationName = ?,
        ///   snapshotName = ?,
        ///   timeOut = 2000
        /// ))
        /// </para>
        /// <para>
        /// Snapshot.RevertInvariantsInSnapshot(simulationName,snapshotName)
        /// </para>
        /// </generatepythonwrapper>
        [ExportMethod("Revert Invariants in snapshot")]
        [MethodParameter("simulationName: string", @"simulationName ")]
        [MethodParameter("snapshotName: string", @"snapshotName")]
        [MethodParameter("timeOut: number", @"timeout in ms")]
        [MethodReturn("boolean", @"return if the snapshot is reverted.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<System.Object> RevertInvariantsInSnapshot(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var snapshotName = (string)input.snapshotName;
            int timeout = (int)input.timeOut;
            Func<System.Object> function = () =>
            {
                ISimulation simulation;
                ISnapshot targetSnap;
                this.GetSimulationAndSnapshot(simulationName, snapshotName, out simulation, out targetSnap);

                // A one-entry map limits the special revert to invariant data, independent of the
                // Preferences flags that SpecialLoadRevert reads.
                var list = new Dictionary<string, bool>
                {
                    { "InvariantData", true }
                };
                // The return value of SendSpecialRevertToServer is not inspected; the method
                // proceeds straight to the wait.
                targetSnap.SendSpecialRevertToServer(list);
                Waiter.WaitForResult(this.clientDataAccess, simulation, null);
                // True here means only that both lookups succeeded and the wait returned; a failed
                // lookup throws instead.
                return true;
            };

            var returnObj = await Waiter.ExecuteTask(function, timeout, "Does the snapshot exist ?");
            return returnObj;
        }
        /// <summary>
        /// Load snapshot with preferred options
        /// </summary>
        /// <param name="simulationName">simulation name</param>
        /// <param name="snapshotName">snapshot that needs to be special reset</param>
        /// <returns>return true if the snapshot is reset in simulation</returns>
        /// <exception cref="System.ArgumentException">Thrown when simulatio is not found <param name="simulationName"></param></exception>
        /// <exception cref="System.ArgumentException">Thrown when snapshot is not found <param name="snapshotName"></param></exception>
        /// <exception cref="System.ArgumentException">Thrown when snapshot mode doesn't match simulatio mode<param name="snapshotName"></param></exception>
        /// <generatepythonwrapper>
        /// <para>
        /// isSnapshotReverted:boolean = Snapshot.SpecialLoadRevert(
        /// dict(
        ///   simulationName = ?,
        ///   snapshotName = ?,
        ///   timeOut = 2000
        /// ))
        /// </para>
        /// <para>
        /// Snapshot.SpecialLoadRevert(simulationName,snapshotName)
        /// </para>
        /// </generatepythonwrapper>
        [ExportMethod("Load snapshot with preferred options")]
        [MethodParameter("simulationName: string", @"simulationName ")]
        [MethodParameter("snapshotName: string", @"snapshotName")]
        [MethodParameter("timeOut: number", @"timeout in ms")]
        [MethodReturn("boolean", @"return if the snapshot is reverted.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<System.Object> SpecialLoadRevert(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var snapshotName = (string)input.snapshotName;
            int timeout = (int)input.timeOut;
            Func<System.Object> function = () =>
            {
                ISimulation simulation;
                ISnapshot targetSnap;
                this.GetSimulationAndSnapshot(simulationName, snapshotName, out simulation, out targetSnap);

                // The eight flags are read from Preferences when the closure runs, not when the
                // manager is built, so a SetSnapshotSpecialLoadOption call made beforehand is
                // honoured; note the first key is "RealParameters" while the option names accepted
                // by the setter are "Parameter" and "Parameters".
                var list = new Dictionary<string, bool>
                {
                    { "RealParameters", this.clientDataModel.Preferences.IsSnapshotRealParameterValuesChecked },
                    { "Specifications", this.clientDataModel.Preferences.IsSnapshotVariableSpecificationStatusChecked },
                    { "SpecifiedValues", this.clientDataModel.Preferences.IsSnapshotVariableSpecifiedValuesChecked },
                    { "CalculatedValues", this.clientDataModel.Preferences.IsSnapshotVariableCalculatedValuesChecked },
                    { "StateValues", this.clientDataModel.Preferences.IsSnapshotVariableStateValuesChecked },
                    { "LoadHistory", this.clientDataModel.Preferences.IsSnapshotLoadHistoryChecked },
                    { "InvariantData", this.clientDataModel.Preferences.IsInvariantDataChecked },
                    { "ExternalTagData", this.clientDataModel.Preferences.IsSnapshotExternalTagDataChecked }
                };
                // As with the invariant revert, the send's return is not checked and the method
                // answers true once the wait returns.
                targetSnap.SendSpecialRevertToServer(list);
                Waiter.WaitForResult(this.clientDataAccess, simulation, null);
                return true;
            };

            var returnObj = await Waiter.ExecuteTask(function, timeout, "Does the snapshot exists ?");
            return returnObj;
        }

        /// <summary>
        /// Rename snapshot 
        /// </summary>
        /// <param name="simulationName">simulation name</param>
        /// <param name="snapshotName">snapshot that needs to be renaed</param>
        /// <param name="newName">new name for snapshot</param>
        /// <returns>return if snapshot name updated</returns>
        /// <exception cref="System.ArgumentException">Thrown when simulatio is not found <param name="simulationName"></param></exception>
        /// <exception cref="System.ArgumentException">Thrown when snapshot is not found <param name="snapshotName"></param></exception>
        /// <generatepythonwrapper>
        /// <para>
        /// isSnapshotRenamed:boolean = Snapshot.RenameSnapshot(
        /// dict(
        ///   simulationName = ?,
        ///   snapshotName = ?,
        ///   newName = ?,
        ///   timeOut = 2000
        /// ))
        /// </para>
        /// <para>
        /// Snapshot.RenameSnapshot(simulationName,snapshotName,newName)
        /// </para>
        /// </generatepythonwrapper>
        [ExportMethod("Rename snapshot")]
        [MethodParameter("simulationName: string", @"simulationName ")]
        [MethodParameter("snapshotName: string", @" snapshotName")]
        [MethodParameter("newName: string", @"new name")]
        [MethodParameter("timeOut: number", @"timeout in ms")]
        [MethodReturn("boolean", @"return if the snapshot was found and renamed.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<System.Object> RenameSnapshot(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var snapshotName = (string)input.snapshotName;
            var newName = (string)input.newName;
            int timeout = (int)input.timeOut;
            
            Func<System.Object> function = () =>
                {
                    var simulation = this.clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
                    if (simulation == null)
                        throw new System.ArgumentException("simulation doesn't exists", @"simulationName");

                    ISnapshot targetSnap;
                    ISimulation targetSim;
                    // The helper applies the default mode check, so renaming a snapshot taken in
                    // another mode throws ArgumentException even though the simulation exists.
                    this.GetSimulationAndSnapshot(simulationName, snapshotName, out targetSim, out targetSnap);

                    // The rename request carries LocalClientId; Result blocks until the server
                    // task ends, and a false result skips the wait and returns false.
                    if (targetSnap != null && targetSnap.UpdateValueOnServer(@"Rename", newName, this.clientDataModel.LocalClientId).Result)
                    {
                        Waiter.WaitForResult(this.clientDataAccess, simulation, null);
                        // Success is confirmed by looking for the new name after the wait,
                        // compared case-insensitively, so a rename from "Base" to "BASE" is
                        // reported as found.
                        return simulation.Snapshots.Any(e => string.Equals(e.Name, newName, StringComparison.OrdinalIgnoreCase));
                    }

                    return false;
                };

            var returnObj = await Waiter.ExecuteTask(function, timeout, null);
            return returnObj;
        }

        /// <summary>
        /// Update snapshot description
        /// </summary>
        /// <param name="simulationName">simulation name</param>
        /// <param name="snapshotName">snapshot that needs to be changed</param>
        /// <param name="snapshotDescription">snapshot description</param>
        /// <returns>return if snapshot description updated</returns>
        /// <exception cref="System.ArgumentException">Thrown when simulatio is not found <param name="simulationName"></param></exception>
        /// <exception cref="System.ArgumentException">Thrown when snapshot is not found <param name="snapshotName"></param></exception>
        /// <generatepythonwrapper>
        /// <para>
        /// isSnapshotDescriptionUpdated:boolean = Snapshot.UpdateSnapshotDescription(
        /// dict(
        ///   simulationName = ?,
        ///   snapshotName = ?,
        ///   snapshotDescription = ?,
        ///   timeOut = 2000
        /// ))
        /// </para>
        /// <para>
        /// Snapshot.UpdateSnapshotDescription(simulationName,snapshotName,snapshotDescription)
        /// </para>
        /// </generatepythonwrapper>
        [ExportMethod("Update snapshot description")]
        [MethodParameter("simulationName: string", @"simulationName ")]
        [MethodParameter("snapshotName: string", @" snapshotName")]
        [MethodParameter("snapshotDescription: string", @"snapshot description")]
        [MethodParameter("timeOut: number", @"timeout in ms")]
        [MethodReturn("boolean", @"return if the snapshot was found and description was changed.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<System.Object> UpdateSnapshotDescription(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var snapshotName = (string)input.snapshotName;
            var snapshotDescription = (string)input.snapshotDescription;
            var timeout = (int)input.timeOut;
            Func<System.Object> function = () =>
            {
                var simulation =
                    this.clientDataModel.OpenSims.FirstOrDefault(
                        sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
                if (simulation == null)
                    throw new System.ArgumentException("simulation doesn't exists", @"simulationName");

                ISnapshot targetSnap;
                ISimulation targetSim;
                // The helper repeats the simulation lookup done just above and adds the wait on
                // the name and the mode check.
                this.GetSimulationAndSnapshot(simulationName, snapshotName, out targetSim, out targetSnap);

                // The description goes to the server tagged with LocalClientId, and the method
                // only proceeds to verification if that task's result is true.
                if (targetSnap != null
                    && targetSnap.UpdateValueOnServer("Description", snapshotDescription, this.clientDataModel.LocalClientId).Result)
                {
                    Waiter.WaitForResult(this.clientDataAccess, simulation, null);
                    // Verification needs a snapshot whose name matches case-insensitively and
                    // whose Description equals the requested text exactly, using case-sensitive
                    // string equality.
                    return simulation.Snapshots.Any(
                        e => string.Equals(e.Name, snapshotName, StringComparison.OrdinalIgnoreCase)
                             && e.Description == snapshotDescription);
                }

                return false;
            };

            var returnObj = await Waiter.ExecuteTask(function, timeout, null);
            return returnObj;
        }

        /// <summary>
        /// Set simulation snapshot special load preference
        /// </summary>
        /// <returns>previous state as boolean</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown when option is not right</exception>
        /// <generatepythonwrapper>
        /// <para>
        /// previousValue:boolean = Snapshot.SetSnapshotSpecialLoadOption(
        /// dict(
        ///   option = ?,
        ///   enable = ?
        /// ))
        /// </para>
        /// <para>
        /// Snapshot.SetSnapshotSpecialLoadOption(option,enable)
        /// </para>
        /// </generatepythonwrapper>
        [ExportMethod("Set special load preferences for snapshot loading.")]
        [MethodParameter("option: string", @"options:Parameters or Specifications or SpecifiedValues or CalculatedValues or StateValues or LoadHistory or InvariantData or ExternalTagData")]
        [MethodParameter("enable: boolean", @"")]
        [MethodReturn("boolean", @"return the previous value")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<System.Object> SetSnapshotSpecialLoadOption(dynamic input)
        {
            // Only option and enable are read; no timeOut is taken because this method always
            // gives the waiter a fixed 100 ms.
            var option = (string)input.option;
            var enable = (bool)input.enable;
            
            Func<System.Object> function = () =>
            {
                bool b;
                // The switch compares the option string ordinally and case-sensitively, so
                // "loadhistory" falls to the default branch; each case stores the old value before
                // writing the new one, which is what gets returned.
                switch (option)
                {
                    // "Parameter" and "Parameters" are both accepted and map to the real-parameter
                    // flag, which SpecialLoadRevert sends under the key "RealParameters".
                    case "Parameter":
                    case "Parameters":
                        b = this.clientDataModel.Preferences.IsSnapshotRealParameterValuesChecked;
                        this.clientDataModel.Preferences.IsSnapshotRealParameterValuesChecked = enable;
                        break;
                    case "Specifications":
                        b = this.clientDataModel.Preferences.IsSnapshotVariableSpecificationStatusChecked;
                        this.clientDataModel.Preferences.IsSnapshotVariableSpecificationStatusChecked = enable;
                        break;
                    case "SpecifiedValues":
                        b = this.clientDataModel.Preferences.IsSnapshotVariableSpecifiedValuesChecked;
                        this.clientDataModel.Preferences.IsSnapshotVariableSpecifiedValuesChecked = enable;
                        break;
                    case "CalculatedValues":
                        b = this.clientDataModel.Preferences.IsSnapshotVariableCalculatedValuesChecked;
                        this.clientDataModel.Preferences.IsSnapshotVariableCalculatedValuesChecked = enable;
                        break;
                    case "StateValues":
                        b = this.clientDataModel.Preferences.IsSnapshotVariableStateValuesChecked;
                        this.clientDataModel.Preferences.IsSnapshotVariableStateValuesChecked = enable;
                        break;
                    case "LoadHistory":
                        b = this.clientDataModel.Preferences.IsSnapshotLoadHistoryChecked;
                        this.clientDataModel.Preferences.IsSnapshotLoadHistoryChecked = enable;
                        break;
                    case "InvariantData":
                        b = this.clientDataModel.Preferences.IsInvariantDataChecked;
                        this.clientDataModel.Preferences.IsInvariantDataChecked = enable;
                        break;
                    case "ExternalTagData":
                        b = this.clientDataModel.Preferences.IsSnapshotExternalTagDataChecked;
                        this.clientDataModel.Preferences.IsSnapshotExternalTagDataChecked = enable;
                        break;
                    default:
                        // Any other text, including a null option, reaches this branch and throws
                        // ArgumentOutOfRangeException naming "option" without touching any
                        // preference.
                        throw new System.ArgumentOutOfRangeException(@"option");
                }
                return b;
            };

            // Example: option "LoadHistory" with enable true while the flag is false sets it to
            // true and returns false.
            var returnObj = await Waiter.ExecuteTask(function, 100, null);
            return returnObj;
        }

        /// <summary>
        /// Get simulation snapshot special load preference
        /// </summary>
        /// <returns>enabled or not</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown when option is not right</exception>
        /// <generatepythonwrapper>
        /// <para>
        /// specialOption:boolean = Snapshot.GetSnapshotSpecialLoadOption(
        /// dict(
        ///   option = ?
        /// ))
        /// </para>
        /// <para>
        /// Snapshot.GetSnapshotSpecialLoadOption(option)
        /// </para>
        /// </generatepythonwrapper>
        [ExportMethod("Get special load preferences for snapshot loading.")]
        [MethodParameter("option: string", @"options:Parameters or Specifications or SpecifiedValues or CalculatedValues or StateValues or LoadHistory or InvariantData or ExternalTagData")]
        [MethodReturn("boolean", @"return if the option is enabled or disabled.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<System.Object> GetSnapshotSpecialLoadOption(dynamic input)
        {
            var option = (string)input.option;
            Func<System.Object> function = () =>
            {
                bool b;
                // Uses the same names and mapping as the setter, including the "Parameter" alias,
                // but only reads the flag; an unknown or null option throws
                // ArgumentOutOfRangeException.
                switch (option)
                {
                    case "Parameter":
                    case "Parameters":
                        b = this.clientDataModel.Preferences.IsSnapshotRealParameterValuesChecked;
                        break;
                    case "Specifications":
                        b = this.clientDataModel.Preferences.IsSnapshotVariableSpecificationStatusChecked;
                        break;
                    case "SpecifiedValues":
                        b = this.clientDataModel.Preferences.IsSnapshotVariableSpecifiedValuesChecked;
                        break;
                    case "CalculatedValues":
                        b = this.clientDataModel.Preferences.IsSnapshotVariableCalculatedValuesChecked;
                        break;
                    case "StateValues":
                        b = this.clientDataModel.Preferences.IsSnapshotVariableStateValuesChecked;
                        break;
                    case "LoadHistory":
                        b = this.clientDataModel.Preferences.IsSnapshotLoadHistoryChecked;
                        break;
                    case "InvariantData":
                        b = this.clientDataModel.Preferences.IsInvariantDataChecked;
                        break;
                    case "ExternalTagData":
                        b = this.clientDataModel.Preferences.IsSnapshotExternalTagDataChecked;
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException(@"option");
                }
                return b;
            };

            var returnObj = await Waiter.ExecuteTask(function, 100, null);
            return returnObj;
        }

        /// <summary>
        /// Flush snapshot history 
        /// </summary>
        /// <param name="simulationName">simulation name</param>
        /// <param name="snapshotsForUpdate">snapshot that needs to be flushed</param>
        /// <returns>nothing true if the snapshot is seleted for history flush</returns>
        /// <exception cref="System.ArgumentException">Thrown when simulatio is not found <param name="simulationName"></param></exception>
        /// <exception cref="System.ArgumentException">Thrown when snapshot is not found <param name="snapshotName"></param></exception>
        /// <generatepythonwrapper>
        /// <para>
        /// isSnapshotHistoryFlushed:boolean = Snapshot.FlushSnapshotHistory(
        /// dict(
        ///   simulationName = ?,
        ///   snapshotsForUpdate = ?,
        ///   timeOut = 2000
        /// ))
        /// </para>
        /// <para>
        /// Snapshot.FlushSnapshotHistory(simulationName,snapshotsForUpdate)
        /// </para>
        /// </generatepythonwrapper>
        [ExportMethod("Flush snapshot history")]
        [MethodParameter("simulationName: string", @"simulationName ")]
        [MethodParameter("snapshotsForUpdate: string", @"snapshotsForUpdate")]
        [MethodParameter("timeOut: number", @"timeout in ms")]
        [MethodReturn("boolean", @"return if the snapshot is flushed.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<System.Object> FlushSnapshotHistory(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            int timeout = (int)input.timeOut;
            var snapshotsForUpdate = (string)input.snapshotsForUpdate;
            Func<System.Object> function = () =>
            {
                var simulation = this.clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
                if (simulation == null)
                    throw new System.ArgumentException("simulation doesn't exists", @"simulationName");
                // Despite its plural name, snapshotsForUpdate is looked up as one snapshot name,
                // case-insensitively; there is no mode check and no wait on the name before this
                // lookup.
                var snap = simulation.Snapshots.FirstOrDefault(e => string.Equals(e.Name, snapshotsForUpdate, StringComparison.OrdinalIgnoreCase));
                if (snap == null)
                    throw new System.ArgumentException("snapshot doesn't exists", @"snapshotsForUpdate");

                // The history clear goes out as a one-element list with the "ClearHistory"
                // property set to true, and the method returns true once WaitForResult returns.
                simulation.UpdateSnapshots(new List<ISnapshot> { snap }, @"ClearHistory", true);
                Waiter.WaitForResult(this.clientDataAccess, simulation, null);
                return true;
            };

            var returnObj = await Waiter.ExecuteTask(function, timeout, null);
            return returnObj;
        }

        /// <summary>
        /// Review Snapshot
        /// </summary>
        /// <param name="simulationName">simulation name</param>
        /// <param name="snapshotName">snapshot name, null for default snapshot</param>
        /// <param name="ITolerance">string array converted to override default tolerance in KeyVariable_Tolerance_Limit.json</param>
        /// <returns>returns review content as CSV document. will be null if no issue found else CSV content</returns>
        /// <exception cref="System.ArgumentException">Thrown when snapshot is not found <param name="snapshotName"></param></exception>
        /// <exception cref="System.ArgumentException">Thrown when simulatio is not found <param name="simulationName"></param></exception>
        /// <generatepythonwrapper>
        /// <para>
        /// review:string = Snapshot.Review(
        /// dict(
        ///   simulationName = ?,
        ///   snapshotName = ?,
        ///   tolerance = ?,
        ///   timeOut = 2000
        /// ))
        /// </para>
        /// <para>
        /// Snapshot.Review(simulationName,snapshotName,tolerance)
        /// </para>
        /// </generatepythonwrapper>
        [ExportMethod("Review snapshot ")]
        [MethodParameter("simulationName: string", @"simulationName ")]
        [MethodParameter("snapshotName: string | null", @"snapshotName - empty for default snapshot")]
        [MethodParameter("tolerance: string | null", @"ITolerance array string converted to override default tolerance in KeyVariable_Tolerance_Limit.json")]
        [MethodParameter("timeOut: number", @"timeout in ms")]
        [MethodReturn("string", @"Review content as CSV document. will be null if no issue found else CSV content")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<System.Object> Review(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            int timeout = (int)input.timeOut;
            string snapshotName = (string)input.snapshotName;
            string tolerance = (string)input.tolerance;
            Func<System.Object> function = () =>
            {
                var simulation = this.clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
                if (simulation == null)
                    throw new System.ArgumentException("simulation doesn't exists", @"simulationName");

                // Keys are added only for inputs the caller gave, so a call with neither snapshot
                // name nor tolerance posts an empty dictionary.
                var reviewInput = new Dictionary<string, string>();
                // A null or empty snapshotName leaves out the "Snapshot" key; a non-empty name
                // must exist in the simulation or the call throws before anything is posted.
                if (!string.IsNullOrEmpty(snapshotName))
                {
                    var snap = simulation.Snapshots.FirstOrDefault(e => string.Equals(e.Name, snapshotName, StringComparison.OrdinalIgnoreCase));
                    if (snap == null)
                        throw new System.ArgumentException("snapshot doesn't exists", @"snapshotsForUpdate");

                    // The caller's spelling is sent, not snap.Name, so a name that matched only
                    // case-insensitively goes out as typed.
                    reviewInput.Add(@"Snapshot", snapshotName);
                }

                // The tolerance text is forwarded unchanged under "Tolerance"; this method does
                // not parse it.
                if (!string.IsNullOrEmpty(tolerance))
                {
                    reviewInput.Add(@"Tolerance", tolerance);
                }

                // The review is posted as the "Simulation.SnapshotReview" extension against the
                // named simulation. .Result blocks until the reply arrives.
                SimSessionService.ItemMsg msg = ExtensibilityHelper.PostExtensionUoW(this.clientDataAccess, "Simulation.SnapshotReview", simulation, reviewInput, null, null, null).Result;

                // The reply's Strings collection is searched for "CsvReview"; a present and
                // non-empty value is returned as the CSV text.
                string result;
                if (msg.Strings.TryGetValue("CsvReview", out result)
                    && !string.IsNullOrEmpty(result))
                {
                    return result;
                }

                // Null is returned both when "CsvReview" is missing and when it is empty.
                return null;
            };

            var returnObj = await Waiter.ExecuteTask(function, timeout, null);
            return returnObj;
        }

        /// <summary>
        /// Overwrites the named snapshots (names separated by commas) with the simulation's
        /// current state, without history.
        /// </summary>
        [ExportMethod("Update snapshots with the current state")]
        [MethodParameter("simulationName: string", @"simulationName ")]
        [MethodParameter("snapshotsForUpdate: string", @"names of the snapshots, separated by commas")]
        [MethodParameter("timeOut: number", @"timeout in ms")]
        [MethodReturn("boolean", @"return if every snapshot is overwritten.")]
        public async Task<System.Object> UpdateSnapshot(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var snapshotsForUpdate = (string)input.snapshotsForUpdate;
            int timeout = (int)input.timeOut;
            Func<System.Object> function = () =>
            {
                var simulation = this.clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
                if (simulation == null)
                    throw new System.ArgumentException("simulation doesn't exists", @"simulationName");

                // Names are split on commas, trimmed and blanks dropped, so " A, ,b " gives "A"
                // and "b"; ToList resolves every name before any overwrite runs, so one unknown
                // name throws and leaves all snapshots unchanged.
                var snapshots = snapshotsForUpdate.Split(',').Select(name => name.Trim()).Where(name => name.Length > 0)
                    .Select(name => simulation.Snapshots.FirstOrDefault(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase))
                        ?? throw new System.ArgumentException("snapshot doesn't exists", @"snapshotsForUpdate"))
                    .ToList();
                // All stops at the first overwrite whose result is false, so later snapshots in
                // the list are not overwritten; an input with no names gives an empty list and
                // returns true with no work done.
                return snapshots.All(snapshot => snapshot.OverWriteSnapshot(false).Result);
            };

            return await Waiter.ExecuteTask(function, timeout, null);
        }

        /// <summary>
        /// Create snapshot with history 
        /// </summary>
        /// <param name="simulationName">simulation name</param>
        /// <returns>return true if the all snapshot are saved</returns>
        /// <exception cref="System.ArgumentException">Thrown when simulatio is not found <param name="simulationName"></param></exception>
        /// <generatepythonwrapper>
        /// <para>
        /// isSnapshotCreated:boolean = Snapshot.CreateSnapshotWithHistory(
        /// dict(
        ///   simulationName = ?,
        ///   timeOut = 2000
        /// ))
        /// </para>
        /// <para>
        /// Snapshot.CreateSnapshotWithHistory(simulationName)
        /// </para>
        /// </generatepythonwrapper>
        [ExportMethod("Create snapshot with history")]
        [MethodParameter("simulationName: string", @"simulationName ")]
        [MethodParameter("timeOut: number", @"timeout in ms")]
        [MethodReturn("boolean", @"return if the snapshot is created with history.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<System.Object> CreateSnapshotWithHistory(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            int timeout = (int)input.timeOut;
            Func<System.Object> function = () =>
            {
                var simulation = this.clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
                if (simulation == null)
                    throw new System.ArgumentException("simulation doesn't exists", @"simulationName");

                // CreateSnapshotWithHistory takes no name; on success the wait runs before true is
                // returned, and on failure false is returned without waiting.
                if (simulation.CreateSnapshotWithHistory())
                {
                    Waiter.WaitForResult(clientDataAccess, simulation, null);
                    return true;
                }

                return false;
            };

            var returnObj = await Waiter.ExecuteTask(function, timeout, null);
            return returnObj;
        }
        #endregion

        #region private helper Methods

        /// <summary>
        /// Shared lookup for the per-snapshot operations: finds the simulation, waits through
        /// Waiter.WaitForInprogress on a predicate for the snapshot name, then resolves the
        /// snapshot, throwing ArgumentException for a missing simulation, a missing snapshot, or,
        /// when checkSimSnapMode is true, a mode mismatch.
        /// </summary>
        private void GetSimulationAndSnapshot(
           string simulationName,
           string snapshotName,
           out ISimulation simulation,
           out ISnapshot snapshot,
           bool checkSimSnapMode = true)
        {
            simulation = this.clientDataModel.OpenSims.FirstOrDefault(
                   sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (simulation == null)
                throw new System.ArgumentException("simulation doesn't exists", @"simulationName");
            // C# does not allow an out parameter to be used inside a lambda, so the simulation is
            // copied to a local before building the predicate.
            ISimulation localSim = simulation;
            Func<bool> exists = () => localSim.Snapshots.Any(d => string.Equals(d.Name, snapshotName, StringComparison.OrdinalIgnoreCase));
            // The predicate, re-checkable any number of times, reports whether a snapshot with the
            // requested name exists, compared case-insensitively; the lookup below runs only after
            // this wait returns, and it throws if the name is still absent.
            Waiter.WaitForInprogress(exists, this.clientDataAccess, simulation);
            snapshot = simulation.Snapshots.FirstOrDefault(
                e => string.Equals(e.Name, snapshotName, StringComparison.OrdinalIgnoreCase));

            if (snapshot == null)
                throw new System.ArgumentException("snapshot doesn't exists", @"snapshotName");
            
            // Callers that pass false, such as DeleteSnapshot, skip this check; the others require
            // the snapshot's mode to equal the simulation's current mode.
            if (checkSimSnapMode && snapshot.SimulationMode != simulation.CurrentSimulationMode)
                throw new System.ArgumentException("snapshot mode doesn't match the current mode", @"snapshotName");
        }
        #endregion
    }
}
