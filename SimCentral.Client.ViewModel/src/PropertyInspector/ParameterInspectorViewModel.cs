namespace SimCentral.Client.ViewModel.PropertyInspector
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using Ixvoto.Utilities.Messaging;
    using Ixvoto.Utilities.Utilities;
    using Ixvoto.Utilities.ViewModel;
    using Ixvoto.Utilities.ViewModel.PropertyInspector;
    using SimCentral.Client.DataServices.DataModel.Instances;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.Utilities;
    using SimCentral.Client.ViewModel.Parameters;

    /// <summary>
    /// Handles the Parameter Inspector.
    /// </summary>
    [Export]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class ParameterInspectorViewModel :
        InspectorViewModelBase<ParameterViewModel>
    {
        /// <summary>
        /// While true, FilteredParameterViewModels hands the grid an empty collection so it does
        /// not bind to items being rebuilt.
        /// </summary>
        private bool isReloading;

        private readonly ObservableCollection<ParameterViewModel> favoriteParameterViewModels =
            new ObservableCollection<ParameterViewModel>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterInspectorViewModel" /> class.
        /// </summary>
        /// <param name="dataModel">Instance of the client data model.</param>
        /// <param name="eventAggregator">Message broker.</param>
        /// <param name="monitoringService">Monitoring Service.</param>
        /// <param name="dispatcher">Dispatcher service.</param>
        [ImportingConstructor]
        public ParameterInspectorViewModel(
            IClientDataModel dataModel,
            IMessageBus eventAggregator,
            IMonitoringService monitoringService,
            IDispatcherInvoke dispatcher) :
                base(dataModel, eventAggregator, monitoringService, dispatcher)
        {
            // Keeps the favourites list in step with every add, remove and reset of the item
            // collection; detached again in FavoritesCleanUp.
            this.ItemViewModels.CollectionChanged += this.ParameterViewModelsCollectionChanged;
        }

        /// <summary>
        /// Gets the FilteredParameterViewModels ObervableCollection.
        /// </summary>
        public ObservableCollection<ParameterViewModel> FilteredParameterViewModels
        {
            get
            {
                if (this.isReloading)
                {
                    // Checked before the favourites flag so a reload always shows an empty grid,
                    // whatever filter is on.
                    return EmptyCollection;
                }

                if (this.IsFavoriteEnabled)
                {
                    return this.favoriteParameterViewModels;
                }

                return this.ItemViewModels;
            }
        }

        /// <summary>
        /// Perform clean-up operations.
        /// </summary>
        public override void CleanUp()
        {
            // Cleanup runs under the same lock used while the grid reloads, so item and favourite
            // collections are not torn down mid-reload.
            lock (this.ReloadingGrid)
            {
                // Favourites go first: clearing them and detaching the handler before items are
                // cleared keeps the Reset from touching the favourites list again.
                this.FavoritesCleanUp();

                this.CleanUpItemViewModels();

                base.CleanUp();
            }
        }

        /// <summary>
        /// Reload grid data items from the root model.
        /// </summary>
        public override void ReloadGridFromRootModel()
        {
            bool startedReload = false;
            try
            {
                // Only the outermost reload raises the change; a nested call leaves the empty view
                // in place.
                if (!this.isReloading)
                {
                    this.isReloading = true;
                    startedReload = true;
                    this.OnPropertyChanged("FilteredParameterViewModels");
                }

                base.ReloadGridFromRootModel();
            }
            finally
            {
                // Reset in finally so a failed reload still rebinds the grid to the real
                // collection.
                if (startedReload)
                {
                    this.isReloading = false;
                    this.OnPropertyChanged("FilteredParameterViewModels");
                }
            }
        }

        /// <summary>
        /// Clears the item view model collection.
        /// </summary>
        protected override void CleanUpItemViewModels()
        {
            foreach (KeyValuePair<long, ParameterViewModel> itemViewModel in this.ItemViewModelsTrackDictionary)
            {
                if (itemViewModel.Value != null)
                {
                    // Release reference to each data item and remove event handling.
                    itemViewModel.Value.Parameter.CleanupCalled -= this.SimObjectOnCleanupCalled;
                    // Unhooked before CleanUp so later IsFavorite changes from a dead view model
                    // cannot reach the favourites list.
                    itemViewModel.Value.PropertyChanged -= this.MonitorFavoriteProperty;
                    itemViewModel.Value.CleanUp();
                }
            }

            // Clearing raises Reset, which also empties the favourites list through
            // ParameterViewModelsCollectionChanged.
            this.ItemViewModels.Clear(this.ItemViewModelsTrackDictionary);
        }

        /// <summary>
        /// Creates the grid view model collections.
        /// </summary>
        /// <param name="currentModel">Current Model.</param>
        protected override void ExtractAndCreateGridItems(IModel currentModel)
        {
            foreach (IParameter parameter in currentModel.Parameters)
            {
                this.AddParameterDataItem(parameter);
            }
        }

        /// <summary>
        /// Attaches the ICollectionChanged events to the item collections.
        /// </summary>
        /// <param name="parentModel">The model whose models are being attached.</param>
        protected override void AttachCollectionChangedEventsToItemCollection(IModel parentModel)
        {
            foreach (IParameter parameter in parentModel.Parameters)
            {
                // Each parameter reports its own cleanup so its row can be dropped.
                parameter.CleanupCalled += this.SimObjectOnCleanupCalled;
            }

            // Attach the event for the parameter collection.
            parentModel.Parameters.CollectionChanged += this.GridDataItemCollectionChanged;
        }

        /// <summary>
        /// Detach the ICollectionChanged events to the item collections.
        /// </summary>
        /// <param name="parentModel">The model whose models are being detached.</param>
        protected override void DetachCollectionChangedEventsToItemCollection(IModel parentModel)
        {
            // Collection handler is detached before the per-parameter handlers, the reverse of
            // attach.
            parentModel.Parameters.CollectionChanged -= this.GridDataItemCollectionChanged;

            foreach (IParameter parameter in parentModel.Parameters)
            {
                parameter.CleanupCalled -= this.SimObjectOnCleanupCalled;
            }
        }

        /// <summary>
        /// Creates the item view model.
        /// </summary>
        /// <param name="item">The data item.</param>
        /// <returns>Returns new view model instance.</returns>
        protected override (long, ParameterViewModel)? CreateViewModel(ISimObject item)
        {
            if (item is IParameter parameter)
            {
                var itemViewModelToAdd = new ParameterViewModel(parameter, this.ClientDataModel, this.MonitoringService);
                // Hooks IsFavorite tracking before the view model is added, so the Add event sees
                // a fully wired item.
                this.RegisterParameterPropertyChange(itemViewModelToAdd);

                return (item.ObjectId, itemViewModelToAdd);
            }

            // Non-parameter items yield null so the caller skips them.
            return null;
        }

        /// <summary>
        /// Removes the view model from the item view model collection.
        /// </summary>
        /// <param name="item"> The data item. </param>
        protected override void RemoveItem(ISimObject item)
        {
            // Items not tracked by ObjectId are ignored, so a duplicate remove does nothing.
            if (item is IParameter &&
                this.ItemViewModelsTrackDictionary.TryGetValue(item.ObjectId, out ParameterViewModel itemViewModel))
            {
                itemViewModel.PropertyChanged -= this.MonitorFavoriteProperty;
                itemViewModel.CleanUp();
                this.ItemViewModels.Remove(this.ItemViewModelsTrackDictionary, item.ObjectId);
            }
        }

        /// <summary>
        /// This method will be called when Filter Changed event is raised.
        /// </summary>
        /// <param name="args">Standard event arguments.</param>
        protected override void OnFilterChanged(FilterChangedEventArguments args)
        {
            // Raising the change makes the grid rebind to the favourites or full collection.
            this.IsFavoriteEnabled = args.IsFavoriteEnabled;
            this.OnPropertyChanged("FilteredParameterViewModels");
        }

        /// <summary>
        /// This method will be called when Preference changed event is raised.
        /// </summary>
        /// <param name="args">Standard event arguments.</param>
        protected override void OnPreferenceChanged(PreferencesChangedEventArguments args)
        {
            base.OnPreferenceChanged(args);

            // Reaches every row, whether or not it is currently shown.
            foreach (var parameterViewModel in this.ItemViewModels)
            {
                parameterViewModel.ProcessPreferenceChanged(args);
            }
        }

        /// <summary>
        /// This method will be called when collection of parameter items is changed.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Standard event arguments.</param>
        private void ParameterViewModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only the first new or old item is handled; this relies on the collection
                    // raising one event per item.
                    this.UpdateFavorites(this.favoriteParameterViewModels, e.NewItems[0] as ParameterViewModel);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    RemoveFavorites(this.favoriteParameterViewModels, e.OldItems[0] as ParameterViewModel);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Skips Clear on an empty list so no needless Reset reaches bound views.
                    if (this.favoriteParameterViewModels.Count > 0)
                    {
                        this.favoriteParameterViewModels.Clear();
                    }

                    break;
            }
        }

        /// <summary>
        /// This method will be called when properties of parameter items is changed.
        /// </summary>
        /// <param name="favoriteCollection">Favorite parameter collection.</param>
        /// <param name="viewModel">Current parameter view model.</param>
        private void UpdateFavorites(ObservableCollection<ParameterViewModel> favoriteCollection, ParameterViewModel viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            if (viewModel.IsFavorite)
            {
                // Contains stops duplicates when both the Add event and an IsFavorite change
                // report the same item.
                if (!favoriteCollection.Contains(viewModel) && this.CanAddInFavoriteList(viewModel))
                {
                    favoriteCollection.Add(viewModel);
                }
            }
            else
            {
                RemoveFavorites(favoriteCollection, viewModel);
            }
        }

        /// <summary>
        /// Check whether adding a parameter is allowed to the favorite list or not.
        /// </summary>
        /// <param name="viewModel">Current parameter view model.</param>
        /// <returns>Returns true if this parameter can be added in the favorite list, otherwise false.</returns>
        private bool CanAddInFavoriteList(ParameterViewModel viewModel)
        {
            // Port-instance parameters join favourites only when a port or connector is the
            // selected model; null view models pass this check.
            return this.Model is PortInstance || this.Model is ConnectorInstance || (viewModel == null || !viewModel.IsPortInstanceParameter);
        }

        /// <summary>
        /// This method will be called when removing a parameter from favorite parameter collection.
        /// </summary>
        /// <param name="favoriteCollection">Favorite parameter collection.</param>
        /// <param name="viewModel">Current parameter view model.</param>
        private static void RemoveFavorites(ObservableCollection<ParameterViewModel> favoriteCollection, ParameterViewModel viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            favoriteCollection.Remove(viewModel);
        }

        /// <summary>
        /// This method will be called when Favorites are cleared completely.
        /// </summary>
        private void FavoritesCleanUp()
        {
            this.favoriteParameterViewModels.Clear();
            this.ItemViewModels.CollectionChanged -= this.ParameterViewModelsCollectionChanged;
        }

        /// <summary>
        /// This method will be called to bind favorite with observable elements.
        /// </summary>
        /// <param name="sender">Sender Item.</param>
        /// <param name="e">Standard event arguments.</param>
        private void MonitorFavoriteProperty(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsFavorite")
            {
                this.UpdateFavorites(this.favoriteParameterViewModels, sender as ParameterViewModel);
            }
        }

        /// <summary>
        /// This method will be called when property of the parameter view model is changed.
        /// </summary>
        /// <param name="parameter">Current parameter view model.</param>
        private void RegisterParameterPropertyChange(ParameterViewModel parameter)
        {
            // Removing first makes registration idempotent, so a view model registered twice gets
            // one handler.
            parameter.PropertyChanged -= this.MonitorFavoriteProperty;
            parameter.PropertyChanged += this.MonitorFavoriteProperty;
        }

        /// <summary>
        /// Adds the parameter data item to the grid data item collection.
        /// </summary>
        /// <param name="dataItem"> The IParameter item.</param>
        private void AddParameterDataItem(IParameter dataItem)
        {
            // Check if this item is in our track dictionary already.
            if (!this.ItemViewModelsTrackDictionary.ContainsKey(dataItem.ObjectId))
            {
                var parameterViewModel = new ParameterViewModel(dataItem, this.ClientDataModel, this.MonitoringService);
                this.RegisterParameterPropertyChange(parameterViewModel);
                this.ItemViewModels.Add(this.ItemViewModelsTrackDictionary, (dataItem.ObjectId, parameterViewModel));
            }
        }

        public void PopulateParameters(IModel model)
        {
            this.PopulateItem(model);
        }
    }
}
