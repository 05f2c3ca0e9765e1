/*
 * Serves runtime values of simulation objects to the data framework. Register resolves an item
 * name to a simulation and one of its objects, then appends both to a list whose index becomes the
 * item's handle. Get and Set look items up by that handle: Get reads through the variant strategy
 * of the object's item type, and Set writes a number or one of two flags into a variable.
 * IsSourceChanged reports change by comparing a combined revision number with the caller's last
 * one. The list is guarded by its own lock and only grows, since Unregister removes nothing, so a
 * handle stays valid for the life of the source.
 */
namespace SimCentral.Server.FrontEnd.IDataImplementation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Xml.Linq;
    using IDataFramework.Common;
    using IDataFramework.Interfaces;
    using SimCentral.Server.FrontEnd.Entities.CaseStudy;
    using SimCentral.Server.FrontEnd.Entities.Plot;
    using SimCentral.Server.FrontEnd.Entities.Scenario;
    using SimCentral.Server.FrontEnd.Entities.ThermoDiagrams;
    using SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Common;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// The runtime data source of the session's simulations: an item names a simulation object and
    /// one of its keywords ("Sim::Name.Object:Property", see <see cref="ObjectSyntaxMapperV2"/>);
    /// reading it asks the variant strategy of the object's item type for the keyword's value.
    /// </summary>
    [CLSCompliant(false)]
    public class SimulationSourceV2 : IDataSourceV2
    {
        /// <summary>
        /// The variant strategy of each item type whose objects can be read.
        /// </summary>
        public static IDictionary<SimObject.ItemTypes, IVariantStrategyV2<ISimObject>> SupportedVariantStrategies { get; } =
            new Dictionary<SimObject.ItemTypes, IVariantStrategyV2<ISimObject>>
            {
                { SimObject.ItemTypes.Simulation, new VariantFromSimulationStrategyV2() },
                { SimObject.ItemTypes.Model, new VariantFromSimulationStrategyV2() },
                { SimObject.ItemTypes.Variable, new VariantFromVariableStrategyV2() },
                { SimObject.ItemTypes.Parameter, new VariantFromParameterStrategyV2() },
                { SimObject.ItemTypes.Equation, new VariantFromEquationStrategyV2() },
                { SimObject.ItemTypes.Snapshot, new VariantFromSnapshotStrategyV2() },
                { SimObject.ItemTypes.OptimizationSet, new VariantFromOptimizationStrategyV2() },
                { SimObject.ItemTypes.Trend, new VariantFromTrendStrategyV2() },
                { SimObject.ItemTypes.Profile, new VariantFromProfileStrategyV2() },
                { SimObject.ItemTypes.Scenario, new VariantFromScenarioStrategyV2() },
                { SimObject.ItemTypes.CaseStudy, new VariantFromCaseStudyStrategyV2() },
                { SimObject.ItemTypes.CaseStudyVariableParameterData, new VariantFromCaseStudyVariableParameterDataStrategyV2() },
                { SimObject.ItemTypes.HeatCurve, new VariantFromThermoDiagramStrategyV2() },
                { SimObject.ItemTypes.PhaseEnvelope, new VariantFromThermoDiagramStrategyV2() },
                { SimObject.ItemTypes.ThermoDiagram | SimObject.ItemTypes.BvleThermoDiagram | SimObject.ItemTypes.CompositionalPlot, new VariantFromThermoDiagramStrategyV2() },
                { SimObject.ItemTypes.ThermoDiagram | SimObject.ItemTypes.TernaryPhaseDiagram, new VariantFromThermoDiagramStrategyV2() },
            };

        /// <summary>
        /// Both lookups are handed to ObjectSyntaxMapperV2.Map, which resolves the simulation part
        /// of an item name with them.
        /// </summary>
        private readonly Func<string, ISimulation> findSimulationByName;
        private readonly Func<long, ISimulation> findSimulationById;

        /// <summary>
        /// The registered items; an item's data source handle is its index here.
        /// </summary>
        private readonly List<(ItemDescriptionV2 description, ISimulation simulation)> items = new List<(ItemDescriptionV2, ISimulation)>();

        /// <summary>
        /// Counts the writes made through Set, across all simulations; it is read and incremented
        /// only through Interlocked.
        /// </summary>
        private long revision;

        public SimulationSourceV2(Func<string, ISimulation> findSimulationByName, Func<long, ISimulation> findSimulationById)
        {
            this.findSimulationByName = findSimulationByName;
            this.findSimulationById = findSimulationById;
        }

        public event HandleOnPublishAvailable OnPublishAvailableEvent;

        public ICollection<PublishItemValue> UpdateValues { get; } = new List<PublishItemValue>();

        public ArchestrAResult Initialize(XElement configuration) => ResultFactory.MakeGoodResult();

        public ArchestrAResult Uninitialize() => ResultFactory.MakeGoodResult();

        public ArchestrAResult Register(string itemName, ref IRegisteredItemV2 item, ushort referenceType = 0)
        {
            // Map fills in the description and the simulation; when the name names no simulation,
            // simulation is null, simObject stays null and registration fails below.
            ObjectSyntaxMapperV2.Map(itemName, this.findSimulationById, this.findSimulationByName, out ItemDescriptionV2 description, out ISimulation simulation, referenceType);
            var simObject = simulation == null ? null : FindObject(simulation, description);
            // Rejecting item types that have no strategy here lets Get index
            // SupportedVariantStrategies without a missing-key check.
            if (simObject == null || !SupportedVariantStrategies.ContainsKey(simObject.ItemType))
            {
                var notFound = ResultFactory.MakeResult(EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.WronglySpecifiedItemNameOrPath));
                notFound.AddErrorMessage("Unknown item {0}", itemName);
                return notFound;
            }

            // Keeping the resolved object on the description means Get and Set never resolve the
            // name again.
            description.ObjectReference = simObject;
            // The client's ids of the item (the registry adds them once registered), by which a
            // trend's history is collected.
            description.Ids = ((IDataFramework.Implementation.RegisteredItemV2)item).Ids;
            lock (this.items)
            {
                // The handle is the count before the add, taken under the same lock, so concurrent
                // registrations get distinct handles equal to their indexes: with three items
                // registered, the next gets handle 3 and sits at index 3.
                description.DataSourceHandle = (ulong)this.items.Count;
                this.items.Add((description, simulation));
            }

            // Copying the handle to the registered item is what lets the framework pass it back to
            // Get and Set.
            item.DataSourceHandle = description.DataSourceHandle;
            return ResultFactory.MakeGoodResult();
        }

        public void Unregister(ref IRegisteredItemV2 item)
        {
        }

        /// <summary>
        /// Forwards with query 0 and not busy; the overload below reads neither value.
        /// </summary>
        public ArchestrAResult Get(ulong dataSourceHandle, out RuntimeValue runtimeValue) => this.Get(0, dataSourceHandle, out runtimeValue, false);

        public ArchestrAResult Get(long queryId, ulong dataSourceHandle, out RuntimeValue runtimeValue, bool isBusy)
        {
            // A handle that Register never issued falls outside the list, and the list's indexer
            // throws.
            var (description, simulation) = this.Item(dataSourceHandle);
            var simObject = description.ObjectReference;
            // The simulation travels to the strategy wrapped as the lock value.
            var value = SupportedVariantStrategies[simObject.ItemType]?.GetVariant(simObject, description, new VariantSourceInfo { Simulation = simulation });
            runtimeValue = new RuntimeValue { Value = value };
            return ResultFactory.MakeGoodResult();
        }

        /// <summary>
        /// Writes a number into a variable, its specification flag (in the simulation's current
        /// mode, as set by the user) or its global-tracking flag; other items can't be written.
        /// </summary>
        public ArchestrAResult Set(ulong dataSourceHandle, WriteValue value, ref ItemStatus response)
        {
            var (description, simulation) = this.Item(dataSourceHandle);
            // Only variables can be written; any other object returns NotSupported and leaves the
            // response as it was.
            if (!(description.ObjectReference is IVariableInstance variable))
            {
                return ResultFactory.MakeResult(EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.NotSupported));
            }

            // The mode is read once and used for whichever of the three writes applies.
            var mode = ((ISimulationInternal)simulation).CurrentSimulationMode;
            if (description.Property == Ixvoto.Utilities.IData.SupportedKeywords.SPECIFICATION)
            {
                // 049's SetVariableSpecification: the specification flag, sent as "True"/"False", then analysed
                // (and solved in automatic solve) as the editor's change of it is.
                variable.UpdateIsSpecifiedInMode(mode, Convert.ToBoolean(new VariantReader(value.Value).GetAsBool(), System.Globalization.CultureInfo.InvariantCulture), description.ArrayElementName, (ISimulationInternal)simulation);
                simulation.MainIFlowsheet.ChangeVariable(variable, "IsFixed", description.ArrayElementName);
                // Bumping this source's own counter makes the next IsSourceChanged report a change
                // even if the simulation's own revision has not moved.
                this.IncrementRevisionOfSimulation(simulation.ObjectId);
                return ResultFactory.MakeGoodResult();
            }

            if (description.Property == Ixvoto.Utilities.IData.SupportedKeywords.ISTRACKINGGLOBALOFF)
            {
                // 049's SetVariableIsTrackingGlobalOff: the flag, stored as the unit-of-work path stores it.
                ((ISimulationInternal)simulation).GlobalsContainer.OverrideIsTrackingGlobalOff(variable, Convert.ToBoolean(new VariantReader(value.Value).GetAsBool(), System.Globalization.CultureInfo.InvariantCulture));
                this.IncrementRevisionOfSimulation(simulation.ObjectId);
                return ResultFactory.MakeGoodResult();
            }

            // Any property other than the two flags is written as a number: the value is read as a
            // double with the invariant culture, so a variant holding 12.5 becomes 12.5 in the
            // current mode.
            var number = Convert.ToDouble(new VariantReader(value.Value).GetAsDouble(), System.Globalization.CultureInfo.InvariantCulture);
            variable.UpdateValue(number, true, mode, description.ArrayElementName);
            this.IncrementRevisionOfSimulation(simulation.ObjectId);
            return ResultFactory.MakeGoodResult();
        }

        public ArchestrAResult Set(ulong[] dataSourceHandles, WriteValue[] values, int[] arrayIndexes, ref ItemStatus[] responses)
        {
            // Each item is written in turn and its result concatenated, so a failing item does not
            // stop the items after it.
            var result = ResultFactory.MakeGoodResult();
            for (var index = 0; index < dataSourceHandles.Length; index++)
            {
                // The status is taken from the array and stored back at the same index, so
                // responses line up with the handles.
                var status = responses[index];
                result.Concatenate(this.Set(dataSourceHandles[index], values[index], ref status));
                responses[index] = status;
            }

            return result;
        }

        public void RegisterSource(long sourceId)
        {
        }

        /// <summary>
        /// The source has changed when this source wrote a value or a registered simulation's
        /// revision moved on since the caller's last look.
        /// </summary>
        public bool IsSourceChanged(long queryId, ref long lastRevisionNumber, ref bool lockAcquired, bool attemptUpdateOnBusy)
        {
            long current;
            lock (this.items)
            {
                // Own writes plus the revisions of the distinct registered simulations: with 2
                // writes, two items on one simulation at revision 5 and one item on another at
                // revision 3, this gives 2 + 5 + 3 = 10, the shared simulation counted once.
                current = Interlocked.Read(ref this.revision) + this.items.Select(i => i.simulation).Distinct().Sum(s => (long)s.Revision);
            }

            // The caller's number is replaced either way, so a second call with nothing new
            // compares 10 with 10 and returns false.
            var changed = current != lastRevisionNumber;
            lastRevisionNumber = current;
            return changed;
        }

        public bool IsBusy(long queryId) => false;

        public void Reset(long queryId)
        {
        }

        public void Close(long queryId)
        {
        }

        /// <summary>
        /// Gives the simulation registered with the handle, typed as object.
        /// </summary>
        public object GetSimulation(ulong dataSourceHandle) => this.Item(dataSourceHandle).simulation;

        public void IncrementRevisionOfSimulation(long sourceId)
        {
            // A single counter serves all simulations, whatever sourceId is passed.
            Interlocked.Increment(ref this.revision);
        }

        public void SetResetPulledRevisionOfSimulation(long sourceId, long revision)
        {
            // Only registered simulations with that id are touched; if none is registered, nothing
            // changes. The loop runs over a copy, so it holds no lock.
            foreach (var simulation in this.Simulations().Where(s => s.ObjectId == sourceId))
            {
                ((ISimulationInternal)simulation).ResetPulledRevision = revision;
            }
        }

        /// <summary>
        /// Reads are made under each strategy's own locking; the source holds no lock of its own.
        /// </summary>
        public IDisposable GetReadLock(long queryId) => new NoLock();

        private (ItemDescriptionV2 description, ISimulation simulation) Item(ulong dataSourceHandle)
        {
            lock (this.items)
            {
                // Handles come from the list's count, so the cast to int keeps the index.
                return this.items[(int)dataSourceHandle];
            }
        }

        private IEnumerable<ISimulation> Simulations()
        {
            lock (this.items)
            {
                // ToList runs inside the lock, so the copy is taken before the lock is released; a
                // lazy query would read the list after release.
                return this.items.Select(i => i.simulation).Distinct().ToList();
            }
        }

        /// <summary>
        /// The object an item names: by id, by key, by variable or parameter name, else the
        /// simulation itself.
        /// </summary>
        private static ISimObject FindObject(ISimulation simulation, ItemDescriptionV2 description)
        {
            var internalSimulation = (ISimulationInternal)simulation;
            // Lookup order: primary-key handle, then variable instance by the same id, then the
            // simulation when there is no object name, then the full key, then the variable or
            // parameter name.
            if (description.ObjectId > 0 && simulation.PrimaryKeyDictionary.TryGetValueFromHandle(description.ObjectId, out ISimObject byId))
            {
                return byId;
            }

            // A variable is known by its id through the simulation's variables (its item in a model).
            if (description.ObjectId > 0 && simulation.GetVariableInstance(description.ObjectId) is ISimObject variable)
            {
                return variable;
            }

            // With no object name and no match by id, the item names the simulation itself.
            if (string.IsNullOrEmpty(description.ObjectName))
            {
                return simulation;
            }

            if (description.ObjectFullKeyName != null && internalSimulation.TryGetChild(description.ObjectFullKeyName, out ISimObject byKey))
            {
                return byKey;
            }

            // Null when nothing matches, which makes Register reject the item.
            return internalSimulation.TryGetVariableOrParameterByName(description.ObjectName, out ISimObject byName) ? byName : null;
        }

        /// <summary>
        /// A disposable whose Dispose does nothing, so callers can take the read lock in a using
        /// block as they would a real one.
        /// </summary>
        private sealed class NoLock : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
