using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using Ixvoto.Utilities.ViewModel.Helpers;
using Ixvoto.Utilities.ViewModel.PropertyInspector;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.ViewModel.PropertyInspector
{
	/// <summary>
	/// Provides common inspector implementations.
	/// </summary>
	public abstract class InspectorViewModelBase<T> : IxvotoViewModelBase, IBindingModelIdentifier
		where T : VariableAndParameterBase, IAssociatedModelElementProvider
	{
		#region Constants and Readonly Variables

		/// <summary>
		/// Empty observable range collection
		/// </summary>
		public static readonly ObservableRangeCollection<T> EmptyCollection = new();

		/// <summary>
		/// Maps the object query structure to the queries that walk from a model to its submodels.
		/// </summary>
		private readonly ObjectQueryMapper objectQueryMapper = new();

		protected readonly IClientDataModel ClientDataModel;

		#endregion Constants and Readonly Variables

		#region Fields

		protected IMessageBus EventAggregator;

		protected readonly IMonitoringService MonitoringService;

		/// <summary>
		/// Contain the models being inspected
		/// </summary>
		protected internal IModel Model;

		/// <summary>
		/// This Object is used to synchronize the complete group of actions related to grid data load.
		/// </summary>
		protected readonly object ReloadingGrid = new object();

		/// <summary>
		/// Containing class-level name
		/// </summary>
		private string modelName;

		/// <summary>
		/// Timer used to queue reloads of the grid from the root model
		/// </summary>
		private readonly ReloadTimer reloadTimer;

		private bool isFavoriteEnabled;

		private XamDataGrid xamDataGrid;

		#endregion Fields

		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="InspectorViewModelBase{T}"/> class.
		/// </summary>
		protected InspectorViewModelBase(
			IClientDataModel clientDataModel,
			IMessageBus eventAggregator,
			IMonitoringService monitoringService,
			IDispatcherInvoke dispatcher)
		{
			// Validate input before building proper interfaces
			clientDataModel.ThrowIfNullArgument(nameof(clientDataModel), string.Empty);
			eventAggregator.ThrowIfNullArgument(nameof(eventAggregator), string.Empty);

			ClientDataModel = clientDataModel;
			EventAggregator = eventAggregator;
			MonitoringService = monitoringService;

			DataGridLoadedCommand = new DelegateCommand(OnGridLoaded);

			ObjectQueryStructure = Structure.Reduced;

			// Wire to event aggregator to listen for filter changes from the ribbon
			EventAggregator.Subscribe<FilterChangedEventArguments>(OnFilterChanged);
			EventAggregator.Subscribe<PreferencesChangedEventArguments>(OnPreferenceChanged);

			this.reloadTimer = new ReloadTimer(ReloadGridFromRootModel, dispatcher);
		}

		#endregion Constructors and Destructors

		#region Public Members

		/// <summary>
		/// Object query structure
		/// </summary>
		public Structure ObjectQueryStructure { get; private set; }

		/// <summary>
		/// Currently Selected Item
		/// </summary>
		public object SelectedItem { get; set; }

		/// <summary>
		/// Containing class-level name
		/// </summary>
		public string Name
		{
			get
			{
				// Name yields an empty string while no model is set, even if a name was stored
				// earlier.
				if (this.Model == null) { return string.Empty; }

				return this.modelName;
			}
			set
			{
				// A null or empty value is ignored, so Name can never be cleared through this
				// setter.
				if (!string.IsNullOrEmpty(value) && this.modelName != value)
				{
					this.modelName = value;

					OnPropertyChanged(nameof(this.Name));
				}
			}
		}

		/// <summary>
		/// Collection that serves as the backing list to the Data Grid
		/// </summary>
		public readonly ObservableRangeCollection<T> ItemViewModels = new();

		public readonly IDictionary<long, T> ItemViewModelsTrackDictionary = new Dictionary<long, T>();

		public bool IsFavoriteEnabled
		{
			get => this.isFavoriteEnabled;
			set
			{
				if (this.isFavoriteEnabled != value)
				{
					this.isFavoriteEnabled = value;

					OnPropertyChanged(nameof(IsFavoriteEnabled));
				}
			}
		}

		public bool IsRequiredBadgesVisible
		{
			get
			{
				return ClientDataModel?.Preferences?.IsRequiredBadgesVisible == true;
			}
		}

		/// <summary>
		/// Command passed to grid to request data
		/// </summary>
		public DelegateCommand DataGridLoadedCommand { get; private set; }

		public bool IsMainFlowsheet => this.Model as IFlowsheet != null;

		#endregion Public Members

		#region Public Methods

		/// overriding resource cleanup behavior
		public override void CleanUp()
		{
			// The timer is stopped first, so a queued reload cannot fire after Model is cleared
			// below.
			this.reloadTimer.Cleanup();

			DetachEvents();

			// Remove change notification from root model
			if (this.Model != null)
			{
				// Handlers must be detached while Model is still set, because both the walk and
				// the flowsheet check in DetachCollectionChangeEventsToSubmodels read this.Model.
				this.Model.PropertyChanged -= RootModelPropertyChanged;

				VisitModelStructure(this.Model, DetachCollectionChangeEventsToSubmodels);
			}

			if (this.EventAggregator != null)
			{
				this.EventAggregator.Unsubscribe<FilterChangedEventArguments>(OnFilterChanged);
				this.EventAggregator.Unsubscribe<PreferencesChangedEventArguments>(OnPreferenceChanged);
			}

			// EventAggregator and Model are cleared, so CleanUp must run last. A later
			// PopulateItem or reload would then work on a null model.
			this.EventAggregator = null;
			this.Model = null;
		}

		private void DetachEvents()
		{
			if (DataGridLoadedCommand != null)
			{
				DataGridLoadedCommand.CleanReferences();
				DataGridLoadedCommand = null;
			}
		}

		/// <summary>
		/// Evaluting filter changes, to be implemented by subclass
		/// </summary>
		/// <param name="args"></param>
		protected abstract void OnFilterChanged(FilterChangedEventArguments args);

		/// <summary>
		/// This method will remove event handler on all the objects and clear the item view models.
		/// </summary>
		protected abstract void CleanUpItemViewModels();

		protected abstract void ExtractAndCreateGridItems(IModel currentModel);

		protected abstract (long, T)? CreateViewModel(ISimObject item);

		protected abstract void RemoveItem(ISimObject item);

		protected virtual void RootModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(e);
		}

		protected virtual void OnPreferenceChanged(PreferencesChangedEventArguments args)
		{
			if (args.PropertyName.Equals(nameof(IUserPreferences.IsRequiredBadgesVisible)))
			{
				OnPropertyChanged(nameof(this.IsRequiredBadgesVisible));
			}
		}

		#endregion Public Methods

		#region Protected Members

		/// <summary>
		/// Queues a reload of the grid from the root model
		/// </summary>
		public virtual void ReloadGridFromModelAsync()
		{

			// Repeated calls go through the ReloadTimer, which runs ReloadGridFromRootModel on the
			// supplied dispatcher.
			this.reloadTimer.Queue();
		}

		/// <summary>
		/// Clears the grid items and loads them again from the root model
		/// </summary>
		public virtual void ReloadGridFromRootModel()
		{
			// Clearing and reloading share one lock, so collection handlers cannot insert rows
			// between the two steps.
			lock (this.ReloadingGrid)
			{
				CleanUpItemViewModels();

				LoadGridItems(this.Model);
			}
		}

		/// <summary>
		/// Builds the reference of the inspector to the respective model, and extracts its variables
		/// </summary>
		/// <param name="currentModel"></param>
		protected void LoadGridItems(IModel currentModel)
		{
			// A null model leaves the grid empty. This happens, for example, when a reload fires
			// before PopulateItem has run.
			if (currentModel == null)
				return;

			VisitModelStructure(currentModel, ExtractAndCreateGridItems);
		}

		/// <summary>
		/// Populate the reference of the inspector to the respective model
		/// </summary>
		/// <param name="newModel"></param>
		protected void PopulateItem(IModel newModel)
		{
			if (newModel is null)
			{
				throw new ArgumentNullException(nameof(newModel));
			}

			lock (this.ReloadingGrid)
			{
				// Resolve reference model to actual model in flowsheet
				this.Model = newModel.Resolve();
				// Listen to changes on root model, such as nickname
				this.Model.PropertyChanged += RootModelPropertyChanged;

				VisitModelStructure(this.Model, AttachCollectionChangedEventsToSubmodels);

				// This runs after the handlers are attached and inside the same lock, so an item
				// added during the load is either picked up by the reload or delivered later
				// through GridDataItemCollectionChanged.
				ReloadGridFromRootModel();

				ExpandGridForRootModel();
			}

			// Raised outside the lock because IsMainFlowsheet depends on the Model that was just
			// replaced.
			OnPropertyChanged(nameof(IsMainFlowsheet));
		}

		internal void UpdateObjectQueryStructure(Structure structure, bool overrideImmutability = false)
		{
			// Once the structure is Reduced it stays Reduced unless overrideImmutability is true.
			// Because the constructor sets Reduced, a call without the override never changes the
			// value.
			if (overrideImmutability || ObjectQueryStructure != Structure.Reduced)
			{
				ObjectQueryStructure = structure;
			}
		}

		/// <summary>
		/// Handles new data items added to data collection
		/// </summary>
		protected void GridDataItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:

					lock (this.ReloadingGrid)
					{
						// Determine how many items need to be added. If only one then safe trivial ranged update.
						var simObjects = e.NewItems.Cast<ISimObject>().ToList();

						// CreateViewModel returns null for objects this inspector does not show.
						// Those entries are dropped, so newObjects can be shorter than simObjects
						// or empty.
						var newObjects = simObjects.Select(CreateViewModel)
							.Where(a => a != null).Select(a => a!.Value).ToList();

						if (newObjects.Count == 1)
						{
							// A single new item is skipped when its id is already tracked, so a
							// repeated Add event does not create a duplicate row.
							if(!ItemViewModelsTrackDictionary.ContainsKey(newObjects[0].Item1)) 
								ItemViewModels.Add(ItemViewModelsTrackDictionary, newObjects[0]);
						}
						else
						{
							// Several items are added as one range, which raises a single change
							// notification for the grid instead of one per item.
							ItemViewModels.AddRange(ItemViewModelsTrackDictionary, newObjects);
						}

						// CleanupCalled is subscribed only for objects that produced a view model,
						// matched by ObjectId. Objects that CreateViewModel skipped get no
						// handler.
						SubscribeCleanUp(simObjects, newObjects);
					}

					break;

				case NotifyCollectionChangedAction.Remove:
					lock (this.ReloadingGrid)
					{
						foreach (ISimObject item in e.OldItems)
						{
							RemoveItem(item);

							item.CleanupCalled -= SimObjectOnCleanupCalled;
						}
					}

					break;

				// A Reset carries no item lists, so the whole grid is rebuilt through the queued
				// reload instead.
				case NotifyCollectionChangedAction.Reset:
					ReloadGridFromModelAsync();
					break;
			}
		}

		private void SubscribeCleanUp(IEnumerable<ISimObject> simObjects, IReadOnlyCollection<(long, T)> newObjects)
		{
			foreach (ISimObject simObject in simObjects.Where(s => newObjects.Any(a => a.Item1 == s.ObjectId)))
			{
				simObject.CleanupCalled += SimObjectOnCleanupCalled;
			}
		}

		protected void SimObjectOnCleanupCalled(object sender, EventArgs e)
		{
			var simObject = (ISimObject)sender;

			RemoveItem(simObject);

			simObject.CleanupCalled -= SimObjectOnCleanupCalled;
		}

		public void OnGridLoaded(object parameter)
		{
			// The parameter must be the XamDataGrid itself, otherwise the cast throws. If a model
			// is already loaded, the stored grid is expanded right away.
			this.xamDataGrid = (XamDataGrid)parameter;

			if (this.Model != null)
			{
				ExpandGridForRootModel();
			}
		}
		public void ExpandMainModelGroup(XamDataGrid dataGrid)
		{
			foreach (var record in dataGrid.Records)
				if (record.RecordType == RecordType.GroupByField && record.TopLevelGroup.Value.ToString() == this.Model.Name)
				{
					((GroupByRecord)record).IsExpanded = true;
					break;
				}
		}

		/// <summary>
		/// When the XamDataGrid has been instantiated, as well as when a new model's inspector tabs are activated, the design needs to match the following guidelines:
		/// 	1) Scope for the grid should start all the levels down within the main model.
		/// 	2) No grouping for subflowsheets.
		/// </summary>
		protected void ExpandGridForRootModel()
		{
			if (xamDataGrid != null && xamDataGrid.Records != null)
			{
				ExpandMainModelGroup(xamDataGrid);

				UngroupForMainFlowSheet(xamDataGrid);
			}
		}

		/// <summary>
		/// Ungroup fields for the main flowsheet:
		/// 	2) No grouping for subflowsheets.
		/// </summary>
		protected void UngroupForMainFlowSheet(XamDataGrid dataGrid)
		{
			// A root model owned directly by the simulation counts as the main flowsheet. For it,
			// the sort and group fields of the first layout are cleared.
			if (this.Model.Owner is ISimulation)
			{
				dataGrid.FieldLayouts[0].SortedFields.Clear();
			}
		}

		public void LoadItemsOnSort()
		{
			IList<T> itemModels;

			lock (this.ReloadingGrid)
			{
				// The items are copied under the lock, and the slower subscription work below runs
				// on that snapshot without holding it.
				itemModels = this.ItemViewModels.ToList();
			}

			foreach (var item in itemModels.Select(item => item.AssociatedModelElement)
				.Where(element => element.IsLoading))
			{
				// IsLoading is reset first, so each element is subscribed only once across
				// repeated sort calls.
				item.IsLoading = false;

				// if required subscribe to the model
				if (item is IDataPointsEntity unit)
				{
					unit.SubscribeIDataPoints();
				}
			}

			this.MonitoringService.SetupIDataForModel(this.Model);
		}

		#endregion Protected Members

		#region Private Members

		/// <summary>
		/// Adjust the visit based on the object query structure, and execute visitor action
		/// </summary>
		/// <param name="parentModel"></param>
		/// <param name="visitorAction"></param>
		protected void VisitModelStructure(IModel parentModel, Action<IModel> visitorAction)
		{
			// Invoke visitor action
			visitorAction(parentModel);

			// Each query function is materialised with ToList before recursing, so the visitor can
			// attach or detach handlers and the walk does not iterate a live submodel collection
			// while it changes. The visit is pre-order: a model is always handled before any of
			// its submodels.
			foreach (var queryFunction in this.objectQueryMapper[ObjectQueryStructure])
				foreach (var subModel in queryFunction(parentModel).ToList())
					VisitModelStructure(subModel, visitorAction);
		}

		/// <summary>
		/// Attaches the page based event callbacks to populate the page as items are added and removed from the various collections.
		/// </summary>
		private void AttachCollectionChangedEventsToSubmodels(IModel model)
		{
			var resolvedModel = model.Resolve();
			AttachCollectionChangedEventsToItemCollection(resolvedModel);

			// Attach event handlers to all child model collections
			resolvedModel.Submodels.CollectionChanged += ModelsCollectionChanged;
			resolvedModel.Connectors.CollectionChanged += ModelsCollectionChanged;
			resolvedModel.PortInstances.CollectionChanged += ModelsCollectionChanged;

			// For variable inspector, do not subscribe to individual variable values in editable mode, nor for a flowsheet
			if ((this is VariableInspectorViewModel varInspectorViewModel &&
				varInspectorViewModel.IsSpecifiedOverriddenEnabled) ||
				this.Model is IFlowsheet)
			{
				return;
			}

			MonitoringService.SetupMonitorForModel(resolvedModel, Ixvoto.Utilities.IBrowse.IBrowseMonitors.Value, true);
		}

		protected abstract void AttachCollectionChangedEventsToItemCollection(IModel parentModel);

		private void DetachCollectionChangeEventsToSubmodels(IModel parentModel)
		{
			parentModel = parentModel.Resolve();

			// This mirrors the attach path, where flowsheet roots never set up a value monitor, so
			// there is nothing to unsubscribe.
			if (this.Model is not IFlowsheet)
			{
				MonitoringService.UnsubscribeIBrowse(parentModel, Ixvoto.Utilities.IBrowse.IBrowseMonitors.Value);
			}

			DetachCollectionChangedEventsToItemCollection(parentModel);

			parentModel.PortInstances.CollectionChanged -= ModelsCollectionChanged;
			parentModel.Connectors.CollectionChanged -= ModelsCollectionChanged;
			parentModel.Submodels.CollectionChanged -= ModelsCollectionChanged;
		}

		protected abstract void DetachCollectionChangedEventsToItemCollection(IModel parentModel);

		/// <summary>
		/// Handler for submodel maintenace
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// Each added submodel and its nested submodels get their collection and
					// monitoring handlers attached, and a reload is queued so existing items appear.
					foreach (IModel subModel in e.NewItems)
					{
						VisitModelStructure(subModel, AttachCollectionChangedEventsToSubmodels);
					}

					ReloadGridFromModelAsync();
					break;

				case NotifyCollectionChangedAction.Remove:
					foreach (IModel subModel in e.OldItems)
					{
						VisitModelStructure(subModel, DetachCollectionChangeEventsToSubmodels);
					}

					// Only this reload removes the items that belonged to the removed submodels,
					// since detaching handlers does not touch rows already in the grid.
					ReloadGridFromModelAsync();
					break;
			}
		}

		#endregion Private Members
	}
}
