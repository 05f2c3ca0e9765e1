namespace SimCentral.Client.ViewModel.Entity
{
   using Ixvoto.Utilities;
   using Ixvoto.Utilities.Utilities;
   using Ixvoto.Utilities.ViewModel;
   using SimCentral.Client.DataServices.DataModel;
   using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
   using SimCentral.Client.DataServices.Interfaces;
   using SimCentral.Client.IUIServices.UILayout;
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Collections.Specialized;
   using System.ComponentModel;
   using System.Linq;
   using System.Windows;
   using System.Windows.Input;

   // <summary>
   // Manager view model to list SimObjectEntities registered in Simulation
   // </summary>
   // <typeparam name="T">Type of SimObjectEntity</typeparam>
   public partial class EntityManagerViewModel<T> : IxvotoViewModelBase
      where T : class, ISimObjectEntity
   {
      /// <summary>
      /// Backing field for the single selection that Copy acts on; set through SetProperty so
      /// bindings are notified.
      /// </summary>
      private EntityViewModel<T> selectedEntityViewModel;
      /// <summary>
      /// Key the pane manager uses to hide the pane or ask whether it is visible.
      /// </summary>
      private readonly string paneName;

      // <summary>
      // Gets or sets the active simulation.
      // </summary>
      // <value>
      // The active simulation.
      // </value>
      public ISimulation ActiveSimulation { get; set; }

      /// <summary>
      /// Set to null by CleanUp once the pane is no longer visible, after its PropertyChanged
      /// handler is removed.
      /// </summary>
      public IClientDataModel DataModel { get; private set; }

      // <summary>
      // Gets the monitoring service.
      // </summary>
      public IMonitoringService MonitoringService { get; }

      // <summary>
      // Gets the entity view models.
      // </summary>
      public ObservableRangeCollection<EntityViewModel<T>> EntityViewModels { get; } = new ObservableRangeCollection<EntityViewModel<T>>();

      // <summary>
      // Gets the selected entity view models.
      // </summary>
      public ObservableRangeCollection<EntityViewModel<T>> SelectedEntityViewModels { get; } = new ObservableRangeCollection<EntityViewModel<T>>();

      // <summary>
      // Initializes a new instance of the <see cref="EntityManagerViewModel{T}"/> class.
      // </summary>
      // <param name="clientDataModel">The client data model.</param>
      // <param name="monitoringService">The monitoring service</param>
      // <param name="paneManagerService">the shared pane manager services</param>
      // <param name="paneName">the name of the pane being managed</param>
      public EntityManagerViewModel(
         IClientDataModel clientDataModel,
         IMonitoringService monitoringService,
         ISharedPaneManagerServices paneManagerService,
         string paneName)
      {
         this.DataModel = clientDataModel;
         this.MonitoringService = monitoringService;
         this.paneName = paneName;
         this.PaneManagerService = paneManagerService;
         // Initialize subscribes to DataModel and creates the commands, so DataModel must be
         // assigned before it runs.
         this.Initialize();
         if (this.DataModel.ActiveSimulation != null)
         {
            this.ActiveSimulation = this.DataModel.ActiveSimulation;
            // Only builds the list when a simulation is already active; otherwise the list fills
            // on the next ActiveSimulation change.
            this.BuildEntityCollectionFromSimulationEntities();
         }
      }

      // <summary>
      // Gets the copy command.
      // </summary>
      public ICommand CopyCommand { get; private set; }

      public ICommand SelectedRowCommand { get; private set; }

      public ICommand AddCommand { get; private set; }

      public ICommand DeleteCommand { get; private set; }

      // <summary>
      // Gets or sets the selected entity view model.
      // </summary>
      public EntityViewModel<T> SelectedEntityViewModel
      {
         get
         {
            return this.selectedEntityViewModel;
         }

         set
         {
            this.SetProperty(ref this.selectedEntityViewModel, value, "SelectedEntityViewModel");
         }
      }

      // <summary>
      // Gets the pane manager service.
      // </summary>
      public ISharedPaneManagerServices PaneManagerService { get; }

      // <summary>
      // Executes the command.
      // </summary>
      protected void ExecuteCopyCommand()
      {
         // Copy requires a current selection; CanExecuteCommand keeps the command disabled when
         // there is none.
         this.selectedEntityViewModel.ThrowIfNullArgument(nameof(this.selectedEntityViewModel));
         this.selectedEntityViewModel.Entity.Copy();
      }

      // <summary>
      // Setups the entities on active simulation change.
      // </summary>
      private void SetupEntityOnActiveSimulationChange()
      {
         // The subscription must move to the new simulation before the list is rebuilt, or changes
         // to the new collection would be missed.
         this.ChangeSubscription();
         this.BuildEntityCollectionFromSimulationEntities();
      }

      private void ChangeSubscription()
      {
         if (this.ActiveSimulation != null)
         {
            // Detaches from the previous simulation's collection while ActiveSimulation still
            // points at it.
            this.GetEntities().CollectionChanged -= this.EntityCollectionChanged;
         }

         this.ActiveSimulation = this.DataModel.ActiveSimulation;
         // Subscribes to the collection of the simulation that is now active.
         this.GetEntities().CollectionChanged += this.EntityCollectionChanged;
      }

      // <summary>
      // Clients the data model property changed.
      // </summary>
      // <remarks>
      // This property will be called when simulation is loaded or closed.
      // </remarks>
      // <param name="sender">Sender of the event</param>
      // <param name="e">Property changed event args</param>
      private void ClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // Reacts only to ActiveSimulation changes, which happen when a simulation is loaded,
         // closed or switched.
         if (e.PropertyName == nameof(this.DataModel.ActiveSimulation))
         {
            // When user switches back-and forth between multiple opened simulations
            if (this.DataModel.ActiveSimulation != null)
            {
               this.SetupEntityOnActiveSimulationChange();
            }
            else if (this.DataModel.OpenSims.Count == 0
               || this.DataModel.ActiveSimulation == null)
            {
               // With no active simulation the pane is hidden rather than showing an empty list.
               this.HidePane();
            }
         }
      }

      // <summary>
      // Hides the pane.
      // </summary>
      protected virtual void HidePane() => this.PaneManagerService.HidePane(this.paneName);

      protected virtual bool CanExecuteDeleteEntityCommand()
      {
         // Delete is allowed for any non-empty selection, including several rows.
         return this.SelectedEntityViewModels.Count > 0;
      }

      protected virtual bool CanExecuteCommand()
      {
         // Copy and the other single-item commands need exactly one selected row.
         return this.SelectedEntityViewModel != null
            && this.SelectedEntityViewModels.Count == 1;
      }

      protected virtual void DeleteEntity()
      {
         // Nothing is deleted unless the user answers Yes.
         if (this.ConfirmationResultToDeleteEntity() == MessageBoxResult.Yes)
         {
            foreach (var entity in this.SelectedEntityViewModels)
            {
               // Each delete is started without awaiting its task, so the rows disappear only when
               // the collection raises Remove.
               entity.DeleteEntity();
            }
         }
      }

      /// <summary>
      /// No-op here; derived managers supply the add behaviour.
      /// </summary>
      protected virtual void AddEntity(object parameter)
      {
      }

      public void SelectedRows(object parameter)
      {
         // The selection is rebuilt from scratch on every selection event, so a null or non-list
         // parameter leaves it empty.
         this.SelectedEntityViewModels.Clear();
         var selectedItems = parameter as IList;

         if (selectedItems != null)
         {
            foreach (var row in selectedItems)
            {
               // The cast throws if the grid passes rows that are not EntityViewModel<T>.
               this.SelectedEntityViewModels.Add((EntityViewModel<T>)row);
            }

            // Hook for derived classes; called only when the parameter was a list.
            this.OnRowsSelected();
         }
      }

      protected virtual void OnRowsSelected()
      {
      }

      // <summary>
      // Removes the entity from collection.
      // </summary>
      // <param name="simulationEntity">The simulation entity.</param>
      protected void RemoveEntityFromCollection(IEnumerable<T> simulationEntity)
      {
         foreach (var entity in simulationEntity)
         {
            // Rows are matched by primary key; an entity with no matching row is skipped.
            var entityViewModel = this.FindEntityByPrimaryKey(entity.PrimaryKey);
            if (entityViewModel != null)
            {
               entityViewModel.Entity.PropertyChanged -= this.OnEntityPropertyChanged;
               // The handler is removed before CleanUp so the row gets no more notifications once
               // detached.
               this.EntityViewModels.Remove(entityViewModel);
               entityViewModel.CleanUp();
            }
         }
      }

      // <summary>
      // Called when entities are added to or removed from the simulation's entity collection
      // </summary>
      // <param name="sender">sender of the event</param>
      // <param name="e">instance containing the event data</param>
      public void EntityCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         switch (e.Action)
         {
            case NotifyCollectionChangedAction.Add:
               // Only Add and Remove are handled; Replace, Move and Reset leave the list
               // untouched.
               this.AddEntityToCollection(e.NewItems.OfType<T>());
               break;
            case NotifyCollectionChangedAction.Remove:
               this.RemoveEntityFromCollection(e.OldItems.OfType<T>());
               break;
         }
      }

      // <summary>
      // Adds the entity to collection.
      // </summary>
      // <param name="simulationEntities">The simulation entities.</param>
      private void AddEntityToCollection(IEnumerable<T> simulationEntities)
      {
         // CreateEntityViewModel also subscribes to each entity's PropertyChanged.
         this.EntityViewModels.AddRange(simulationEntities.Select(this.CreateEntityViewModel));
      }

      // <summary>
      // Finds the entity by primary key.
      // </summary>
      // <param name="primaryKey">The primary key.</param>
      // <returns>Entity view model instance if it matches with the given primary key.</returns>
      private EntityViewModel<T> FindEntityByPrimaryKey(string primaryKey)
      {
         // Returns the first match, or null when no row has that key.
         return this.EntityViewModels.FirstOrDefault(e => e.PrimaryKey == primaryKey);
      }

      // <summary>
      // Builds the entity collection from SimObject entities registered in the simulation.
      // </summary>
      private void BuildEntityCollectionFromSimulationEntities()
      {
         SimObjectCollection<T> entities = this.GetEntities();

         this.ClearEntityViewModels();
         // Removes earlier handlers first so a rebuild never subscribes the same handlers twice.
         this.UnRegisterEntityEvents(entities);

         foreach (T entity in entities)
         {
            this.EntityViewModels.Add(this.GetEntityViewModel(entity));
            entity.PropertyChanged += this.OnEntityPropertyChanged;
         }

         // This collection handler is attached only after the existing entities are loaded, so the
         // initial items are not added twice.
         entities.CollectionChanged += this.EntityCollectionChanged;
      }

      public override void CleanUp()
      {
         // A visible pane keeps its rows and subscriptions; cleanup happens only once the pane is
         // hidden.
         if (!this.WindowVisible())
         {
            this.ClearEntityViewModels();
            this.ClearDataModelSubscriptions();
         }
      }

      protected virtual bool WindowVisible()
      {
         return this.PaneManagerService.IsPaneVisible(this.paneName);
      }

      private void ClearEntityViewModels()
      {
         foreach (EntityViewModel<T> entityViewModel in this.EntityViewModels)
         {
            entityViewModel.Entity.PropertyChanged -= this.OnEntityPropertyChanged;
            entityViewModel.CleanUp();
         }

         this.EntityViewModels.Clear();
      }

      private void ClearDataModelSubscriptions()
      {
         if (this.DataModel != null)
         {
            this.DataModel.PropertyChanged -= this.ClientDataModelPropertyChanged;
            this.DataModel = null;
         }

         // GetEntities is read before ActiveSimulation is nulled because it depends on the active
         // simulation.
         if (this.ActiveSimulation != null && this.GetEntities() != null)
         {
            this.GetEntities().CollectionChanged -= this.EntityCollectionChanged;
            this.ActiveSimulation = null;
         }
      }

      // <summary>
      // Calls when entity property change
      // </summary>
      // <param name="sender">sender of the event</param>
      // <param name="e">instance containing the event data</param>
      protected virtual void OnEntityPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
      }

      // <summary>
      // Unregisters the entity events.
      // </summary>
      // <param name="entities">The entities.</param>
      private void UnRegisterEntityEvents(SimObjectCollection<T> entities)
      {
         entities.CollectionChanged -= this.EntityCollectionChanged;
         foreach (T simObjectEntity in entities)
         {
            simObjectEntity.PropertyChanged -= this.OnEntityPropertyChanged;
         }
      }

      // <summary>
      // Subscribes to the specified sim object entity and creates its view model.
      // </summary>
      // <param name="simObjectEntity">the sim object entity.</param>
      // <returns>EntityViewModel instance of T</returns>
      private EntityViewModel<T> CreateEntityViewModel(T simObjectEntity)
      {
         simObjectEntity.PropertyChanged += this.OnEntityPropertyChanged;
         return this.GetEntityViewModel(simObjectEntity);
      }

      private void Initialize()
      {
         // The DataModel subscription lasts until ClearDataModelSubscriptions removes it.
         this.DataModel.PropertyChanged += this.ClientDataModelPropertyChanged;
         this.CopyCommand = new DelegateCommand(this.ExecuteCopyCommand, this.CanExecuteCommand);
         this.DeleteCommand = new DelegateCommand(this.DeleteEntity, this.CanExecuteDeleteEntityCommand);
         this.AddCommand = new DelegateCommand(this.AddEntity);
         this.SelectedRowCommand = new DelegateCommand(this.SelectedRows);
      }
   }
}
