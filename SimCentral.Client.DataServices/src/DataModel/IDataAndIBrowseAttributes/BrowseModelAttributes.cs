/*
 * Routes browse entity changes for a model to handlers chosen by each entity's "ItemType". The
 * constructor builds two lazily filled dictionaries keyed by each handler's RelatedType: one for
 * flowsheet handlers, and one for model handlers that also holds the built-in submodel, flowsheet
 * and variable handlers. SetupMonitorForModel registers and starts a monitor whose
 * CollectionChanged events come back through EntitiesCollectionChanged. That method dispatches
 * adds, removes and replaces, then always clears the loading flag, resets the queue length and
 * signals the model as loaded. Adds are batched: each run of one item type is bracketed by
 * RangePreAdd and RangeCommit on handlers that support range adds.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Linq;
using Ixvoto.Utilities.IBrowse;
using Ixvoto.Utilities.Logging;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.Extensions;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <inheritdoc />
    /// <summary>
    /// IBrowse Model attributes handler
    /// </summary>
    internal class BrowseModelAttributes : IBrowseModelAttributes
    {
        /// <inheritdoc />
        public IBrowseFlowsheetAttributes BrowseFlowsheetAttributes { get; private set; }

        /// <inheritdoc />
        public IBrowseSubModelAttributes BrowseSubModelAttributes { get; }

        /// <summary>
        /// Keyed by item type and always checked before ModelTypeHandler, so a type present in both
        /// goes to the flowsheet handler.
        /// </summary>
        protected readonly Lazy<IDictionary<string, IBrowseTypeAttributes<IFlowsheet>>> FlowsheetTypeHandler;
        protected readonly Lazy<IDictionary<string, IBrowseTypeAttributes<IModel>>> ModelTypeHandler;
        private readonly IBrowseVariableAttributes browseVariableAttributes;
        private readonly IBrowseItemQueueManager browseItemQueueManager;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BrowseModelAttributes(
            IEnumerable<Lazy<IBrowseTypeAttributes<IFlowsheet>, IBrowseTypeAttributesMetataData>> flowsheetExtensions,
            IEnumerable<Lazy<IBrowseTypeAttributes<IModel>, IBrowseTypeAttributesMetataData>> modelExtensions,
            IBrowseVariableAttributes browseVariableAttributes,
            IBrowseItemQueueManager browseItemQueueManager)
        {
            this.browseVariableAttributes = browseVariableAttributes;
            this.browseItemQueueManager = browseItemQueueManager;
            
            BrowseFlowsheetAttributes = new BrowseFlowsheetAttributes(this);
            BrowseSubModelAttributes = new BrowseSubModelAttributes();

            // The built-in handlers are appended after the imported ones. Each RelatedType must be
            // unique across both sets, because ToDictionary throws on a duplicate key when the
            // dictionary is first built.
            modelExtensions = modelExtensions.Concat(new[]
            {
                new Lazy<IBrowseTypeAttributes<IModel>, IBrowseTypeAttributesMetataData>(
                    () => BrowseSubModelAttributes,
                    new BrowseTypeAttributesAttribute("Model", typeof(IBrowseTypeAttributes<IModel>))),

                new Lazy<IBrowseTypeAttributes<IModel>, IBrowseTypeAttributesMetataData>(
                    () => BrowseFlowsheetAttributes,
                    new BrowseTypeAttributesAttribute("Flowsheet", typeof(IBrowseTypeAttributes<IModel>))),

                new Lazy<IBrowseTypeAttributes<IModel>, IBrowseTypeAttributesMetataData>(
                    () => this.browseVariableAttributes,
                    new BrowseTypeAttributesAttribute("Variable", typeof(IBrowseTypeAttributes<IModel>)))
            });


            // Both dictionaries are built on their first lookup, so the imported Lazy handlers are
            // created then rather than during construction.
            FlowsheetTypeHandler = new Lazy<IDictionary<string, IBrowseTypeAttributes<IFlowsheet>>>(
                () => flowsheetExtensions.ToDictionary(a => a.Metadata.RelatedType, a => a.Value));
            ModelTypeHandler = new Lazy<IDictionary<string, IBrowseTypeAttributes<IModel>>>(
                () => modelExtensions.ToDictionary(a => a.Metadata.RelatedType, a => a.Value));
        }


        /// <inheritdoc />
        public void EntitiesCollectionChanged(IBrowseMonitors monitorType, IModel model, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // The finally block runs even when processing throws, so the loading flag, queue
            // length and loaded signal are handled either way.
            try
            {
                PerformAction(monitorType, (IInternalModel)model, notifyCollectionChangedEventArgs);
            }
            finally
            {
                // The loading flag is cleared before the queue length is reset and the model is
                // signalled as loaded.
                if (model.Sim != null)
                {
                    model.Sim.IsLoading = false;
                }

                browseItemQueueManager.ResetMessageQueueLength(model, notifyCollectionChangedEventArgs, monitorType);
                // When there is no client data access or no callbacks, the loaded signal is
                // skipped.
                ServerFactory.ClientDataAccess?.ClientCallbacks?.SignalModelLoaded(model);
            }
        }

        /// <summary>
        /// Method to perform action.
        /// </summary>
        /// <param name="monitorType">The current monitor type.</param>
        /// <param name="model">The inernal model.</param>
        /// <param name="notifyCollectionChangedEventArgs">The collection changes event arguments.</param>
        private void PerformAction(IBrowseMonitors monitorType, IInternalModel model, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Move and Reset actions match no case and are ignored, though the caller's finally
            // block still runs.
            switch (notifyCollectionChangedEventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Each action is timed in a diagnostic block named after the model.
                    using (_ = LogUtilities.DiagCommunication.Measure.Block(model.Name, "NotifyCollectionChangedAction.Add"))
                    {
                        PerformAddAction(monitorType, model, notifyCollectionChangedEventArgs);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    using (_ = LogUtilities.DiagCommunication.Measure.Block(model.Name, "NotifyCollectionChangedAction.Remove"))
                    {
                        PerformRemoveAction(model, notifyCollectionChangedEventArgs);
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                    using (_ = LogUtilities.DiagCommunication.Measure.Block(model.Name, "NotifyCollectionChangedAction.Replace"))
                    {                        
                        PerformUpdateAction(monitorType, model, notifyCollectionChangedEventArgs);
                    }
                    break;
            }
        }

        /// <summary>
        /// Method to peform update action.
        /// </summary>
        /// <param name="monitorType">The current monitor type.</param>
        /// <param name="model">The current model.</param>
        /// <param name="notifyCollectionChangedEventArgs">The collection changes event arguments.</param>
        private void PerformUpdateAction(IBrowseMonitors monitorType, IModel model, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            var parser = new EntityParser();

            // One parser is reused and re-filled for each new item.
            foreach (EntityInfo newItem in notifyCollectionChangedEventArgs.NewItems)
            {
                parser.Parse(newItem);
                UpdateObject(model, parser);
            }

            SelectedOnCreate.DisableFor(model.Sim);

            // As after an add: the values the updates asked for (a reference's new name after a rename) are monitored.
            SetupIDataForModel(model, monitorType);
        }

        /// <summary>
        /// Method to perform add action.
        /// </summary>
        /// <param name="monitorType">The current monitor type.</param>
        /// <param name="model">The current model.</param>
        /// <param name="notifyCollectionChangedEventArgs">The collection changes event arguments.</param>
        private void PerformAddAction(IBrowseMonitors monitorType, IInternalModel model, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // The state is set to Done only after every item, the final commit and the cache
            // clears have completed.
            model.SetState(ModelUpdateState.InProgress);

            var parser = new EntityParser();
            // Example trace for item types A, A, B: the first A commits the start value and
            // pre-adds A; the second A makes no range call; B commits A and pre-adds B; the call
            // after the loop commits B.
            string lastItemType = string.Empty;
            foreach (EntityInfo newItem in notifyCollectionChangedEventArgs.NewItems)
            {
                parser.Parse(newItem);
                lastItemType = AddObject(model, parser, lastItemType);
            }

            // AddObject never closes the last run itself, so it is committed here.
            RangeCommit(lastItemType, model);
            // The lookup caches are cleared after the adds, so later lookups do not use entries
            // built before the new items arrived.
            model.VarLookupCache.Clear();
            model.ParamLookupCache.Clear();

            SelectedOnCreate.DisableFor(model.Sim);

            model.SetState(ModelUpdateState.Done);

            SetupIDataForModel(model, monitorType);
        }

        /// <summary>
        /// Method to start IData value monitoring for the model's monitor of the given type, if there is one.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="monitorType"></param>
        public void SetupIDataForModel(IModel model, IBrowseMonitors monitorType)
        {
            // Only the primary monitor for the type is consulted; a secondary monitor does not
            // trigger value monitoring here.
            var monitor = model.Monitoring.GetMonitorForType(monitorType);
            if (monitor != null)
            {
                model.Sim.ContainerMonitoring.DataModelAttributes.MonitorObjectValues(monitor.MonitorId, monitor.IncludeSubModel);
            }
        }

        /// <summary>
        /// Method to perform remove action.
        /// </summary>
        /// <param name="model">The current model.</param>
        /// <param name="notifyCollectionChangedEventArgs">The collection changes event arguments.</param>
        private void PerformRemoveAction(IModel model, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {            
            // Removes hold BrowseItemAttributes.SyncRoot for the whole batch; adds and updates in
            // this class do not take that lock.
            lock (BrowseItemAttributes.SyncRoot)
            {
                var parser = new EntityParser();
                foreach (EntityInfo oldItem in notifyCollectionChangedEventArgs.OldItems)
                {
                    parser.Parse(oldItem);
                    RemoveObject(model, parser);
                }
            }
        }

        /// <inheritdoc />
        public void RemoveObject(IModel parentModel, EntityParser entityParser)
        {
            // An item type with no handler in either dictionary is ignored without error.
            var itemType = entityParser.GetPropertyValue<string>("ItemType");
            if (FlowsheetTypeHandler.Value.TryGetValue(itemType, out var flowsheetAttributes))
            {
                // The parent is cast to IFlowsheet, so a flowsheet item type under a model that is
                // not a flowsheet throws InvalidCastException.
                flowsheetAttributes.RemoveObject((IFlowsheet)parentModel, entityParser);
            } 
            else if (ModelTypeHandler.Value.TryGetValue(itemType, out var modelAttributes))
            {
                modelAttributes.RemoveObject(parentModel, entityParser);
            }
        }

        /// <inheritdoc />
        public void UpdateObject(IModel model, EntityParser entityParser)
        {
            var itemType = entityParser.GetPropertyValue<string>("ItemType");
            if (FlowsheetTypeHandler.Value.TryGetValue(itemType, out var flowsheetAttributes))
            {
                flowsheetAttributes.UpdateObject((IFlowsheet)model, entityParser);
            }
            else if (ModelTypeHandler.Value.TryGetValue(itemType, out var modelAttributes))
            {
                modelAttributes.UpdateObject(model, entityParser);
            }
        }

        /// <inheritdoc />
        public string AddObject(IModel parentModel, EntityParser entityParser, string previousType)
        {
            var itemType = entityParser.GetPropertyValue<string>("ItemType");
            // A change of type closes the previous run and opens the new one before the item is
            // added, so range handlers see PreAdd, then their adds, then CommitAdd.
            if (previousType != itemType)
            {
                RangeCommit(previousType, parentModel);
                RangePreAdd(itemType, parentModel);
            }

            if (FlowsheetTypeHandler.Value.TryGetValue(itemType, out var flowsheetAttributes))
            {
                flowsheetAttributes.AddObject((IFlowsheet)parentModel, entityParser);
            }
            else if (ModelTypeHandler.Value.TryGetValue(itemType, out var modelAttributes))
            {
                modelAttributes.AddObject(parentModel, entityParser);
            }

            // The returned type becomes previousType for the next item, which is how
            // PerformAddAction tracks runs.
            return itemType;
        }


        /// <inheritdoc />
        public void SetupMonitorForModel(IMonitoringService monitoringService, IModel model, IBrowseMonitors datatype, bool includeSubModel)
        {
            // Flowsheets cannot take a monitor here and are rejected with ArgumentException.
            if (model is IFlowsheet)
            {
                throw new ArgumentException(@"Cannot register monitor for flowsheet", nameof(model));
            }

            // If a monitor for this type is already registered, nothing happens: no second monitor
            // and no new subscriptions.
            if (model.Monitoring.HasMonitorForType(datatype))
            {
                return;
            }

            BrowseItemAttributes.SetBusyCursor();
            var viewModelMonitor = BrowseItemAttributes.SetupIBrowseMonitor(model, datatype, model.ObjectId);
            viewModelMonitor.IncludeSubModel = includeSubModel;
            SetupIBrowseMonitor(viewModelMonitor, model, datatype);
            var dataItemAttributes = model.Sim.ContainerMonitoring.DataModelAttributes;
            // The subscription uses the simulation's shared data model attributes and the
            // simulation's id, not the model's own.
            SubscribeIDataForModelAndChildren(monitoringService, model, dataItemAttributes, model.Sim.ObjectId, datatype, includeSubModel);
        }

        /// <summary>
        /// Method to register IData monitoring for model.
        /// </summary>
        /// <param name="monitoringService"></param>
        /// <param name="model"></param>
        /// <param name="dataItemAttributes"></param>
        /// <param name="simulationId"></param>
        /// <param name="dataType"></param>
        /// <param name="includeSubModel"></param>
        public static void SubscribeIDataForModelAndChildren(IMonitoringService monitoringService, IModel model, IDataItemAttributes dataItemAttributes, long simulationId, IBrowseMonitors dataType, bool includeSubModel = true)
        {
            // Submodels are handled depth-first before the model itself. The recursive call leaves
            // includeSubModel at its default of true, so the whole subtree below is visited.
            if (includeSubModel)
            {
                foreach (var subModel in model.Submodels)
                {
                    SubscribeIDataForModelAndChildren(monitoringService, subModel, dataItemAttributes, simulationId, dataType);
                }
            }

            // A model that already has any subscription skips its own variables and parameters,
            // though its submodels were handled above.
            if (model.Monitoring.GetTotalSubscriptionCount() > 0)
            {
                return;
            }

            // we setup child obj data monitoring
            foreach (var item in model.Variables)
            {
                // Scalar variables and parameters are skipped; only non-scalar items get a
                // per-object monitor.
                if (item.IsScalar)
                {
                    continue;
                }
                monitoringService.GenericSetupMonitorForObject(item, dataType);
            }
            foreach (var item in model.Parameters)
            {
                if (item.IsScalar)
                {
                    continue;
                }
                monitoringService.GenericSetupMonitorForObject(item, dataType);
            }
        }

        /// <summary>
        /// Method to register monitor with I/Browse.
        /// </summary>
        /// <param name="viewModelMonitor"></param>
        /// <param name="model"></param>
        /// <param name="dataType"></param>
        public void SetupIBrowseMonitor(IInternalMonitor viewModelMonitor, IModel model, IBrowseMonitors dataType)
        {
            // The monitor is registered before it is started, so the type lookup in
            // ResetMessageQueueLength can find it when its events arrive.
            model.Monitoring.RegisterMonitor(viewModelMonitor, dataType);
            // Every change to the monitor's entity collection is routed back through
            // EntitiesCollectionChanged with this model and type.
            viewModelMonitor.Entities.CollectionChanged += (_, args) =>
                EntitiesCollectionChanged(dataType, model, args);
            viewModelMonitor.Start(model.Name);
        }

        /// <summary>
        /// Method to commit range processing.
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="commitModel"></param>
        internal void RangeCommit(string itemType, IModel commitModel)
        {
            // A range-capable flowsheet handler is used and the method returns. Otherwise a
            // range-capable model handler is used, and handlers without range support receive no
            // commit.
            if (FlowsheetTypeHandler.Value.TryGetValue(itemType, out var flowsheetAttributes)) 
            {
                if (flowsheetAttributes is IBrowseTypeRangeAttributes<IFlowsheet> rangeFlowsheetAttr) 
                {
                    rangeFlowsheetAttr.CommitAdd((IFlowsheet)commitModel);
                    return;
                }
            }

            if (ModelTypeHandler.Value.TryGetValue(itemType, out var modelAttributes)) 
            {
                if (modelAttributes is IBrowseTypeRangeAttributes<IModel> rangeModelAttr)
                {
                    rangeModelAttr.CommitAdd(commitModel);
                }
            }
        }

        /// <summary>
        /// Method to pre add processing.
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="commitModel"></param>
        internal void RangePreAdd(string itemType, IModel commitModel)
        {
            // Uses the same order as RangeCommit: a range-capable flowsheet handler first, then a
            // range-capable model handler.
            if (FlowsheetTypeHandler.Value.TryGetValue(itemType, out var flowsheetAttributes))
            {
                if (flowsheetAttributes is IBrowseTypeRangeAttributes<IFlowsheet> rangeFlowsheetAttr)
                {
                    rangeFlowsheetAttr.PreAdd((IFlowsheet)commitModel);
                    return;
                }
            }

            if (ModelTypeHandler.Value.TryGetValue(itemType, out var modelAttributes))
            {
                if (modelAttributes is IBrowseTypeRangeAttributes<IModel> rangeModelAttr)
                {
                    rangeModelAttr.PreAdd(commitModel);
                }
            }
        }
    }
}
