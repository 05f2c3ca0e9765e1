/*
 * Keeps a property-inspector grid of variable rows in step with one model's variables, showing
 * only those that pass the favorite and specified-overridden filters. Each variable's
 * PropertyChanged is hooked, so changes to filter-related properties add or remove its row, and
 * changes to error or solved state recompute the badge summary. A dictionary keyed by ObjectId
 * tracks the rows alongside the observable collection. While a root reload runs, the bound
 * collection reports as empty, and afterwards badges are recomputed and published on the message
 * bus. Dispose sets a flag that makes later reload calls return at once, then runs CleanUp.
 */
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Variables;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.ViewModel.PropertyInspector;

using System.Threading.Tasks;

using Ixvoto.Utilities.ViewModel;

using Ixvoto.Utilities.Messaging;

namespace SimCentral.Client.ViewModel.PropertyInspector
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class VariableInspectorViewModel : InspectorViewModelBase<VariableViewModel>, IDisposable
    {
        /// <summary>
        /// Row count at which badge scanning moves from a plain loop to Parallel.For on a task
        /// runner. With 499 rows the loop runs inline, and with 500 it runs in parallel.
        /// </summary>
        public const int MaxVariablesToRunAsync = 500;

        /// <summary>
        /// True while ReloadGridFromRootModel runs, which makes VariableViewModels return
        /// EmptyCollection instead of the rows being rebuilt.
        /// </summary>
        bool isReloading;

        [ImportingConstructor]
        public VariableInspectorViewModel(IClientDataModel dataModel, IMessageBus eventAggregator, IMonitoringService monitoringService, IDispatcherInvoke dispatcher)
            : base(dataModel, eventAggregator, monitoringService, dispatcher)
        {
        }

        public System.Collections.ObjectModel.ObservableCollection<VariableViewModel> VariableViewModels
        {
            get
            {
                // The view sees no rows while a reload is rebuilding ItemViewModels.
                return isReloading ? EmptyCollection : ItemViewModels;
            }
        }

      
        /// <summary>
        /// Set from filter events. It is also passed to each new VariableViewModel and copied onto
        /// existing non-scalar rows.
        /// </summary>
        public bool IsSpecifiedOverriddenEnabled { get; set; }
        

        public override void ReloadGridFromModelAsync()
        {
            // Once Dispose has begun, reloads are ignored.
            if (isDisposing)
            {
                return;
            }

            base.ReloadGridFromModelAsync();
        }

       

        public override void ReloadGridFromRootModel()
        {
            if (isDisposing)
            {
                return;
            }

            try
            {
                // The property change is raised only when the flag actually flips. The finally
                // block always clears the flag, notifies again and starts a badge refresh, even if
                // the base reload throws.
                if (!isReloading)
                {
                    isReloading = true;
                    OnPropertyChanged("VariableViewModels");
                }
                base.ReloadGridFromRootModel();

            }
            finally
            {
                isReloading = false;
                OnPropertyChanged("VariableViewModels");
                _ = TriggerRefreshingBadges();
            }
        }

        protected override void CleanUpItemViewModels()
        {
            // Each row's CleanupCalled hook is dropped before the row is cleaned. Then the
            // collection and its tracking dictionary are cleared together.
            foreach (KeyValuePair<long, VariableViewModel> item in ItemViewModelsTrackDictionary)
            {
                item.Value.Variable.CleanupCalled -= SimObjectOnCleanupCalled;
                item.Value.CleanUp();
            }
            ItemViewModels.Clear(ItemViewModelsTrackDictionary);
        }

       

        protected override void ExtractAndCreateGridItems(IModel currentModel)
        {
            // Every variable gets its PropertyChanged hook, even when filtered out. That way a
            // later favorite or override change can bring it back, which is also why rejected
            // variables are removed with keepMonitoring set to true.
            foreach (IVariable item in currentModel.Variables)
            {
                RegisterVariablePropertyChange(item);

                if (MatchingFilter(item))
                {
                    AddVariableAndVariableElements(item);
                }
                else
                {
                    RemoveVariable(item, keepMonitoring: true);
                }
            }
        }

       

        protected override void AttachCollectionChangedEventsToItemCollection(IModel parentModel)
        {

            foreach (IVariable variable in parentModel.Variables)
            {
                variable.CleanupCalled += SimObjectOnCleanupCalled;
            }
            // Adds and removes in the model's variable list arrive through
            // GridDataItemCollectionChanged.
            parentModel.Variables.CollectionChanged += GridDataItemCollectionChanged;

        }

       

        protected override void DetachCollectionChangedEventsToItemCollection(IModel parentModel)
        {
            // This also drops the PropertyChanged hook, which RegisterVariablePropertyChange adds
            // rather than the attach method.
            parentModel.Variables.CollectionChanged -= GridDataItemCollectionChanged;
            foreach (IVariable variable in parentModel.Variables)
            {
                variable.CleanupCalled -= SimObjectOnCleanupCalled;

                variable.PropertyChanged -= MonitorFilterAndErrorRelatedProperties;
            }

        }

        protected override void RemoveItem(ISimObject item)
        {
            // A variable removed from the model is no longer watched for property changes.
            RemoveVariable(item, keepMonitoring: false);
        }

        protected override (long, VariableViewModel)? CreateViewModel(ISimObject item)
        {
            // Returns null for non-variables, when no model is loaded, when the filter rejects the
            // variable, or when a row already exists outside Building. While Building, a new row
            // is created even if one is tracked.
            if(!(item is IVariable variable && Model != null))
            {
                return null;
            }

            RegisterVariablePropertyChange(variable);

            if (MatchingFilter(variable) && (Model.State == ModelUpdateState.Building || GetExistingVariableViewModel(variable) == null ))
            {
                return CreateVariableViewModel(variable);
            }

            return null;
        }

        public override void CleanUp()
        {
            try
            {
                // Takes the ReloadingGrid lock around both the row cleanup and the base cleanup.
                lock (ReloadingGrid)
                {
                    CleanUpItemViewModels();

                    base.CleanUp();
                }
            }
            finally
            {
                LogUtilities.LogInfo("VVM CleanUp complete");
            }
        }

        

        #region OverRidden Methods

        protected override void OnFilterChanged(FilterChangedEventArguments args)
        {
            // Fix to handle stale FilterChanged events
            if (Model != null && Model.PrimaryKey != args.ModelPrimaryKey)
                return;

            // Both flags are stored before the query structure changes, because MatchingFilter and
            // CanAddInFavoriteList read them during the reload below.
            IsFavoriteEnabled = args.IsFavoriteEnabled;
            IsSpecifiedOverriddenEnabled = args.IsSpecifiedOverridden;

            // Turning on the specified-overridden filter switches the query to the structure that
            // includes sim-level variables.
            UpdateObjectQueryStructure(IsSpecifiedOverriddenEnabled ? Structure.ModelAndSimWithVariables : Structure.ModelWithVariables, false);   

            //Reloading Grid in order to make changes in the view
            if (Model != null)
            {
                // Rebuilds the rows under the new filter flags, then recomputes badges without
                // awaiting.
                LoadGridItems(Model);
                _ = TriggerRefreshingBadges();
            }
        }

        protected override void OnPreferenceChanged(PreferencesChangedEventArguments args)
        {
            base.OnPreferenceChanged(args);
            // Iterates VariableViewModels, which is empty during a root reload, so rows being
            // rebuilt then get no preference update here.
            foreach (var variableViewModel in VariableViewModels)
            {
                variableViewModel.ProcessPreferenceChanged(args);
            }
        }
        #endregion

        #region Private/Internal Methods

        private void AddOrRemoveVariable(Variable updatedVariable)
        {
            // A row is added only if none exists. A variable that no longer matches loses its row
            // but stays monitored.
            if (MatchingFilter(updatedVariable))
            {
                if (GetExistingVariableViewModel(updatedVariable) == null )
                {
                    this.AddVariableViewModel(updatedVariable);
                }
            }
            else
            {
                RemoveVariable(updatedVariable, keepMonitoring: true);
            }
        }

        private void MonitorFilterAndErrorRelatedProperties(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(Model == null)
            {
                return;
            }
            Variable updatedVariable = (Variable)sender;
            // Filter and badge updates happen only while the model is neither Building nor Resetting;
            // changes during those states are ignored here.
            if ( Model.State is not (ModelUpdateState.Building or ModelUpdateState.Resetting) )
            {
                // These properties can change filter membership, so the row is re-evaluated before
                // badges. Error type and solved status affect only badges.
                if (e.PropertyName is "IsFavorite"
                    || e.PropertyName is "IsSpecifiedOverridden"
                    || e.PropertyName is "IsSpecifiedOverriddenDirectly"
                    || e.PropertyName is "SpecSet")
                {
                    AddOrRemoveVariable(updatedVariable);
                    _ = TriggerRefreshingBadges();
                }
                else if (e.PropertyName is "ErrorType" || e.PropertyName == "SolvedStatus")
                {
                    _ = TriggerRefreshingBadges();
                }
            }
        }

        internal bool MatchingFilter(IVariable variable)
        {
            // Filters
            return (!(IsFavoriteEnabled) || CanAddInFavoriteList(variable))
                && (!(IsSpecifiedOverriddenEnabled) || CanAddInSpecifiedOverriddenList(variable))
                ;
        }

        private static bool CanAddInSpecifiedOverriddenList(IVariable variable)
        {
            // Excludes orphans, variables owned by connector instances and any with a negative
            // SpecSet.
            return !variable.IsOrphan
                && variable.IsSpecifiedOverriddenDirectly 
                && !(variable.Owner is IConnectorInstance)
                && (variable.SpecSet >= 0);
        }

        private bool CanAddInFavoriteList(IVariable variable)
        {
            // Connector-instance variables are excluded from favorites only when the model's owner
            // is a simulation.
            bool isFavorite = variable.IsFavorite 
                              && (!(Model.Owner is ISimulation) || !(variable.Owner is IConnectorInstance));
            
            // To cover the scenario when 'favorite list' and 'specified overridden' filters are enabled
            if (IsSpecifiedOverriddenEnabled)
            {
                isFavorite &= variable.IsSpecifiedOverriddenDirectly;
            }

            return isFavorite;
        }

        private void RemoveVariable(ISimObject variable, bool keepMonitoring)
        {
            // With keepMonitoring false, the hook is dropped so the variable stops affecting the
            // grid. A tracked row is marked IsRemoved, cleaned up and removed from both collection
            // and dictionary by ObjectId.
            VariableViewModel updatedVariableViewModel = GetExistingVariableViewModel(variable);

            if(!keepMonitoring)
            {
                variable.PropertyChanged -= MonitorFilterAndErrorRelatedProperties;
            }

            if (updatedVariableViewModel != null)
            {
                updatedVariableViewModel.IsRemoved = true;
                updatedVariableViewModel.CleanUp();
                ItemViewModels.Remove(ItemViewModelsTrackDictionary, variable.ObjectId);
            }
        }

        private VariableViewModel GetExistingVariableViewModel(ISimObject variable)
        {
            return ItemViewModelsTrackDictionary.TryGetValue(variable.ObjectId, out VariableViewModel variableViewModel) ? variableViewModel : null;
        }

        private void AddVariableAndVariableElements(IVariable variable)
        {
            var existingViewModel = GetExistingVariableViewModel(variable);
            if (existingViewModel == null )
            {
                AddVariableViewModel(variable);
            }
            else
            {
                // For an existing row, only non-scalar variables get the current override flag.
                // Scalar rows are left unchanged.
                if (!variable.IsScalar)
                {
                    existingViewModel.IsSpecifiedOverriddenEnabled = IsSpecifiedOverriddenEnabled;
                }
            }
        }

        private void RegisterVariablePropertyChange(IVariable variable)
        {
            // Removing before adding leaves a single subscription, even though
            // ExtractAndCreateGridItems and CreateViewModel both call this for the same variable.
            variable.PropertyChanged -= MonitorFilterAndErrorRelatedProperties;
            variable.PropertyChanged += MonitorFilterAndErrorRelatedProperties;
        }

        /// <summary>
        /// Updates the badge status of the variables shown in the grid and publishes the refresh badge event for other inspectors.
        /// </summary>
        internal async Task TriggerRefreshingBadges(IUpdateBadgesRunner taskRunner = null)
        {
            // With no collection there is nothing to scan and nothing is published.
            if(ItemViewModels == null)
            {
                return;
            }
            // Flags start false and are only ever set to true, so scanning can stop once all three
            // are set.
            RefreshBadgesEventArguments badgesArguments = new RefreshBadgesEventArguments
            {
                IsVariablesInputError = false,
                IsVariablesInputWarning = false,
                IsVariablesNotSolved = false,
                ModelObjectId = Model.ObjectId,
            };

            // Below the threshold, rows are scanned in order on the calling thread.
            if (ItemViewModels.Count < MaxVariablesToRunAsync)
            {
                for (int i = 0; i < ItemViewModels.Count; i++)
                {
                    if (badgesArguments.IsVariablesInputError && badgesArguments.IsVariablesInputWarning && badgesArguments.IsVariablesNotSolved)
                    {
                        break;
                    }
                    UpdateVariableBadgeStatus(ItemViewModels[i], badgesArguments);
                }
            }
            else
            {
                if(taskRunner == null)
                {
                    // Default runner used when none is passed.
                    taskRunner = new UpdateBadgesRunner();
                }
                // The rows are copied into a list so the parallel loop reads a snapshot rather
                // than the live collection.
                var items = new List<VariableViewModel>(ItemViewModels);
                await taskRunner.RunAsync(() => {
                Parallel.For(0, items.Count, (i, state) =>
                {   
                    if (badgesArguments.IsVariablesInputError && badgesArguments.IsVariablesInputWarning && badgesArguments.IsVariablesNotSolved)
                    {
                        // state.Stop prevents further iterations from starting once all three
                        // flags are true.
                        state.Stop();
                        return;
                    }
                    UpdateVariableBadgeStatus(items[i], badgesArguments);
                });
                }).ConfigureAwait(true);
            }
            // Published after every scan path, tagged with the model's ObjectId, even when no flag
            // was set.
            EventAggregator?.Publish(badgesArguments);
        }

        private void UpdateVariableBadgeStatus(VariableViewModel item, RefreshBadgesEventArguments badgesArguments)
        {
            // Null rows are skipped.
            if (item == null)
            {
                return;
            }

            // Input Error or Warning as they are mutually exclusive
            ModelErrorType badgeStatus = item.ErrorType;
            if (!badgesArguments.IsVariablesInputError)
            {
                // A flag is set once any row matches. For example, rows with Warning, then Error,
                // then not solved leave all three true after the third row.
                badgesArguments.IsVariablesInputError |= badgeStatus == ModelErrorType.Error;
            }
            if (!badgesArguments.IsVariablesInputWarning)
            {
                badgesArguments.IsVariablesInputWarning |= badgeStatus == ModelErrorType.Warning;
            }

            // Not Solved or Solved
            if (!badgesArguments.IsVariablesNotSolved)
            {
                badgesArguments.IsVariablesNotSolved |= item.IsNotSolved;
            }
        }



        #endregion


        public void PopulateVariables(IModel newModel)
        {
            // Delegates to the base PopulateItem for the given model.
            PopulateItem(newModel);
        }
        #region Adding devices and properties
        public void AddVariableViewModel(IVariable variable)
        {
            // A variable whose ObjectId is already tracked is ignored.
            if (!ItemViewModelsTrackDictionary.ContainsKey(variable.ObjectId))
            {
                ItemViewModels.Add(ItemViewModelsTrackDictionary, CreateVariableViewModel(variable));
            }
        }

        private (long key, VariableViewModel variableViewModel) CreateVariableViewModel(IVariable variable)
        {
            // The row is keyed by the variable's ObjectId, and the current override flag is
            // captured when the row is created.
            return (key: variable.ObjectId,
                variableViewModel: new VariableViewModel(variable, ClientDataModel, MonitoringService, IsSpecifiedOverriddenEnabled));
        }
        #endregion
        #region Disposing methods.

        /// <summary>
        /// Set once by Dispose and checked at the start of both reload methods.
        /// </summary>
        bool isDisposing;
        public void Dispose()
        {
            // The flag is set before CleanUp, so any reload attempted during cleanup returns at
            // once.
            isDisposing = true;
            CleanUp();
        }
        #endregion

    }

    /// <summary>
    /// Runs the badge scan on the thread pool through Task.Run. Another IUpdateBadgesRunner can be
    /// passed to TriggerRefreshingBadges instead.
    /// </summary>
    public class UpdateBadgesRunner : IUpdateBadgesRunner
    {
        public Task RunAsync(Action action)
        {
            return Task.Run(action);
        }
    }
}
