namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.FrontEnd.Entities;
    using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Equations;
    using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    using SignalParamAndBases = System.Tuple<SimCentral.Server.Shared.ISimObject, SimCentral.Server.SimulationBuilding.Interfaces.IModelBase>;

    /// <summary>
    /// Defines the <see cref="SimulationFilterInfo" />.
    /// </summary>
    [System.CLSCompliant(false)]
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SimulationFilterInfo : ISimulationFilterInfo, IFilterInfo
    {
        /// <summary>
        /// Defines the LazyLoadLimit.
        /// </summary>
        internal const int LazyLoadLimit = 2000;

        /// <summary>
        /// Defines the objectQueryStructure.
        /// </summary>
        private Structure objectQueryStructure;

        /// <summary>
        /// Defines the VariableFilterMap.
        /// </summary>
        private static readonly Dictionary<string, Func<IVariableInstance, SimulationMode, bool>> VariableFilterMap = new Dictionary<string, Func<IVariableInstance, SimulationMode, bool>>()
        {
            { "SpecifiedOverridden", (v, sm) => v.IsSpecifiedOverriddenForScalarAndArray(sm) },
            { "Favorites", (v, _) => v.IsFavorite },
        };

        /// <summary>
        /// Defines the objMapper.
        /// </summary>
        private readonly IObjectQueryMapper objMapper;

        /// <summary>
        /// Defines the entityProviders.
        /// </summary>
        private readonly IList<IEntityProvider<ISimulation>> entityProviders;

        /// <summary>
        /// Defines the entitiesChangedCallback.
        /// </summary>
        private Dictionary<string, Func<ISimulation, EntityInfoCollection>> entitiesChangedCallback;

        /// <summary>
        /// Defines the cachedModel.
        /// </summary>
        private IModelBase cachedModel;

        /// <summary>
        /// Defines the SimulationAttributesObjectFactory.
        /// </summary>
        internal static Lazy<SimulationAttributeObjectFactory> SimulationAttributesObjectFactory = new Lazy<SimulationAttributeObjectFactory>(() => new SimulationAttributeObjectFactory());

        /// <summary>
        /// Defines the HierarchialAttributesObjectFactory.
        /// </summary>
        internal static Lazy<HierarchialAttributesObjectFactory> HierarchialAttributesObjectFactory = new Lazy<HierarchialAttributesObjectFactory>(() => new HierarchialAttributesObjectFactory());

        /// <summary>
        /// Defines the HierarchicalGraphicalAttributesObjectFactory.
        /// </summary>
        internal static Lazy<HierarchyGraphicalAttributesObjectFactory> HierarchicalGraphicalAttributesObjectFactory = new Lazy<HierarchyGraphicalAttributesObjectFactory>(() => new HierarchyGraphicalAttributesObjectFactory());

        /// <summary>
        /// With the query mapper and entity providers the server's MEF container exports.
        /// </summary>
        public SimulationFilterInfo()
            : this(DependencyContainer.ServiceProvider.GetService<System.ComponentModel.Composition.Hosting.CompositionContainer>().GetExportedValue<IObjectQueryMapper>(),
                DependencyContainer.ServiceProvider.GetService<System.ComponentModel.Composition.Hosting.CompositionContainer>().GetExportedValues<IEntityProvider<ISimulation>>().ToArray())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimulationFilterInfo"/> class.
        /// </summary>
        [ImportingConstructor]
        public SimulationFilterInfo(IObjectQueryMapper mapper, [ImportMany] IEntityProvider<ISimulation>[] entityProviders)
        {
            this.objMapper = mapper;
            // The provider array is kept as given; its order is the order in which
            // ProcessEntitiesForSimulation and ProcessEntitiesForSimulationInExcel call the
            // providers, and the order in which their keys are registered.
            this.entityProviders = entityProviders;
            // Starts empty and stays the same instance for the object's life; callers add names to
            // it. Names that match VariableFilterMap keys become variable filters.
            // "SpecifiedOverridden" also narrows flowsheet queries to ChangedSpecs and changes
            // which deleted keys are filtered.
            this.PropertiesToInclude = new StringCollection();
            // Needs entityProviders already assigned, since it registers one callback per provider
            // on top of the built-in data types.
            this.InitializedEntitiesCallBack();
        }

        /// <summary>
        /// Gets or sets the FilterId.
        /// </summary>
        public Guid FilterId { get; set; }

        /// <summary>
        /// Gets or sets the Key.
        /// </summary>
        public long Key { get; set; }

        /// <summary>
        /// Gets or sets the ObjectKey.
        /// </summary>
        public long ObjectKey { get; set; }

        /// <summary>
        /// Gets or sets the PrimaryKey.
        /// </summary>
        public NameKey PrimaryKey { get; set; }

        /// <summary>
        /// Gets or sets the DataType.
        /// </summary>
        public string DataType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsPaging.
        /// </summary>
        public bool IsPaging { get; set; }

        /// <summary>
        /// Gets or sets the DependencyDataType.
        /// </summary>
        public string DependencyDataType { get; set; }

        /// <summary>
        /// Gets or sets the ElementName.
        /// </summary>
        public string ElementName { get; set; }

        /// <summary>
        /// Gets the PropertiesToInclude.
        /// </summary>
        public StringCollection PropertiesToInclude { get; }

        /// <summary>
        /// Gets or sets a value indicating whether IsFlowsheet.
        /// </summary>
        public bool IsFlowsheet { get; set; }

        /// <summary>
        /// Gets or sets the RevisionNumber.
        /// </summary>
        public long RevisionNumber { get; set; }

        /// <summary>
        /// Gets or sets the DependencyRevisionNumber.
        /// </summary>
        public long DependencyRevisionNumber { get; set; }

        /// <summary>
        /// Gets the ObjectQueryStructure.
        /// </summary>
        public Structure ObjectQueryStructure
        {
            get
            {
                // Returns the structure chosen during the latest ProcessChangedEntities pass:
                // Structure.Default at its start, possibly changed afterwards through
                // UpdateObjectQueryStructure.
                return this.objectQueryStructure;
            }
        }

        /// <summary>
        /// The ProcessChangedEntities.
        /// </summary>
        /// <param name="helper">The helper<see cref="IHelper"/>.</param>
        /// <param name="lastEntityInfoCacheMap">The lastEntityInfoCacheMap<see cref="Dictionary{Guid, EntityInfoCache}"/>.</param>
        /// <param name="isInitialResult">The isInitialResult<see cref="bool"/>.</param>
        /// <param name="currentEntities">The currentEntities<see cref="EntityInfoCollection"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool ProcessChangedEntities(IHelper helper, Dictionary<Guid, EntityInfoCache> lastEntityInfoCacheMap, ref bool isInitialResult, out EntityInfoCollection currentEntities)
        {
            // The short overload supplies throwaway delta collections, so its callers receive only
            // currentEntities; any delta computed for the graphics data type is dropped.
            var added = new EntityInfoCollection();
            var updated = new EntityInfoCollection();
            var deleted = new StringCollection();
            bool isDeltaCalculated = false;
            // Passing 0 as the independent revision makes ValidateDependencyProcess false unless
            // DependencyRevisionNumber is negative, so through this overload only a change in the
            // simulation revision triggers work. The ModelHierarchyMainFlowSheet data type then
            // returns false unless DependencyRevisionNumber is below 0.
            return this.ProcessChangedEntities(helper, lastEntityInfoCacheMap, ref isInitialResult, out currentEntities, ref isDeltaCalculated, added, updated, deleted, 0);
        }

        /// <summary>
        /// The ValidateDependencyProcess.
        /// </summary>
        /// <param name="dependencyRevision">The dependencyRevision<see cref="long"/>.</param>
        /// <param name="independentRevision">The independentRevision<see cref="long"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool ValidateDependencyProcess(long dependencyRevision, long independentRevision)
        {
            // True only when a dependency data type is set and the independent revision has moved
            // past the last one processed. Example: DependencyDataType set, dependency 3 and
            // independent 5 gives true; independent 3 gives false; an empty DependencyDataType
            // gives false whatever the numbers.
            return !string.IsNullOrEmpty(this.DependencyDataType) && independentRevision > dependencyRevision;
        }

        /// <summary>
        /// The InitializedEntitiesCallBack.
        /// </summary>
        private void InitializedEntitiesCallBack()
        {
            // The map uses ordinal comparison, so DataType must match a key exactly, case
            // included. Both ModelHierarchy keys share one callback, which adds the lazy-load
            // flowsheet entity only for plain ModelHierarchy. ModelHierarchy_NoSubModel lists only
            // direct children (Structure.Reduced) and does not recurse into submodel variables or
            // parameters.
            this.entitiesChangedCallback = new Dictionary<string, Func<ISimulation, EntityInfoCollection>>(StringComparer.Ordinal)
            {
                { "Simulation", ProcessEntitiesForSimulationData },
                { "ModelHierarchy_NoSubModel", (sim) => this.ProcessEntitiesForModelHierarchicalData(sim, false) },
                { "ModelHierarchy", this.GetEntitiesForCanvasOrPropertyInspector },
                { "ModelHierarchyWithGraphics", this.GetEntitiesForCanvasOrPropertyInspector },
                { "FlatView", this.ProcessEntitiesForKeywordView },
                { "SimulationHierarchy", this.ProcessEntitiesForSimulation },
                { "SimulationHierarchyInExcel", this.ProcessEntitiesForSimulationInExcel },
                { "SimulationSlateHierarchy", this.ProcessEntitiesForSimulationSlate },
            };

            // Provider keys are written with the indexer. A provider whose declared name equals a
            // built-in key replaces that callback, and when two providers share a name the later
            // one in the array wins.
            foreach (var entityProvider in this.entityProviders)
            {
                // Each lambda captures its own loop variable. C# 5 and later give a fresh foreach
                // variable per iteration, so every callback calls its own provider. The key is the data type's
                // declared name, the one clients ask by (TagCollectionQuery, SimulationExtensionData): under Mono
                // ToString of an aliased value may give its alias (AllInformationServerMonitors, DefaultFacetMonitor).
                this.entitiesChangedCallback[entityProvider.ProvidingEntities.ToDeclaredName()] = (simulation) => entityProvider.ProcessEntities(simulation, this, HierarchialAttributesObjectFactory.Value);
            }
        }

        /// <summary>
        /// The ProcessChangedEntities.
        /// </summary>
        /// <param name="helper">The helper<see cref="IHelper"/>.</param>
        /// <param name="lastEntityInfoCacheMap">The lastEntityInfoCacheMap<see cref="Dictionary{Guid, EntityInfoCache}"/>.</param>
        /// <param name="isInitialResult">The isInitialResult<see cref="bool"/>.</param>
        /// <param name="currentEntities">The currentEntities<see cref="EntityInfoCollection"/>.</param>
        /// <param name="isDeltaCalculated">The isDeltaCalculated<see cref="bool"/>.</param>
        /// <param name="added">The added<see cref="EntityInfoCollection"/>.</param>
        /// <param name="updated">The updated<see cref="EntityInfoCollection"/>.</param>
        /// <param name="deleted">The deleted<see cref="StringCollection"/>.</param>
        /// <param name="independentRevisionNumber">The independent<see cref="long"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool ProcessChangedEntities(IHelper helper, Dictionary<Guid, EntityInfoCache> lastEntityInfoCacheMap, ref bool isInitialResult, out EntityInfoCollection currentEntities, ref bool isDeltaCalculated, EntityInfoCollection added, EntityInfoCollection updated, StringCollection deleted, long independentRevisionNumber)
        {
            // Assigned first because it is an out parameter, so every early return hands back an
            // empty collection.
            currentEntities = new EntityInfoCollection();
            // The helper must be an ISimManagerHelper, or the cast throws InvalidCastException;
            // Key selects the simulation, and a missing one ends the pass below.
            var simulation = ((ISimManagerHelper)helper).FindSimulation(this.Key);

            ////  revision numbers have not changed, so no need to do any activity
            if (simulation == null || (simulation.Revision == this.RevisionNumber && !this.ValidateDependencyProcess(this.DependencyRevisionNumber, independentRevisionNumber)) ||
                SimulationExtensionHelper.GetInProgressContext(simulation).IsCopyOrPasteInProgress)
            {
                // No work is done when the simulation is gone, when its revision equals the one
                // last processed and no newer independent revision is pending, or while a copy or
                // paste is in progress. Example: RevisionNumber 7, simulation.Revision 7 and an
                // empty DependencyDataType return false here, while Revision 8 goes on. Returning
                // here leaves RevisionNumber untouched.
                return false;
            }

            // Records whether a read lock was taken, so the finally block knows whether this pass
            // counts as processed and what to pass to ExitRead.
            bool simulationWasLocked = false;
            try
            {
                // While dynamics is running no lock is taken, and the pass reads the simulation
                // without one.
                if (!simulation.IsDynamicsRunning)
                {
                    // EnterRead is given 100 and reports whether the read lock was obtained.
                    simulationWasLocked = simulation.SimulationLock.EnterRead(100);

                    if (!simulationWasLocked)
                    {
                        // Returning from inside try still runs finally. With no lock and no
                        // dynamics, RevisionNumber is left as it was, so the next call tries the
                        // same revision again.
                        return false;
                    }
                }

                // Every pass starts from Structure.Default (a model's submodels, ports and
                // connectors); a request for changed specifications narrows it to ChangedSpecs.
                this.objectQueryStructure = Structure.Default;

                // The first pass for a FilterId creates its cache entry and marks the result as
                // initial. The graphics delta path later reads this entry by FilterId, so it has
                // to exist before any callback runs.
                if (!lastEntityInfoCacheMap.ContainsKey(this.FilterId))
                {
                    isInitialResult = true;
                    lastEntityInfoCacheMap.Add(this.FilterId, new EntityInfoCache());
                }

                // A null DataType makes TryGetValue throw ArgumentNullException, so DataType must
                // be set before the first call. Registered types, built-in and provider ones, are
                // handled here; the two strings below are checked only when no callback matches.
                if (this.entitiesChangedCallback.TryGetValue(this.DataType, out var callback))
                {
                    currentEntities = callback(simulation);
                }
                else
                {
                    // A DataType matching neither string below leaves currentEntities empty, and
                    // the pass still returns true.
                    if (this.DataType.Equals("ModelHierarchyMainFlowSheet", StringComparison.Ordinal))
                    {
                        // This type is driven by the dependency revision: it rebuilds only when
                        // the independent revision has moved past the one last used, then records
                        // it. Example: DependencyRevisionNumber 4 with independent 6 rebuilds and
                        // stores 6; independent 4 returns false.
                        if (independentRevisionNumber > this.DependencyRevisionNumber)
                        {
                            currentEntities = this.ProcessEntitiesForModelHierarchalDataMainFlowSheet(simulation);
                            this.DependencyRevisionNumber = independentRevisionNumber;
                        }
                        else
                        {
                            // Returning false here still runs finally, which stores the simulation
                            // revision in RevisionNumber when the lock was taken or dynamics is
                            // running.
                            return false;
                        }
                    }

                    // The graphics variant may fill added, updated and deleted instead of
                    // currentEntities, and isDeltaCalculated tells the caller which happened.
                    // DependencyRevisionNumber here records the simulation revision, not the
                    // independent one.
                    if (this.DataType.Equals("ModelHierarchyWithGraphicsCDM", StringComparison.Ordinal))
                    {
                        currentEntities = this.ProcessModelHierarchyWithGraphices(lastEntityInfoCacheMap, isInitialResult, out isDeltaCalculated, added, updated, deleted, simulation);
                        this.DependencyRevisionNumber = simulation.Revision;
                    }
                }
            }
            finally
            {
                // RevisionNumber advances only when the pass actually read the simulation (lock
                // held or dynamics running), so a pass that could not get the lock is retried on
                // the next call.
                if (simulationWasLocked || simulation.IsDynamicsRunning)
                {
                    this.RevisionNumber = simulation.Revision;
                }

                // Runs on every path out of try, early returns included; the flag tells ExitRead
                // whether a read lock was actually taken.
                simulation.SimulationLock.ExitRead(simulationWasLocked);
            }

            // True means the pass ran and currentEntities, or the delta collections, hold its
            // result, even when they are empty.
            return true;
        }

        /// <summary>
        /// The ProcessModelHierarchyWithGraphices.
        /// </summary>
        /// <param name="lastEntityInfoCacheMap">The lastEntityInfoCacheMap<see cref="Dictionary{Guid, EntityInfoCache}"/>.</param>
        /// <param name="isInitialResult">The isInitialResult<see cref="bool"/>.</param>
        /// <param name="isDeltaCalculated">The isDeltaCalculated<see cref="bool"/>.</param>
        /// <param name="added">The added<see cref="EntityInfoCollection"/>.</param>
        /// <param name="updated">The updated<see cref="EntityInfoCollection"/>.</param>
        /// <param name="deleted">The deleted<see cref="StringCollection"/>.</param>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <returns>The <see cref="EntityInfoCollection"/>.</returns>
        private EntityInfoCollection ProcessModelHierarchyWithGraphices(Dictionary<Guid, EntityInfoCache> lastEntityInfoCacheMap, bool isInitialResult, out bool isDeltaCalculated, EntityInfoCollection added, EntityInfoCollection updated, StringCollection deleted, ISimulation simulation)
        {
            // Stays empty when a delta is calculated; the results then go only to added, updated
            // and deleted.
            var currentEntities = new EntityInfoCollection();
            // A filter aimed at the simulation object itself gets a single main-flowsheet entity
            // and never a delta.
            if (this.ObjectKey == simulation.ObjectId)
            {
                isDeltaCalculated = false;
                ProcessSimulationForModelHierarchyWithGraphicalData(simulation, currentEntities);
            }
            else
            {
                // GetSimObjects sets IsFlowsheet through GetObjectHierarchy, and the next line
                // reads it, so this call has to come first.
                var allObjects = this.GetSimObjects(simulation, out var simObject, out var objectHierarchy);

                // Deltas apply only after the first result for this filter, and only when the
                // target is a flowsheet or ObjectKey is 0. Example: a second pass with ObjectKey 0
                // gives a delta, while a first pass, or a non-flowsheet model, sends the full
                // list.
                isDeltaCalculated = !isInitialResult && (this.IsFlowsheet || this.ObjectKey == 0);

                if (isDeltaCalculated)
                {
                    // With no child list, for example for a variable or equation target, nothing
                    // is compared and the three delta collections stay as passed in.
                    if (objectHierarchy != null)
                    {
                        // The cache entry exists because ProcessChangedEntities adds it before the
                        // callback. CalculateDeltaEntities updates it in place, so the next pass
                        // compares against what was just reported.
                        var lastSentEntities = lastEntityInfoCacheMap[this.FilterId].Entities;
                        CalculateDeltaEntities(simulation, lastSentEntities, allObjects, added, updated, deleted);
                    }
                }
                else
                {
                    // For a full result, an array variable or compositional equation target
                    // returns its elements; otherwise each object collected in allObjects becomes
                    // one entity.
                    currentEntities = ProcessEntitiesForModelHierarchyWithGraphicalData(simulation, simObject, objectHierarchy, allObjects);
                }
            }

            return currentEntities;
        }

        /// <summary>
        /// The ProcessSimulationForModelHierarchyWithGraphicalData.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="currentEntities">The currentEntities<see cref="EntityInfoCollection"/>.</param>
        private static void ProcessSimulationForModelHierarchyWithGraphicalData(ISimulation simulation, EntityInfoCollection currentEntities)
        {
            // The main flowsheet is described with the graphical factory and no owning model,
            // keyed by its invariant-culture object id.
            var attributes = HierarchicalGraphicalAttributesObjectFactory.Value.GetAttributes(simulation.MainFlowsheet, simulation, null);
            var addedEntity = new EntityInfo
            {
                UniqueKey = simulation.MainFlowsheet.ObjectId.ToString(CultureInfo.InvariantCulture),
                ValueCollection = attributes,
                Revision = simulation.MainFlowsheet.Revision
            };
            currentEntities.Add(addedEntity);
        }

        /// <summary>
        /// The GetEntitiesForCanvasOrPropertyInspector.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <returns>The <see cref="EntityInfoCollection"/>.</returns>
        internal EntityInfoCollection GetEntitiesForCanvasOrPropertyInspector(ISimulation simulation)
        {
            var currentEntities = new EntityInfoCollection();
            // Runs the full submodel walk; the as cast relies on the callback's result being a
            // Collection<EntityInfo>.
            var entities = this.ProcessEntitiesForModelHierarchicalData(simulation) as Collection<EntityInfo>;
            // Large plain ModelHierarchy results get a lazy-load flowsheet entity placed first.
            // Example: 2500 entities give 2501, with the flowsheet entity at index 0; 1999
            // entities, or ModelHierarchyWithGraphics at any size, are returned without it.
            if (entities.Count >= LazyLoadLimit && this.DataType == "ModelHierarchy")
            {
                var flowsheetEntity = HierarchialAttributesObjectFactory.Value.GetFlowsheetEntityForLazyLoad(simulation.MainIFlowsheet, true);
                currentEntities.Add(flowsheetEntity);
            }

            // The entities are copied after the flowsheet entity so that it leads the list.
            foreach (var entity in entities)
            {
                currentEntities.Add(entity);
            }

            return currentEntities;
        }

        /// <summary>
        /// The CalculateDeltaEntities.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="lastSentEntities">The lastSentEntities<see cref="EntityInfoCollection"/>.</param>
        /// <param name="objectHierarchy">The objectHierarchy<see cref="IEnumerable{ISimObject}"/>.</param>
        /// <param name="added">The added<see cref="EntityInfoCollection"/>.</param>
        /// <param name="updated">The updated<see cref="EntityInfoCollection"/>.</param>
        /// <param name="deleted">The deleted<see cref="StringCollection"/>.</param>
        private void CalculateDeltaEntities(ISimulation simulation, EntityInfoCollection lastSentEntities, IEnumerable<ISimObject> objectHierarchy, EntityInfoCollection added, EntityInfoCollection updated, StringCollection deleted)
        {
            // Works on a copy of the cached list: each object still present removes its entity
            // from the copy, so whatever remains afterwards was not found in the current
            // hierarchy.
            var remainingEntities = lastSentEntities.ToList();
            // Adds new objects to added and to lastSentEntities, and writes the diffs of newer
            // revisions to updated while refreshing the cached entities in place.
            CalculateAddedUpdatedEntities(lastSentEntities, objectHierarchy, remainingEntities, this.DataType, HierarchicalGraphicalAttributesObjectFactory.Value, added, updated, simulation);
            // Handles the entity keyed by this.Key separately and removes it from
            // remainingEntities, so it is never reported as deleted.
            this.PatchForVarRefEntities(simulation, updated, remainingEntities, HierarchicalGraphicalAttributesObjectFactory.Value);
            var deletedEntities = deleted;
            // Example: cache keys {1,2,3} and current objects {2,3,4}: 4 is added, 2 and 3 are
            // removed from the copy, and 1 is reported deleted and dropped from the cache.
            remainingEntities.ForEach(e =>
            {
                deletedEntities.Add(e.UniqueKey);
                lastSentEntities.Remove(e);
            });
        }

        /// <summary>
        /// The PatchForVarRefEntities.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="updated">The updated<see cref="EntityInfoCollection"/>.</param>
        /// <param name="entities">The entities<see cref="List{EntityInfo}"/>.</param>
        /// <param name="attributesObjectFactory">The attributesObjectFactory<see cref="HierarchyGraphicalAttributesObjectFactory"/>.</param>
        internal void PatchForVarRefEntities(ISimulation simulation, EntityInfoCollection updated, List<EntityInfo> entities, HierarchyGraphicalAttributesObjectFactory attributesObjectFactory)
        {
            // Looks for the entity whose key is this filter's Key in invariant-culture form.
            var entity = entities.Find(e => e.UniqueKey == this.Key.ToString(CultureInfo.InvariantCulture));
            // The lifted comparison is false when no entity was found, so a missing entity skips
            // the patch. Otherwise the entity is refreshed only when the flowsheet variables
            // revision is newer than the cached one. Example: cached revision 10 and
            // FlowsheetVarsRevId 12 rebuild; 12 and 12 do nothing.
            if (entity?.Revision < simulation.FlowsheetVarsRevId)
            {
                // Rebuilds the flattened variable names for the whole simulation.
                var newEntity = attributesObjectFactory.GetSimulationVariablesFlattenNames(simulation);
                // Compares the strings of the first value in order. Only a different list is sent
                // as updated and copied into the cache; an equal list just receives the newer
                // revision below.
                if (!entity.ValueCollection[0].GetString().SequenceEqual(newEntity.ValueCollection[0].GetString()))
                {
                    updated.Add(newEntity);
                    entity.ValueCollection[0] = newEntity.ValueCollection[0];
                }

                // The revision advances even when the content matched, so the same
                // FlowsheetVarsRevId is not checked again.
                entity.Revision = newEntity.Revision;
            }

            // Removing a null entity from a List returns false and changes nothing; removing a
            // found one keeps it out of the deleted keys.
            entities.Remove(entity);
        }

        /// <summary>
        /// The CalculateAddedUpdatedEntities.
        /// </summary>
        /// <param name="lastSentEntities">The lastSentEntities<see cref="EntityInfoCollection"/>.</param>
        /// <param name="objectHierarchy">The objectHierarchy<see cref="IEnumerable{ISimObject}"/>.</param>
        /// <param name="entities">The entities<see cref="List{EntityInfo}"/>.</param>
        /// <param name="dataType">The dataType<see cref="string"/>.</param>
        /// <param name="attributesObjectFactory">The attributesObjectFactory<see cref="HierarchyGraphicalAttributesObjectFactory"/>.</param>
        /// <param name="added">The added<see cref="EntityInfoCollection"/>.</param>
        /// <param name="updated">The updated<see cref="EntityInfoCollection"/>.</param>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        private static void CalculateAddedUpdatedEntities(EntityInfoCollection lastSentEntities, IEnumerable<ISimObject> objectHierarchy, List<EntityInfo> entities, string dataType, HierarchyGraphicalAttributesObjectFactory attributesObjectFactory, EntityInfoCollection added, EntityInfoCollection updated, ISimulation simulation)
        {
            // The comparer is chosen by data type and produces the attribute-level difference
            // between a new entity and its cached one.
            var comparer = AttributesComparerFactory.Create(dataType);

            // Each lookup below scans entities linearly, so the cost grows with the product of the
            // hierarchy size and the cache size.
            foreach (var simObject in objectHierarchy)
            {
                var objKey = simObject.ObjectId.ToString(CultureInfo.InvariantCulture);
                // Only entities still in the remaining list can be found, so an entity matched
                // earlier in this loop is no longer visible to later objects.
                var entity = entities.Find(e => e.UniqueKey == objKey);
                bool isNew = entity == null;
                string attributeInfo = null;
                object attribute = null;
                // A variable reference's resolved object and its info string are looked up on
                // every visit, before the revision check, and reused when its attributes are
                // built.
                if (simObject.ItemType == SimObject.ItemTypes.VariableReference)
                {
                    attribute = HierarchyGraphicalAttributesObjectFactory.GetVariableReferenceObject((VariableReference)simObject, out attributeInfo);
                }

                // Objects whose cached revision is not older are skipped and only removed from the
                // remaining list. Example: cached revision 5 with object revision 5 skips; object
                // revision 6 rebuilds.
                if (isNew || entity.Revision < simObject.Revision)
                {
                    var value = simObject.ItemType == SimObject.ItemTypes.VariableReference
                        ? attributesObjectFactory.GetAttributes((VariableReference)simObject, attribute, attributeInfo)
                        : attributesObjectFactory.GetAttributes(
                            simObject,
                            simulation,
                            null);

                    var newEntity = new EntityInfo
                    {
                        UniqueKey = objKey,
                        ValueCollection = value,
                        Revision = simObject.Revision
                    };

                    // New entities go both to the outgoing added list and into the cache, so the
                    // next pass treats them as known.
                    if (isNew)
                    {
                        added.Add(newEntity);

                        lastSentEntities.Add(newEntity);
                    }
                    else
                    {
                        // A null difference means the comparer found nothing to send; the cache is
                        // refreshed either way.
                        var difference = comparer.CreateDiffEntity(newEntity, entity);

                        if (difference != null)
                        {
                            updated.Add(difference);
                        }

                        // Only the first value and the revision are copied into the cached entity,
                        // which keeps its place in lastSentEntities.
                        entity.ValueCollection[0] = newEntity.ValueCollection[0];
                        entity.Revision = newEntity.Revision;
                    }
                }

                // Matched entities leave the remaining list. New ones were never in it, since that
                // list was copied before this loop began.
                if (!isNew)
                {
                    entities.Remove(entity);
                }
            }
        }


        /// <summary>
        /// The ProcessEntitiesForSimulationInExcel.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <returns>The <see cref="EntityInfoCollection"/>.</returns>
        private EntityInfoCollection ProcessEntitiesForSimulationInExcel(ISimulation simulation)
        {
            var simulationHierarchysObjects = new List<ISimObject>();
            var allObjects = new EntityInfoCollection();

            // Providers contribute their objects in array order.
            foreach (var entityProvider in this.entityProviders)
            {
                simulationHierarchysObjects.AddRange(entityProvider.GetEntitiesForExcel(simulation));
            }

            ////  simulation need to be added in the list
            simulationHierarchysObjects.Add(simulation);

            // The simulation comes last, after all provider objects, and each object becomes one
            // entity through the shared simulation attribute factory.
            PopulateSimulationEntities(simulationHierarchysObjects, allObjects, simulation);

            return allObjects;
        }


        /// <summary>
        /// The ProcessEntitiesForSimulation.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <returns>The <see cref="EntityInfoCollection"/>.</returns>
        private EntityInfoCollection ProcessEntitiesForSimulation(ISimulation simulation)
        {
            var allObjects = new EntityInfoCollection();

            // The result is ordered as: history configurations present, in Fast, Medium, Slow
            // order; then each provider's entities; then the simulation itself; then its slates.
            PopulateSimulationEntities(IterateHistory(simulation, new List<string>() { "Fast", "Medium", "Slow" }), allObjects, simulation);
            foreach (var entityProvider in this.entityProviders)
            {
                PopulateSimulationEntities(entityProvider.GetEntities(simulation), allObjects, simulation);
            }

            ////  add the simulation itself
            PopulateSimulationEntities(new[] { simulation }, allObjects, simulation);

            PopulateSimulationEntities(simulation.Slates, allObjects, simulation);
            return allObjects;
        }


        /// <summary>
        /// The ProcessEntitiesForSimulationSlate.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <returns>The <see cref="EntityInfoCollection"/>.</returns>
        internal EntityInfoCollection ProcessEntitiesForSimulationSlate(ISimulation simulation)
        {
            var allObjects = new EntityInfoCollection();
            // Slate names are matched against ElementName ignoring case; a null ElementName
            // matches none and gives an empty result. Each matching slate becomes one entity keyed
            // by its name.
            foreach (var slate in simulation.Slates.Where(t => t.Name.Equals(this.ElementName, StringComparison.OrdinalIgnoreCase)))
            {
                allObjects.Add(ProcessAttributesCollectionForSimulationSlate(slate, simulation));
            }

            return allObjects;
        }

        /// <summary>
        /// The IterateHistory.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="iterateOrder">The iterateOrder<see cref="IEnumerable{string}"/>.</param>
        /// <returns>The <see cref="IEnumerable{ISimObject}"/>.</returns>
        private static IEnumerable<ISimObject> IterateHistory(ISimulation simulation, IEnumerable<string> iterateOrder)
        {
            // A lazy iterator: names missing from HistoryConfigurations are skipped, so with only
            // "Slow" configured it yields one object. The lookups run only when the sequence is
            // enumerated.
            foreach (var name in iterateOrder)
            {
                if (simulation.HistoryConfigurations.Contains(name))
                {
                    yield return (simulation.HistoryConfigurations[name] as ISimObject);
                }
            }
        }

        /// <summary>
        /// The ProcessAttributesCollectionForSimulationSlate.
        /// </summary>
        /// <param name="simObject">The simObject<see cref="ISimObject"/>.</param>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <returns>The <see cref="EntityInfo"/>.</returns>
        private static EntityInfo ProcessAttributesCollectionForSimulationSlate(ISimObject simObject, ISimulation simulation)
        {
            // A new UOMSlateAttributesFactory is created for every slate rather than shared.
            var attributesObjectFactory = new UOMSlateAttributesFactory();
            var value = attributesObjectFactory.GetAttributes(simObject, simulation, null);
            return new EntityInfo
            {
                UniqueKey = simObject.Name,
                ValueCollection = value,
                Revision = simObject.Revision
            };
        }

        /// <summary>
        /// The PopulateSimulationEntities.
        /// </summary>
        /// <param name="allObjects">The allObjects<see cref="IEnumerable{ISimObject}"/>.</param>
        /// <param name="currentEntities">The currentEntities<see cref="EntityInfoCollection"/>.</param>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        private static void PopulateSimulationEntities(IEnumerable<ISimObject> allObjects, EntityInfoCollection currentEntities, ISimulation simulation)
        {
            foreach (var simObject in allObjects)
            {
                // All objects share the lazily created simulation attribute factory, in the order
                // they are enumerated.
                PopulateSimulationEntity(SimulationAttributesObjectFactory.Value, simObject, currentEntities, simulation);
            }
        }

        /// <summary>
        /// The PopulateSimulationEntity.
        /// </summary>
        /// <param name="attributesObjectFactory">The attributesObjectFactory<see cref="SimulationAttributeObjectFactory"/>.</param>
        /// <param name="simObject">The simObject<see cref="ISimObject"/>.</param>
        /// <param name="entityList">The entityList<see cref="EntityInfoCollection"/>.</param>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        private static void PopulateSimulationEntity(SimulationAttributeObjectFactory attributesObjectFactory, ISimObject simObject,
            EntityInfoCollection entityList, ISimulation simulation)
        {
            // No owning model is passed for simulation-level objects.
            var value = attributesObjectFactory.GetAttributes(simObject, simulation, null);

            // Item types for which ShouldUseNameAsKey is true are keyed by name and the others by
            // invariant-culture object id, so name keys are distinct only when the names are.
            var addedEntity = new EntityInfo
            {
                ValueCollection = value,
                Revision = simObject.Revision,
                UniqueKey = simObject.ItemType.ShouldUseNameAsKey()
                     ? simObject.Name
                     : simObject.ObjectId.ToString(CultureInfo.InvariantCulture)
            };

            entityList.Add(addedEntity);
        }

        /// <summary>
        /// The ProcessEntitiesForKeywordView.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <returns>The <see cref="EntityInfoCollection"/>.</returns>
        private EntityInfoCollection ProcessEntitiesForKeywordView(ISimulation simulation)
        {
            // Keyed by ObjectId, so a variable reached through several equations appears once; a
            // later write replaces the earlier tuple, its string included.
            var allObjects = new Dictionary<long, Tuple<IVariableInstance, string>>();
            var currentEntities = new EntityInfoCollection();
            // ObjectKey 0 targets the main flowsheet; QueryObject resolves any other handle.
            var targetModel = QueryObject(simulation, this.ObjectKey);

            // An Equation target contributes its own variables and a ModelBase target the
            // variables of all its equations; any other target, or none, yields an empty result.
            GetEquationVariables(targetModel, allObjects);

            GetRootEquationVariables(targetModel, allObjects);

            // Array variables with no elements are dropped before their attributes are built; the
            // string in each tuple chooses the factory used below.
            foreach (var entity in ProcessAttributesCollectionForKeyword(allObjects.Values.Where(e => !e.Item1.IsArrayVariableWithNoElements).Select(e => new Tuple<ISimObject, string>(e.Item1, e.Item2)), this.ElementName, simulation))
            {
                currentEntities.Add(entity);
            }

            return currentEntities;
        }

        /// <summary>
        /// The GetRootEquationVariables.
        /// </summary>
        /// <param name="simObject">The simObject<see cref="ISimObject"/>.</param>
        /// <param name="allObjects">The allObjects<see cref="Dictionary{long, Tuple{IVariableInstance, string}}"/>.</param>
        private static void GetRootEquationVariables(ISimObject simObject, Dictionary<long, Tuple<IVariableInstance, string>> allObjects)
        {
            if (simObject is ModelBase target)
            {
                // Walks every equation in EquationDictionary and merges its variables into the
                // shared map.
                foreach (var equation in target.EquationDictionary)
                {
                    foreach (var variable in equation.Variables)
                    {
                        allObjects[variable.Item1.ObjectId] = variable;
                    }
                }
            }
        }

        /// <summary>
        /// The GetEquationVariables.
        /// </summary>
        /// <param name="simObject">The simObject<see cref="ISimObject"/>.</param>
        /// <param name="allObjects">The allObjects<see cref="Dictionary{long, Tuple{IVariableInstance, string}}"/>.</param>
        private static void GetEquationVariables(ISimObject simObject, Dictionary<long, Tuple<IVariableInstance, string>> allObjects)
        {
            if (simObject is Equation target)
            {
                foreach (var variable in target.Variables)
                {
                    allObjects[variable.Item1.ObjectId] = variable;
                }
            }
        }

        /// <summary>
        /// The ProcessAttributesCollectionForKeyword.
        /// </summary>
        /// <param name="objectHierarchy">The objectHierarchy<see cref="IEnumerable{Tuple{ISimObject, string}}"/>.</param>
        /// <param name="elementName">The elementName<see cref="string"/>.</param>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <returns>The <see cref="IEnumerable{EntityInfo}"/>.</returns>
        private static IEnumerable<EntityInfo> ProcessAttributesCollectionForKeyword(IEnumerable<Tuple<ISimObject, string>> objectHierarchy, string elementName, ISimulation simulation)
        {
            var currentEntities = new EntityInfoCollection();

            var defaultAttributesObjectFactory = new KeywordAttributeObjectFactory(elementName);
            foreach (var item in objectHierarchy)
            {
                // One factory built for elementName is reused, and a tuple whose own string is
                // non-empty and different gets a fresh factory for that string. Example:
                // elementName "A" with tuples carrying null, "A" and "B" uses the shared factory
                // twice and a new one for "B".
                KeywordAttributeObjectFactory attributesObjectFactory = defaultAttributesObjectFactory;
                if (!string.IsNullOrEmpty(item.Item2) && !item.Item2.Equals(elementName, StringComparison.Ordinal))
                {
                    attributesObjectFactory = new KeywordAttributeObjectFactory(item.Item2);
                }

                var value = attributesObjectFactory.GetAttributes(item.Item1, simulation, null);

                var addedEntity = new EntityInfo
                {
                    UniqueKey = item.Item1.ObjectId.ToString(CultureInfo.InvariantCulture),
                    ValueCollection = value,
                    Revision = item.Item1.Revision
                };

                currentEntities.Add(addedEntity);
            }

            return currentEntities;
        }

        /// <summary>
        /// The ProcessEntitiesForSimulationData.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <returns>The <see cref="EntityInfoCollection"/>.</returns>
        private static EntityInfoCollection ProcessEntitiesForSimulationData(ISimulation simulation)
        {
            var currentEntities = new EntityInfoCollection();
            // A new SimulationAttributesFactory describes the simulation, which is passed both as
            // the object and as the simulation; the result always holds exactly one entity.
            var attributes = new SimulationAttributesFactory().GetAttributes(simulation, simulation, null);

            var addedEntity = new EntityInfo
            {
                UniqueKey = simulation.ObjectId.ToString(CultureInfo.InvariantCulture),
                ValueCollection = attributes,
                Revision = simulation.Revision
            };

            currentEntities.Add(addedEntity);
            return currentEntities;
        }

        /// <summary>
        /// The QueryObjectHierarchy.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="handle">The handle<see cref="long"/>.</param>
        /// <param name="includeSubModel">The includeSubModel<see cref="bool"/>.</param>
        /// <param name="simObject">The simObject<see cref="ISimObject"/>.</param>
        /// <param name="isFlowsheet">The isFlowsheet<see cref="bool"/>.</param>
        /// <returns>The <see cref="IEnumerable{Tuple{ISimObject, IModelBase}}"/>.</returns>
        private IEnumerable<SignalParamAndBases> QueryObjectHierarchy(ISimulation simulation, long handle, bool includeSubModel, out ISimObject simObject, out bool isFlowsheet)
        {
            // Stays null for variables, parameters, equations and item types not listed in the
            // switch, which tells callers there is no child list.
            IEnumerable<SignalParamAndBases> children = null;
            isFlowsheet = false;
            // An unknown handle gives null, and the only child is then the main flowsheet.
            simObject = QueryObject(simulation, handle);

            var mainFlowsheetChildren = new Collection<SignalParamAndBases>
            {
                new SignalParamAndBases((ISimObject)simulation.MainIFlowsheet, null)
            };

            if (simObject == null)
            {
                children = mainFlowsheetChildren;
            }
            else
            {
                // Variables, parameters and equations keep simObject only when they have elements
                // to list: arrays and compositional equations stay, while scalars and
                // non-compositional equations become null. Example: a scalar variable returns null
                // children and a null simObject, which callers turn into an empty result.
                switch (simObject.ItemType)
                {
                    case SimObject.ItemTypes.ModelBase:
                        var model = (IModelBase)simObject;
                        // Models list their children through QueryModelHierarchy, and isFlowsheet
                        // reports IFlowsheet models so that IsFlowsheet and the delta decision can
                        // use it.
                        children = QueryModelHierarchy(simulation, model, includeSubModel);
                        isFlowsheet = model is IFlowsheet;
                        break;
                    case SimObject.ItemTypes.Variable:

                        var var = (IVariableInstance)simObject;
                        simObject = var.IsScalar ? null : var;

                        break;
                    case SimObject.ItemTypes.Parameter:

                        var param = (IParameterInstance)simObject;
                        simObject = param.IsScalar ? null : param;

                        break;
                    case SimObject.ItemTypes.Trend:
                        // Trends and profiles list themselves, their axes and their series or
                        // items, all without an owning model.
                        children = QueryTrendPropertyHierarchy((Trend)simObject)
                            .Select(trend => new SignalParamAndBases(trend, null));
                        break;
                    case SimObject.ItemTypes.Profile:
                        children = QueryProfilePropertyHierarchy((Profile)simObject)
                            .Select(profile => new SignalParamAndBases(profile, null));
                        break;
                    case SimObject.ItemTypes.Equation:
                        var eq = (IEquation)simObject;
                        simObject = eq.IsEquationCompositional() ? eq : null;
                        break;
                }
            }

            return children;
        }

        /// <summary>
        /// The QueryModelHierarchy.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="targetModel">The targetModel<see cref="IModelBase"/>.</param>
        /// <param name="includeSubModel">The includeSubModel<see cref="bool"/>.</param>
        /// <returns>The <see cref="IEnumerable{Tuple{ISimObject, IModelBase}}"/>.</returns>
        private IEnumerable<SignalParamAndBases> QueryModelHierarchy(ISimulation simulation, IModelBase targetModel, bool includeSubModel)
        {
            // Flowsheets use the fixed child list of GetFlowsheetChildren, which ignores both
            // includeSubModel and objectQueryStructure.
            if (targetModel is IFlowsheet)
            {
                return GetFlowsheetChildren(targetModel as IFlowsheet);
            }

            ////    reference initial implementation via id - then relink to referenced model to query
            if (targetModel.Implementation == ModelImplementationType.CompositeConnection)
            {
                // The connection is replaced by its referenced model only when one exists;
                // otherwise the connection itself is queried.
                if (targetModel is IConnectionModel connModel && connModel.ReferencedModelInstance != null)
                {
                    targetModel = connModel.ReferencedModelInstance as ModelBase;
                }
            }

            // Other models go through GetModelChildrenProperties, with the structure chosen by
            // includeSubModel.
            return GetModelChildrenProperties(simulation, targetModel, includeSubModel);
        }

        /// <summary>
        /// The QueryFlowsheetHierarchy.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="handle">The handle<see cref="long"/>.</param>
        /// <returns>The <see cref="IEnumerable{Tuple{ISimObject, IModelBase}}"/>.</returns>
        private IEnumerable<SignalParamAndBases> QueryFlowsheetHierarchy(ISimulation simulation, long handle)
        {
            IEnumerable<SignalParamAndBases> children = null;

            // A request for changed specifications narrows the structure to ChangedSpecs, unless
            // the structure is Reduced, which UpdateObjectQueryStructure keeps.
            if (this.PropertiesToInclude.Contains("SpecifiedOverridden"))
            {
                this.UpdateObjectQueryStructure(Structure.ChangedSpecs, false);
            }

            // Resolves the handle; 0 gives the main flowsheet.
            var targetModel = QueryObject(simulation, handle);

            // Only a ModelBase whose implementation is Flowsheet gets children; any other target
            // returns null.
            if (targetModel.ItemType == SimObject.ItemTypes.ModelBase
                && targetModel is IModelBase model
                && model.Implementation == ModelImplementationType.Flowsheet)
            {
                children = this.GetFlowsheetChildrenProperties(simulation, model);
            }

            return children;
        }

        /// <summary>
        /// The UpdateObjectQueryStructure.
        /// </summary>
        /// <param name="structure">The structure<see cref="Structure"/>.</param>
        /// <param name="overrideImmutability">The overrideImmutability<see cref="bool"/>.</param>
        public void UpdateObjectQueryStructure(Structure structure, bool overrideImmutability = false)
        {
            // Reduced is sticky: once set, only a call with overrideImmutability true replaces it.
            // Example: with Reduced current, a request for ChangedSpecs without override changes
            // nothing; with Default current, the same request takes effect. ProcessChangedEntities
            // bypasses this rule by assigning the field directly at the start of each pass.
            if (overrideImmutability || this.objectQueryStructure != Structure.Reduced)
            {
                this.objectQueryStructure = structure;
            }
        }

        /// <summary>
        /// The QueryFlowSheetChildren.
        /// </summary>
        /// <param name="targetModel">The targetModel<see cref="IModelBase"/>.</param>
        /// <returns>The <see cref="IEnumerable{ISimObject}"/>.</returns>
        private IEnumerable<ISimObject> QueryFlowSheetChildren(IModelBase targetModel)
        {
            // Owner slots filled in by the recursion are dropped at the end, since only Item1 is
            // returned.
            var models = new List<SignalParamAndBases>();

            // objMapper supplies, for each structure, functions that each list a model's child
            // models. Every top-level result is added and then walked recursively with the same
            // structure.
            foreach (var getListOfObjects in this.objMapper[this.objectQueryStructure])
            {
                // Top-level results are added without the null and container checks that the
                // recursion applies.
                foreach (var model in getListOfObjects(targetModel))
                {
                    models.Add(new SignalParamAndBases(model, null));
                    this.QueryModelChildrenForFlowsheet(models, model, this.objectQueryStructure);
                }
            }

            // A deferred projection over the list; enumerating it again re-runs only the Select.
            return models.Select(a => a.Item1);
        }

        /// <summary>
        /// The QueryModelChildrenForFlowsheet.
        /// </summary>
        /// <param name="models">The models<see cref="List{Tuple{ISimObject, IModelBase}}"/>.</param>
        /// <param name="targetModel">The targetModel<see cref="IModelBase"/>.</param>
        /// <param name="queryType">The queryType<see cref="Structure"/>.</param>
        private void QueryModelChildrenForFlowsheet(List<SignalParamAndBases> models, IModelBase targetModel, Structure queryType)
        {
            // Depth-first: each accepted child is added before its own children, so a parent
            // always precedes its descendants. Example: child B of A with child C adds B and then
            // C.
            foreach (var getListOfObjects in this.objMapper[queryType])
            {
                foreach (var model in getListOfObjects(targetModel))
                {
                    // Nulls and containers are skipped, and a skipped container's own children are
                    // not visited either.
                    if (model != null && !model.IsContainer())
                    {
                        // A ModelKernel found under a Submodel is paired with that submodel as
                        // owner; every other child is paired with null.
                        if (targetModel is NewCode.Submodel submodel
                            && model is NewCode.ModelKernel container)
                        {
                            ////  we need to set the owner parent to the submodel's owner parent (i.e. should be model kernel)
                            models.Add(new SignalParamAndBases(container, submodel));
                        }
                        else
                        {
                            models.Add(new SignalParamAndBases(model, null));
                        }

                        // The recursion uses the same query structure at every depth.
                        this.QueryModelChildrenForFlowsheet(models, model, queryType);
                    }
                }
            }
        }

        /// <summary>
        /// The QueryModelChildren.
        /// </summary>
        /// <param name="models">The models<see cref="List{Tuple{ISimObject, IModelBase}}"/>.</param>
        /// <param name="targetModel">The targetModel<see cref="IModelBase"/>.</param>
        /// <param name="queryType">The queryType<see cref="Structure"/>.</param>
        private void QueryModelChildren(List<SignalParamAndBases> models, IModelBase targetModel, Structure queryType)
        {
            // Same filtering and owner pairing as QueryModelChildrenForFlowsheet, but one level
            // only: grandchildren are not collected.
            foreach (var getListOfObjects in this.objMapper[queryType])
            {
                foreach (var model in getListOfObjects(targetModel))
                {
                    if (model != null && !model.IsContainer())
                    {
                        if (targetModel is NewCode.Submodel submodel
                            && model is NewCode.ModelKernel container)
                        {
                            ////  we need to set the owner parent to the submodel's owner parent (i.e. should be model kernel)
                            models.Add(new SignalParamAndBases(container, submodel));
                        }
                        else
                        {
                            models.Add(new SignalParamAndBases(model, null));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The QueryModelVariablesPropertyHierarchyAsEnumerableTuples.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="targetModel">The targetModel<see cref="IModelBase"/>.</param>
        /// <param name="isSubModelRequired">The isSubModelRequired<see cref="bool"/>.</param>
        /// <returns>The <see cref="IEnumerable{Tuple{ISimObject, IModelBase}}"/>.</returns>
        internal IEnumerable<SignalParamAndBases> QueryModelVariablesPropertyHierarchyAsEnumerableTuples(ISimulation simulation, IModelBase targetModel, bool isSubModelRequired)
        {
            // Remembers the model so that CommitTwoPhasedDeletedEntities can filter deleted keys
            // against it; the latest query wins.
            this.cachedModel = targetModel;

            IEnumerable<SignalParamAndBases> variables;

            // Without submodels only the model's own variables are taken, each owned by the model;
            // with them, VariablesRecursive adds every descendant's variables, each paired with
            // its own model.
            if (!isSubModelRequired)
            {
                variables = targetModel.GetVariables().Select(v => new SignalParamAndBases(v, targetModel));
            }
            else
            {
                var varIbase = this.VariablesRecursive(targetModel);
                variables = varIbase;
            }

            // Only names in PropertiesToInclude that are VariableFilterMap keys become filters,
            // and the others are ignored. Example: {"Favorites", "Other"} applies the favorites
            // filter only.
            IEnumerable<Func<IVariableInstance, SimulationMode, bool>> filtersToUsed = this.PropertiesToInclude.Where(VariableFilterMap.ContainsKey).Select(filter => VariableFilterMap[filter]);

            // A variable passes when it is not an empty array and passes every filter; with no
            // filters All is true, so every non-empty variable passes. The result is deferred:
            // PropertiesToInclude and the current simulation mode are read each time the sequence
            // is enumerated.
            return variables.Where(variableTuple => !((IVariableInstance)variableTuple.Item1).IsArrayVariableWithNoElements && filtersToUsed.All(callback => callback(((IVariableInstance)variableTuple.Item1), simulation.CurrentSimulationMode)));
        }

        /// <summary>
        /// The GetModelChildrenProperties.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="targetModel">The targetModel<see cref="IModelBase"/>.</param>
        /// <param name="includeSubModel">The includeSubModel<see cref="bool"/>.</param>
        /// <returns>The <see cref="IEnumerable{Tuple{ISimObject, IModelBase}}"/>.</returns>
        internal IEnumerable<SignalParamAndBases> GetModelChildrenProperties(ISimulation simulation, IModelBase targetModel, bool includeSubModel)
        {
            var allChildren = new List<SignalParamAndBases>();

            // With submodels the current structure is used; without them Structure.Reduced is
            // passed directly, leaving the field unchanged.
            this.QueryModelChildren(allChildren, targetModel, includeSubModel ? this.objectQueryStructure : Structure.Reduced);

            // The result is ordered as child models, groups, parameters, variables, trends,
            // equations, then elevated references.
            AddGroups(targetModel, allChildren);

            this.AddParameters(targetModel, includeSubModel, allChildren);

            this.AddVariables(simulation, targetModel, includeSubModel, allChildren);

            AddTrends(targetModel, allChildren);

            AddEquations(targetModel, allChildren);

            AddElevatedReferences(targetModel, allChildren);

            return allChildren;
        }

        /// <summary>
        /// The AddVariables.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="targetModel">The targetModel<see cref="IModelBase"/>.</param>
        /// <param name="includeSubModel">The includeSubModel<see cref="bool"/>.</param>
        /// <param name="allChildren">The allChildren<see cref="List{Tuple{ISimObject, IModelBase}}"/>.</param>
        private void AddVariables(ISimulation simulation, IModelBase targetModel, bool includeSubModel, List<SignalParamAndBases> allChildren)
        {
            // Also sets cachedModel to targetModel as a side effect of the variable query.
            allChildren.AddRange(this.QueryModelVariablesPropertyHierarchyAsEnumerableTuples(simulation, targetModel, includeSubModel));
        }

        /// <summary>
        /// The AddParameters.
        /// </summary>
        /// <param name="targetModel">The targetModel<see cref="IModelBase"/>.</param>
        /// <param name="includeSubModel">The includeSubModel<see cref="bool"/>.</param>
        /// <param name="allChildren">The allChildren<see cref="List{Tuple{ISimObject, IModelBase}}"/>.</param>
        private void AddParameters(IModelBase targetModel, bool includeSubModel, List<SignalParamAndBases> allChildren)
        {
            allChildren.AddRange(QueryModelParametersPropertyHierarchyAsEnumerableTuples(targetModel, includeSubModel));
        }

        /// <summary>
        /// The AddGroups.
        /// </summary>
        /// <param name="targetModel">The targetModel<see cref="IModelBase"/>.</param>
        /// <param name="allChildren">The allChildren<see cref="List{Tuple{ISimObject, IModelBase}}"/>.</param>
        private static void AddGroups(IModelBase targetModel, List<SignalParamAndBases> allChildren)
        {
            // GetGroupsFromModelType may return null, in which case nothing is added.
            var grps = targetModel.GetGroupsFromModelType();
            if (grps != null)
            {
                var groupTuples = grps.Select(e => new SignalParamAndBases(e, null));
                allChildren.AddRange(groupTuples);
            }
        }

        /// <summary>
        /// The AddTrends.
        /// </summary>
        /// <param name="targetModel">The targetModel<see cref="IModelBase"/>.</param>
        /// <param name="allChildren">The allChildren<see cref="List{Tuple{ISimObject, IModelBase}}"/>.</param>
        private static void AddTrends(IModelBase targetModel, List<SignalParamAndBases> allChildren)
        {
            ////  if flowsheet - add trends
            if (targetModel is IFlowsheet)
            {
                // Trends are read only for flowsheets, and those flowsheets must also implement
                // IInternalFlowsheet for this cast.
                var trends = ((IInternalFlowsheet)targetModel).Trends;

                allChildren.AddRange(trends.Select(trend => new SignalParamAndBases(trend, null)));
            }
        }

        /// <summary>
        /// The AddEquations.
        /// </summary>
        /// <param name="targetModel">The targetModel<see cref="IModelBase"/>.</param>
        /// <param name="allChildren">The allChildren<see cref="List{Tuple{ISimObject, IModelBase}}"/>.</param>
        private static void AddEquations(IModelBase targetModel, List<SignalParamAndBases> allChildren)
        {
            // Null entries are dropped by the filter, so no nulls reach the output list.
            var equation = ((IModelBase)(IIntModelBase)targetModel).GetEquations().Where(e => !(e is null) && e.IsEquationPartOfSolution());

            // Equations are kept only when they are part of the solution, and none of them carries
            // an owning model.
            var equationTuples = equation.Select(e => new SignalParamAndBases(e, null));

            allChildren.AddRange(equationTuples);
        }

        /// <summary>
        /// The AddElevatedReferences.
        /// </summary>
        /// <param name="targetModel">The targetModel<see cref="IModelBase"/>.</param>
        /// <param name="allChildren">The allChildren<see cref="List{Tuple{ISimObject, IModelBase}}"/>.</param>
        private static void AddElevatedReferences(IModelBase targetModel, List<SignalParamAndBases> allChildren)
        {
            // Elevated references are added only when the model reports having any.
            if (targetModel.HasAnyElevatedReference())
            {
                var referenceTuples = targetModel.GetElevatedReferenceContainer().Select(e => new SignalParamAndBases(e, null));
                allChildren.AddRange(referenceTuples);
            }
        }

        /// <summary>
        /// The GetFlowsheetChildrenProperties.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="targetModel">The targetModel<see cref="IModelBase"/>.</param>
        /// <returns>The <see cref="IEnumerable{Tuple{ISimObject, IModelBase}}"/>.</returns>
        public IEnumerable<SignalParamAndBases> GetFlowsheetChildrenProperties(ISimulation simulation, IModelBase targetModel)
        {
            // Child models from the structure-driven walk, each rewrapped with a null owner.
            var children = this.QueryFlowSheetChildren(targetModel).Select(simObject => new SignalParamAndBases(simObject, null)).ToList();

            // Variables come from all descendants, each paired with its own model and filtered
            // through PropertiesToInclude.
            IEnumerable<SignalParamAndBases> variableTuples = this.QueryModelVariablesPropertyHierarchyAsEnumerableTuples(simulation, targetModel, true);

            if (this.PropertiesToInclude.Contains("SpecifiedOverridden"))
            {
                //// in flowsheets, there is a IModelBase back reference for variables
                ////    at flowsheet level, all variableinstance of submodel will be returned
                ////    hence, the distinct on v.Item2 !!!
                var owningModels = variableTuples.Select(v => v.Item2).Distinct().Select(v => new SignalParamAndBases(v, null)).ToList();
                // The result is the distinct owning models first and then the variables, with no
                // submodels or parameters. Example: variables owned by M1, M1 and M2 give M1, M2,
                // followed by the three variables.
                owningModels.AddRange(variableTuples);
                return owningModels;
            }

            children.AddRange(variableTuples);

            // Parameters come from the recursive walk, each paired with its own model.
            children.AddRange(QueryModelParametersPropertyHierarchyAsEnumerableTuples(targetModel, true));

            // The cast requires an IFlowsheet; QueryFlowsheetHierarchy calls this method only for
            // a model with the Flowsheet implementation.
            var flowsheet = (IFlowsheet)targetModel;
            if (!flowsheet.HasAnyElevatedReference())
            {
                return children;
            }

            // Concat is deferred, so the elevated references are read when the result is
            // enumerated.
            return children.Concat(flowsheet.GetElevatedReferenceContainer().Select(a => new SignalParamAndBases(a, null)));
        }

        /// <summary>
        /// The GetFlowsheetChildren.
        /// </summary>
        /// <param name="flowsheet">The flowsheet<see cref="IFlowsheet"/>.</param>
        /// <returns>The <see cref="IEnumerable{Tuple{ISimObject, IModelBase}}"/>.</returns>
        internal static IEnumerable<SignalParamAndBases> GetFlowsheetChildren(IFlowsheet flowsheet)
        {
            // A lazy iterator: nothing is read until enumeration, and each enumeration reads the
            // flowsheet again. Models come first, then ports, both with no owner.
            foreach (var getList in flowsheet.GetModels())
            {
                yield return new SignalParamAndBases(getList, null);
            }

            foreach (var getList in flowsheet.GetPorts())
            {
                yield return new SignalParamAndBases(getList, null);
            }

            // Hidden system variables are excluded, and system equations are filtered out further
            // down. Variables, parameters and equations carry the flowsheet as owning base (the
            // owner the client adds a variable to, as the simulation time t), while the other
            // children carry null.
            foreach (var getList in flowsheet.GetVariables().Where(a => !(a is ISystemVariable) || !((ISystemVariable)a).IsHidden))
            {
                yield return new SignalParamAndBases(getList, flowsheet);
            }

            foreach (var getList in flowsheet.GetParameters())
            {
                yield return new SignalParamAndBases(getList, flowsheet);
            }

            foreach (var getList in flowsheet.GetEquations().Where(a => !(a is ISystemEquation)))
            {
                yield return new SignalParamAndBases(getList, flowsheet);
            }

            // Connectors, trends, profiles and tables follow, all with no owner.
            foreach (var getList in flowsheet.GetConnectors())
            {
                yield return new SignalParamAndBases(getList, null);
            }

            // Trends and profiles require the flowsheet to also implement IInternalFlowsheet.
            var flowsheetObj = (IInternalFlowsheet)flowsheet;
            foreach (var getList in flowsheetObj.Trends)
            {
                yield return new SignalParamAndBases(getList, null);
            }

            foreach (var getList in flowsheetObj.Profiles)
            {
                yield return new SignalParamAndBases(getList, null);
            }

            foreach (var getList in flowsheet.Tables)
            {
                yield return new SignalParamAndBases(getList, null);
            }

            // Its sub-flowsheets (their serializer is GraphicalFlowsheetEntityDefinition).
            foreach (var getList in flowsheet.SubFlowsheets)
            {
                yield return new SignalParamAndBases(getList, null);
            }

            // Its thermo diagrams (their serializers are ThermoDiagramEntityDefinition's).
            foreach (var getList in flowsheet.HeatCurves.Concat<ISimObject>(flowsheet.PhaseEnvelopes).Concat(flowsheet.BVLEDiagrams).Concat(flowsheet.TernaryPhaseDiagrams))
            {
                yield return new SignalParamAndBases(getList, null);
            }

            // Its shapes (their serializer is ShapeEntityDefinition).
            foreach (var getList in flowsheet.GraphicalObjectsDictionary.Values.OfType<IShape>())
            {
                yield return new SignalParamAndBases(getList, null);
            }

            // Its variable references (their serializer is VariableReferenceEntitySerializer).
            foreach (var getList in flowsheet.GraphicalObjectsDictionary.Values.OfType<IVariableReference>())
            {
                yield return new SignalParamAndBases(getList, null);
            }
        }

        /// <summary>
        /// The QueryObject.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="handle">The handle<see cref="long"/>.</param>
        /// <returns>The <see cref="ISimObject"/>.</returns>
        private static ISimObject QueryObject(ISimulation simulation, long handle)
        {
            ISimObject targetModel = null;

            // Handle 0 starts from the main flowsheet, but the lookups below still run with it and
            // replace it on a match.
            if (handle == 0)
            {
                targetModel = simulation.MainIFlowsheet as ISimObject;
            }

            // The handle is first reduced by ProxyObjectId.GetIdFromProxyId, then tried as a
            // model, parameter and variable key in that order; the first match wins.
            if (simulation.PrimaryKeyDictionary.TryGetValueFromHandle(ProxyObjectId.GetIdFromProxyId(handle), out var temp))
            {
                // A model kernel that stands for a flowsheet is exchanged for its flowsheet.
                temp = NewCode.Simulation.GetFlowsheetIfModelIsFlowsheetModelKernel(temp);
                targetModel = temp;
            }
            else if (simulation.PrimaryKeyParameterDictionary.TryGetValue(ProxyObjectId.GetIdFromProxyId(handle), out var parameter))
            {
                targetModel = parameter;
            }
            else if (simulation.PrimaryKeyVariableDictionary.TryGetValue(ProxyObjectId.GetIdFromProxyId(handle), out var variable))
            {
                // Variable entries are stored as a pair and wrapped in a new
                // NewCode.VariableWrapper built from their ModelKernel and second item, so each
                // lookup returns a fresh wrapper.
                targetModel = new NewCode.VariableWrapper((NewCode.ModelKernel)variable.Item1, variable.Item2);
            }
            else if (simulation.PrimaryKeyEquationDictionary.TryGetValue(handle, out var equation))
            {
                // The equation dictionary is searched with the raw handle rather than the reduced
                // id used by the other lookups.
                targetModel = equation;
            }

            // Null when nothing matched and the handle was not 0.
            return targetModel;
        }

        /// <summary>
        /// The GetParameterElementEntities.
        /// </summary>
        /// <param name="parameterObject">The parameterObject<see cref="IInternalParameterInstance"/>.</param>
        /// <param name="currentEntities">The currentEntities<see cref="EntityInfoCollection"/>.</param>
        /// <returns>The <see cref="EntityInfoCollection"/>.</returns>
        private static EntityInfoCollection GetParameterElementEntities(IInternalParameterInstance parameterObject, EntityInfoCollection currentEntities)
        {
            // One entity per array element, and ArraySize 0 adds nothing. Keys join the id,
            // component name and index with underscores; for example id 42, component "H2O" and
            // index 1 give "42_H2O_1". Every element shares the parameter's revision.
            for (int i = 0; i < parameterObject.ArraySize; i++)
            {
                var value = HierarchialAttributesObjectFactory.Value.GetHierarchialAttributesForVectorElement(parameterObject, i);

                EntityInfo addedEntity = new EntityInfo
                {
                    UniqueKey = string.Join("_", parameterObject.ObjectId, parameterObject.GetElementComponentName(i), i),
                    ValueCollection = value,
                    Revision = parameterObject.Revision
                };

                currentEntities.Add(addedEntity);
            }

            return currentEntities;
        }

        /// <summary>
        /// The GetVariableElementEntities.
        /// </summary>
        /// <param name="variableObject">The variableObject<see cref="IVariableInstance"/>.</param>
        /// <param name="currentEntities">The currentEntities<see cref="EntityInfoCollection"/>.</param>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <returns>The <see cref="EntityInfoCollection"/>.</returns>
        private static EntityInfoCollection GetVariableElementEntities(ref IVariableInstance variableObject, EntityInfoCollection currentEntities, ISimulation simulation)
        {
            for (int i = 0; i < variableObject.ArraySize; i++)
            {
                // Keys have the same id_name_index shape as for parameters, here with the
                // component name requested with true. Each element is read by index and described
                // together with its parent variable.
                var uniqKey = variableObject.GetElementComponentName(i, true);
                var value = HierarchialAttributesObjectFactory.Value.GetHierarchicalAttributesForVectorElement(variableObject.GetArrayElement(i), variableObject, i, simulation);

                var addedEntity = new EntityInfo
                {
                    UniqueKey = string.Join("_", variableObject.ObjectId, uniqKey, i),
                    ValueCollection = value,
                    Revision = variableObject.Revision
                };

                currentEntities.Add(addedEntity);
            }

            return currentEntities;
        }

        /// <summary>
        /// The ProcessEntitiesForModelHierarchicalData.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="includeSubModel">The includeSubModel<see cref="bool"/>.</param>
        /// <returns>The <see cref="EntityInfoCollection"/>.</returns>
        private EntityInfoCollection ProcessEntitiesForModelHierarchicalData(ISimulation simulation, bool includeSubModel = true)
        {
            var currentEntities = new EntityInfoCollection();

            // Resolves ObjectKey into a child list and the selected object; IsFlowsheet is stored
            // for later delta decisions.
            var objectHierarchy = this.QueryObjectHierarchy(simulation, this.ObjectKey, includeSubModel, out var simObject, out var isFlowsheet);
            this.IsFlowsheet = isFlowsheet;

            // Array variables, parameters and compositional equations return their elements, while
            // the scalar ones were already set to null by QueryObjectHierarchy and fall through.
            if (simObject is IVariableInstance target)
            {
                return GetVariableElementEntities(ref target, currentEntities, simulation);
            }
            else if (simObject is IInternalParameterInstance param)
            {
                return GetParameterElementEntities(param, currentEntities);
            }
            else if (simObject is IEquation eq)
            {
                return GetEquationElementEntities(eq, currentEntities, simulation);
            }

            // Otherwise the child list is described with the hierarchical factory. cachedModel is
            // overwritten with the target as a model, which replaces the value set during the
            // variable query and is null for a non-model target.
            if (objectHierarchy != null)
            {
                this.cachedModel = simObject as IModelBase;
                return ProcessAttributesCollectionForHierarchialData(objectHierarchy, simulation);
            }

            // Empty when there is neither an element target nor a child list, as for a scalar
            // variable.
            return currentEntities;
        }

        /// <summary>
        /// The ProcessEntitiesForModelHierarchalDataMainFlowSheet.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <returns>The <see cref="EntityInfoCollection"/>.</returns>
        private EntityInfoCollection ProcessEntitiesForModelHierarchalDataMainFlowSheet(ISimulation simulation)
        {
            var currentEntities = new EntityInfoCollection();
            // May narrow the structure to ChangedSpecs before the flowsheet is walked.
            var objectHierarchy = this.QueryFlowsheetHierarchy(simulation, this.ObjectKey);

            // The lazy-load flowsheet entity always comes first in this result.
            var flowSheetEntity = HierarchialAttributesObjectFactory.Value.GetFlowsheetEntityForLazyLoad(simulation.MainIFlowsheet, true);
            currentEntities.Add(flowSheetEntity);
            foreach (var entity in ProcessAttributesCollectionForHierarchialData(objectHierarchy, simulation))
            {
                currentEntities.Add(entity);
            }

            return currentEntities;
        }

        /// <summary>
        /// The ProcessEntitiesForModelHierarchyWithGraphicalData.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="simObject">The simObject<see cref="ISimObject"/>.</param>
        /// <param name="objectHierarchy">The objectHierarchy<see cref="IEnumerable{Tuple{ISimObject, IModelBase}}"/>.</param>
        /// <param name="allObjects">The allObjects<see cref="List{ISimObject}"/>.</param>
        /// <returns>The <see cref="EntityInfoCollection"/>.</returns>
        private static EntityInfoCollection ProcessEntitiesForModelHierarchyWithGraphicalData(ISimulation simulation, ISimObject simObject, IEnumerable<SignalParamAndBases> objectHierarchy, List<ISimObject> allObjects)
        {
            var currentEntities = new EntityInfoCollection();
            // Parameters are not handled here: an array parameter has no child list and so gives
            // an empty result.
            if (simObject is IVariableInstance target)
            {
                return GetVariableElementEntities(ref target, currentEntities, simulation);
            }
            else if (simObject is IEquation eq)
            {
                return GetEquationElementEntities(eq, currentEntities, simulation);
            }

            if (objectHierarchy != null)
            {
                // The objects collected in allObjects are described, not the child list itself;
                // the child list only decides whether there is anything to send.
                return ProcessAttributesCollectionForHierarchialDataWithGraphics(allObjects, simulation);
            }

            return currentEntities;
        }

        /// <summary>
        /// The GetSimObjects.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="simObject">The simObject<see cref="ISimObject"/>.</param>
        /// <param name="objectHierarchy">The objectHierarchy<see cref="IEnumerable{Tuple{ISimObject, IModelBase}}"/>.</param>
        /// <returns>The <see cref="List{ISimObject}"/>.</returns>
        private List<ISimObject> GetSimObjects(ISimulation simulation, out ISimObject simObject, out IEnumerable<SignalParamAndBases> objectHierarchy)
        {
            // Collects the flat list the graphics data type sends: the hierarchy resolved from
            // ObjectKey, then the ports, connectors, trend and profile references and shapes
            // appended by BuildSimObjectsEntities.
            var allObjects = new List<ISimObject>();
            objectHierarchy = GetObjectHierarchy(simulation, allObjects, out simObject);
            BuildSimObjectsEntities(simulation, allObjects, objectHierarchy);
            return allObjects;
        }

        /// <summary>
        /// The GetObjectHierarchy.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="allObjects">The allObjects<see cref="List{ISimObject}"/>.</param>
        /// <param name="simObject">The simObject<see cref="ISimObject"/>.</param>
        /// <returns>The <see cref="IEnumerable{Tuple{ISimObject, IModelBase}}"/>.</returns>
        private IEnumerable<SignalParamAndBases> GetObjectHierarchy(ISimulation simulation, List<ISimObject> allObjects, out ISimObject simObject)
        {
            var objectHierarchy = this.QueryObjectHierarchy(simulation, this.ObjectKey, true, out simObject, out var isFlowsheet);
            this.IsFlowsheet = isFlowsheet;
            // A flowsheet target starts the list with the main flowsheet.
            if (isFlowsheet)
            {
                allObjects.Add(simulation.MainIFlowsheet as ISimObject);
            }

            return objectHierarchy;
        }

        /// <summary>
        /// The BuildSimObjectsEntities.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="allObjects">The allObjects<see cref="List{ISimObject}"/>.</param>
        /// <param name="objectHierarchy">The objectHierarchy<see cref="IEnumerable{Tuple{ISimObject, IModelBase}}"/>.</param>
        private static void BuildSimObjectsEntities(ISimulation simulation, List<ISimObject> allObjects, IEnumerable<SignalParamAndBases> objectHierarchy)
        {
            var connectors = new List<ISimObject>();
            var tables = new List<ISimObject>();
            // Order matters: ports are accepted only when their owner is already listed, so
            // hierarchy objects have to be added first, and connectors come after the ports.
            BuildEntities(objectHierarchy, allObjects, connectors, tables);
            BuildPortEntities(simulation, allObjects);
            allObjects.AddRange(connectors);
            BuildProfileAndTrendReferenceEntities(simulation, allObjects);
            BuildShapeEntities(simulation, allObjects);
        }

        /// <summary>
        /// The BuildEntities.
        /// </summary>
        /// <param name="objectHierarchy">The objectHierarchy<see cref="IEnumerable{Tuple{ISimObject, IModelBase}}"/>.</param>
        /// <param name="allObjects">The allObjects<see cref="List{ISimObject}"/>.</param>
        /// <param name="connectors">The connectors<see cref="List{ISimObject}"/>.</param>
        /// <param name="tables">The tables<see cref="List{ISimObject}"/>.</param>
        private static void BuildEntities(IEnumerable<SignalParamAndBases> objectHierarchy, List<ISimObject> allObjects, List<ISimObject> connectors, List<ISimObject> tables)
        {
            if (objectHierarchy != null)
            {
                // Composite connections go to connectors and tables go to their own list. Every
                // other object is listed, and models also contribute their graphical objects,
                // except the "Icons" entry.
                foreach (var node in objectHierarchy)
                {
                    var modelBase = node.Item1 as IModelBase;
                    if (modelBase != null && modelBase.Implementation == ModelImplementationType.CompositeConnection)
                    {
                        connectors.Add(node.Item1);
                    }
                    else if (node.Item1 is ITable)
                    {
                        tables.Add(node.Item1);
                    }
                    else
                    {
                        allObjects.Add(node.Item1);

                        // The cast relies on every IModelBase here also being an
                        // IGraphicalContainer.
                        if (node.Item1 is IModelBase)
                        {
                            ////  add graphical objects in allObjects
                            allObjects.AddRange(GetGraphicalObjects(((SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer)modelBase).GraphicalObjectsDictionary));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The BuildPortEntities.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="allObjects">The allObjects<see cref="List{ISimObject}"/>.</param>
        private static void BuildPortEntities(ISimulation simulation, List<ISimObject> allObjects)
        {
            // Scans every Port in the simulation's primary-key dictionary, not only those of the
            // queried hierarchy; AddPortEntity keeps just those whose owner is already listed.
            foreach (NewCode.Port simPort in (simulation as ISimObject).PrimaryKeyDictionary.GetAllObjectOfType<NewCode.Port>())
            {
                // A multiple port offers itself and then each of its elements, checked against the
                // list as it grows. A single port offers only its first element, so its
                // Arr.Element must hold at least one entry.
                if (simPort.IsMultiple)
                {
                    //// multiple ports wont have children on top level and should be added to the list
                    AddPortEntity(allObjects, simPort);
                    // A null element array adds only the port itself.
                    if (simPort.Arr.Element != null)
                    {
                        foreach (NewCode.ModelKernel ports in simPort.Arr.Element)
                        {
                            AddPortEntity(allObjects, ports);
                        }
                    }
                }
                else
                {
                    //// single port will have its index-0 child on top level
                    AddPortEntity(allObjects, simPort.Arr.Element[0]);
                }
            }
        }

        /// <summary>
        /// The AddPortEntity.
        /// </summary>
        /// <param name="allObjects">The allObjects<see cref="List{ISimObject}"/>.</param>
        /// <param name="simObject">The simObject<see cref="IModelBase"/>.</param>
        private static void AddPortEntity(List<ISimObject> allObjects, IModelBase simObject)
        {
            //// if there exists unit with this model kernel as port, we should add it in allObject List.
            //// in this case it wont be missed out and we wont encounter null reference exceptions
            if (allObjects.Any(s => s.ObjectId == simObject.Owner.ObjectId))
            {
                // The owner check scans the whole list, so its cost grows with the list size for
                // every port offered.
                allObjects.Add(simObject);
            }
        }

        /// <summary>
        /// The BuildProfileAndTrendReferenceEntities.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="allObjects">The allObjects<see cref="List{ISimObject}"/>.</param>
        private static void BuildProfileAndTrendReferenceEntities(ISimulation simulation, List<ISimObject> allObjects)
        {
            // The references of every trend and profile in the main flowsheet are added, whichever
            // object was queried.
            foreach (var trend in simulation.MainFlowsheet.Trends)
            {
                allObjects.AddRange(trend.TrendReferenceList);
            }

            foreach (var profile in simulation.MainFlowsheet.Profiles)
            {
                allObjects.AddRange(profile.ProfileReferenceList);
            }
        }

        /// <summary>
        /// The GetGraphicalObjects.
        /// </summary>
        /// <param name="graphicalObjects">The graphicalObjects<see cref="IDictionary{string, ICanvasGraphicalObject}"/>.</param>
        /// <returns>The <see cref="IEnumerable{ICanvasGraphicalObject}"/>.</returns>
        private static IEnumerable<ICanvasGraphicalObject> GetGraphicalObjects(IDictionary<string, ICanvasGraphicalObject> graphicalObjects)
        {
            // Drops the entry keyed "Icons" and returns the rest as a deferred sequence.
            return graphicalObjects.Where(a => a.Key != "Icons").Select(a => a.Value);
        }

        /// <summary>
        /// The BuildShapeEntities.
        /// </summary>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <param name="allObjects">The allObjects<see cref="List{ISimObject}"/>.</param>
        private static void BuildShapeEntities(ISimulation simulation, List<ISimObject> allObjects)
        {
            // All graphical objects of the main flowsheet are added, without the "Icons" exclusion
            // that GetGraphicalObjects applies.
            allObjects.AddRange(simulation.MainFlowsheet.GraphicalObjectsDictionary.Values);
        }

        /// <summary>
        /// The GetEquationElementEntities.
        /// </summary>
        /// <param name="equationObject">The equationObject<see cref="IEquation"/>.</param>
        /// <param name="currentEntities">The currentEntities<see cref="EntityInfoCollection"/>.</param>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <returns>The <see cref="EntityInfoCollection"/>.</returns>
        private static EntityInfoCollection GetEquationElementEntities(IEquation equationObject, EntityInfoCollection currentEntities, ISimulation simulation)
        {
            // Non-compositional equations add nothing.
            if (equationObject.IsEquationCompositional())
            {
                for (int i = 0; i < equationObject.ElementSize; i++)
                {
                    // The cast requires a NewCode.Equation. Keys are the index name alone, with no
                    // object id, and equations flagged IsPseudoParamWithScalarVariable use the
                    // pseudo-parameter index name.
                    var eq = (NewCode.Equation)equationObject;
                    var uniqKey = eq.IsPseudoParamWithScalarVariable ? eq.GetIndexNameForPseudoParameter(i) : eq.GetIndexName(i);
                    var value = HierarchialAttributesObjectFactory.Value.GetHierarchialAttributesForVectorElement(equationObject, i, simulation, uniqKey);

                    var addedEntity = new EntityInfo
                    {
                        UniqueKey = uniqKey,
                        ValueCollection = value,
                        Revision = equationObject.Revision
                    };

                    currentEntities.Add(addedEntity);
                }
            }

            return currentEntities;
        }

        /// <summary>
        /// The ProcessAttributesCollectionForHierarchialData.
        /// </summary>
        /// <param name="objectHierarchy">The objectHierarchy<see cref="IEnumerable{Tuple{ISimObject, IModelBase}}"/>.</param>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <returns>The <see cref="EntityInfoCollection"/>.</returns>
        private static EntityInfoCollection ProcessAttributesCollectionForHierarchialData(IEnumerable<Tuple<ISimObject, IModelBase>> objectHierarchy, ISimulation simulation)
        {
            var currentEntities = new EntityInfoCollection();

            foreach (var item in objectHierarchy)
            {
                // Flowsheet items are skipped, so no flowsheet appears as an entity in this
                // result; each remaining item is described with its owning model from Item2.
                if (item.Item1 is IFlowsheet)
                {
                    continue;
                }

                var value = HierarchialAttributesObjectFactory.Value.GetAttributes(item.Item1, simulation, item.Item2);

                var addedEntity = new EntityInfo
                {
                    UniqueKey = item.Item1.ObjectId.ToString(CultureInfo.InvariantCulture),
                    ValueCollection = value,
                    Revision = item.Item1.Revision
                };

                currentEntities.Add(addedEntity);
            }

            return currentEntities;
        }

        /// <summary>
        /// The ProcessAttributesCollectionForHierarchialDataWithGraphics.
        /// </summary>
        /// <param name="objectHierarchy">The objectHierarchy<see cref="IEnumerable{ISimObject}"/>.</param>
        /// <param name="simulation">The simulation<see cref="ISimulation"/>.</param>
        /// <returns>The <see cref="EntityInfoCollection"/>.</returns>
        private static EntityInfoCollection ProcessAttributesCollectionForHierarchialDataWithGraphics(IEnumerable<ISimObject> objectHierarchy, ISimulation simulation)
        {
            var currentEntities = new EntityInfoCollection();

            foreach (var simObject in objectHierarchy)
            {
                // Each object is described without an owning model and keyed by its
                // invariant-culture object id.
                var value = HierarchicalGraphicalAttributesObjectFactory.Value.GetAttributes(simObject, simulation, null);

                var addedEntity = new EntityInfo
                {
                    UniqueKey = simObject.ObjectId.ToString(CultureInfo.InvariantCulture),
                    ValueCollection = value,
                    Revision = simObject.Revision
                };

                currentEntities.Add(addedEntity);
            }

            // The experimental feature is looked up on every call; when it is on, the flattened
            // variable-names entity is left out and only a log line is written.
            if (DependencyContainer.ServiceProvider.GetService<IExperimentalFeatures>(DependencyContainer.ServiceProvider.Instance).IsExperimentalFeatureOn("DoNotSendAllVariablesForPropertyInspector"))
            {
                LogUtilities.LogInfo("DoNotSendAllVariablesForPropertyInspector is enabled. Not sending all variables to Client for Property Inspector.");
            }
            else
            {
                // Otherwise one extra entity holding the flattened names of all simulation
                // variables ends the result; PatchForVarRefEntities rebuilds the same kind of
                // entity during later deltas.
                currentEntities.Add(HierarchicalGraphicalAttributesObjectFactory.Value.GetSimulationVariablesFlattenNames(simulation));
            }

            return currentEntities;
        }

        /// <summary>
        /// The QueryModelParametersPropertyHierarchyAsEnumerableTuples.
        /// </summary>
        /// <param name="targetModel">The targetModel<see cref="IModelBase"/>.</param>
        /// <param name="isSubModelRequired">The isSubModelRequired<see cref="bool"/>.</param>
        /// <returns>The <see cref="IEnumerable{Tuple{ISimObject, IModelBase}}"/>.</returns>
        private IEnumerable<SignalParamAndBases> QueryModelParametersPropertyHierarchyAsEnumerableTuples(IModelBase targetModel, bool isSubModelRequired)
        {
            // Without submodels only the model's own non-empty parameters are taken, each owned by
            // the model; with them, the recursive walk is used.
            if (!isSubModelRequired)
            {
                return targetModel.GetParameters()
                    .Where(p => !p.IsArrayParameterWithNoElements)
                    .Select(p => new SignalParamAndBases(p, targetModel));
            }

            return this.ParametersRecursive(targetModel);
        }

        /// <summary>
        /// The ParametersRecursive.
        /// </summary>
        /// <param name="model">The model<see cref="IModelBase"/>.</param>
        /// <returns>The <see cref="IEnumerable{SignalParamAndBases}"/>.</returns>
        public IEnumerable<SignalParamAndBases> ParametersRecursive(IModelBase model)
        {
            // Depth-first: a model's own parameters come before those of its children, each paired
            // with its own model. Example: M with child S gives M's parameters, then S's. Empty
            // array parameters are left out at every level.
            var list = model.GetParameters().Where(p => !p.IsArrayParameterWithNoElements)
                .Select(p => new SignalParamAndBases(p, model)).ToList();

            // Children come from objMapper under the current structure, with no null or container
            // check.
            foreach (var getListOfObjects in this.objMapper[this.objectQueryStructure])
            {
                foreach (var elem in getListOfObjects(model))
                {
                    list.AddRange(this.ParametersRecursive(elem));
                }
            }

            return list;
        }

        /// <summary>
        /// The VariablesRecursive.
        /// </summary>
        /// <param name="model">The model<see cref="IModelBase"/>.</param>
        /// <returns>The <see cref="List{Tuple{ISimObject, IModelBase}}"/>.</returns>
        public List<SignalParamAndBases> VariablesRecursive(IModelBase model)
        {
            // Same walk as ParametersRecursive, but empty array variables are kept here and left
            // for the caller to filter.
            var instancesAndModels = model.GetVariables().Select(v => new SignalParamAndBases(v, model)).ToList();

            foreach (var getListOfObjects in this.objMapper[this.objectQueryStructure])
            {
                foreach (var elem in getListOfObjects(model))
                {
                    instancesAndModels.AddRange(this.VariablesRecursive(elem));
                }
            }

            return instancesAndModels;
        }

        /// <summary>
        /// The QueryTrendPropertyHierarchy.
        /// </summary>
        /// <param name="trend">The trend<see cref="Trend"/>.</param>
        /// <returns>The <see cref="IEnumerable{ISimObject}"/>.</returns>
        private static IEnumerable<ISimObject> QueryTrendPropertyHierarchy(Trend trend)
        {
            // The list is ordered as the trend, its axes, then its time series.
            var objects = new List<ISimObject> { trend as ISimObject };

            objects.AddRange((IEnumerable<ISimObject>)((Plot)trend).AxesForIBrowse);

            objects.AddRange(trend.TrendTimeSeriesCollection);

            return objects;
        }

        /// <summary>
        /// The QueryProfilePropertyHierarchy.
        /// </summary>
        /// <param name="profile">The profile<see cref="Profile"/>.</param>
        /// <returns>The <see cref="IEnumerable{ISimObject}"/>.</returns>
        private static IEnumerable<ISimObject> QueryProfilePropertyHierarchy(Profile profile)
        {
            // The list is ordered as the profile, its axes, all profile items, then each item's
            // variable items in item order.
            var objects = new List<ISimObject> { profile as ISimObject };

            objects.AddRange((IEnumerable<ISimObject>)((Plot)profile).AxesForIBrowse);

            objects.AddRange(profile.ProfileItems);

            foreach (var profileItem in profile.ProfileItems)
            {
                objects.AddRange((IEnumerable<ISimObject>)profileItem.VariableItems);
            }

            return objects;
        }

        /// <summary>
        /// The CommitTwoPhasedDeletedEntities.
        /// </summary>
        /// <param name="entities">The entities<see cref="IEnumerable{string}"/>.</param>
        /// <param name="filteredEntities">The filteredEntities<see cref="IList{string}"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool CommitTwoPhasedDeletedEntities(IEnumerable<string> entities, out IList<string> filteredEntities)
        {
            filteredEntities = new List<string>();

            // An empty input returns false at once and leaves cachedModel in place for a later
            // call.
            if (!entities.Any())
            {
                return false;
            }

            bool needsPatching = false;

            // Without a cached model nothing is filtered and false is returned. The submodel
            // filter runs first, and the no-submodel filter is tried only when it did not apply,
            // which happens when PropertiesToInclude contains "SpecifiedOverridden" and DataType
            // is neither ModelHierarchyMainFlowSheet nor ModelHierarchy.
            if (this.cachedModel != null)
            {
                needsPatching = this.FilterSubmodelEntities(entities, filteredEntities);

                if (!needsPatching)
                {
                    needsPatching = this.FilterNoSubmodelEntities(entities, filteredEntities);
                }
            }

            // The cached model is used once: every non-empty call clears it.
            this.cachedModel = null;

            // True means filteredEntities holds the input keys whose ids are not among the
            // variable or port ids collected for the cached model.
            return needsPatching;
        }

        /// <summary>
        /// The FilterSubmodelEntities.
        /// </summary>
        /// <param name="entities">The entities<see cref="IEnumerable{string}"/>.</param>
        /// <param name="filteredEntities">The filteredEntities<see cref="ICollection{string}"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool FilterSubmodelEntities(IEnumerable<string> entities, ICollection<string> filteredEntities)
        {
            bool needsPatching = false;
            IEnumerable<long> variables = new List<long>();
            IEnumerable<long> ports = new List<long>();

            // Variable ids are collected only when some property is requested and DataType is
            // ModelHierarchyMainFlowSheet or ModelHierarchy.
            if (this.PropertiesToInclude.Any())
            {
                if (this.DataType.Equals("ModelHierarchyMainFlowSheet", StringComparison.Ordinal) || this.DataType.Equals("ModelHierarchy", StringComparison.Ordinal))
                {
                    needsPatching = true;
                    variables = this.cachedModel.VariablesRecursive.Select(a => a.ObjectId);
                }
            }

            // Port ids are collected whenever "SpecifiedOverridden" is not requested, which also
            // forces patching. Example: an empty PropertiesToInclude gives ports only and always
            // returns true.
            if (!this.PropertiesToInclude.Any(a => a.Equals("SpecifiedOverridden", StringComparison.Ordinal)))
            {
                if (!needsPatching)
                {
                    needsPatching = true;
                }

                ports = this.cachedModel.AllPortInstancesRecursive.Select(a => a.ObjectId);
            }

            if (needsPatching)
            {
                // Example: variables {5} and ports {9} with entities "5", "7" and "9" put only "7"
                // into filteredEntities.
                var includedEntities = variables.Concat(ports).ToHashSet();
                foreach (string entity in entities)
                {
                    // Every key must parse as a 64-bit integer: Convert.ToInt64 throws
                    // FormatException for non-numeric text and OverflowException for values out of
                    // range.
                    if (!includedEntities.Contains(Convert.ToInt64(entity, CultureInfo.InvariantCulture)))
                    {
                        filteredEntities.Add(entity);
                    }
                }
            }

            return needsPatching;
        }

        /// <summary>
        /// The FilterNoSubmodelEntities.
        /// </summary>
        /// <param name="entities">The entities<see cref="IEnumerable{string}"/>.</param>
        /// <param name="filteredEntities">The filteredEntities<see cref="ICollection{string}"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool FilterNoSubmodelEntities(IEnumerable<string> entities, ICollection<string> filteredEntities)
        {
            bool needsPatching = false;

            // Only ModelHierarchy_NoSubModel is filtered here, against the cached model's direct
            // ports. Port keys are dropped and the remaining keys go to filteredEntities, with the
            // same parse rule as above.
            if (this.DataType.Equals("ModelHierarchy_NoSubModel", StringComparison.Ordinal))
            {
                needsPatching = true;

                var ports = this.cachedModel.GetPorts().Select(a => a.ObjectId).ToHashSet();
                foreach (string entity in entities)
                {
                    if (!ports.Contains(Convert.ToInt64(entity, CultureInfo.InvariantCulture)))
                    {
                        filteredEntities.Add(entity);
                    }
                }
            }

            return needsPatching;
        }

        void ISimulationFilterInfo.UpdateObjectQueryStructure(Structure structure, bool overrideImmutability)
        {
            // The explicit interface member forwards to the public method, so calls through the
            // interface keep the same Reduced rule.
            this.UpdateObjectQueryStructure(structure, overrideImmutability);
        }
    }
}
