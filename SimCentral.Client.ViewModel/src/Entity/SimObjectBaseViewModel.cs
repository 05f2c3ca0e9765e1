namespace SimCentral.Client.ViewModel.Entity
{
   using Ixvoto.Utilities.NotificationObjects;
   using Ixvoto.Utilities.Utilities;
   using Ixvoto.Utilities.ViewModel;
   using SimCentral.Client.DataServices.DataAccess;
   using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
   using SimCentral.Client.DataServices.Interfaces;
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Threading.Tasks;
   using System.Windows.Input;

   // <summary>
   // Base view model to list simobject
   // </summary>
   // <typeparam name="T">Type of SimObject</typeparam>
   public abstract class SimObjectBaseViewModel<T> : IxvotoViewModelBase
      where T : ISimObject
   {
      // <summary>
      // Reference to client data access with IClientDataAccess interface to enable mocking
      // </summary>
      protected readonly IClientDataAccess ClientDataAccess;
      /// <summary>
      /// Pending local name; when null, Name falls back to the entity's name.
      /// </summary>
      private string name;
      /// <summary>
      /// Raised only briefly while a rejected rename is being rolled back.
      /// </summary>
      private bool isNotValidEntityName;
      private T entity;

      // <summary>
      // Initializes a new instance of the <see cref="SimObjectBaseViewModel{T}" /> class.
      // </summary>
      // <param name="entity">An instance of SimObjectEntity</param>
      protected SimObjectBaseViewModel(
            T entity,
            IClientDataAccess clientDataAccess,
            IMonitoringService monitoringService)
      {
         // Holds at most one pending rename, mapping the request id to the name before the rename.
         this.RenamedEntities = new Dictionary<string, string>();
         // The Entity setter below uses MonitoringService, so it must be non-null before Entity is
         // assigned.
         monitoringService.ThrowIfNullArgument(nameof(monitoringService));
         this.ClientDataAccess = clientDataAccess;
         this.MonitoringService = monitoringService;
         this.Entity = entity;
         this.RenameEntityCommand = new DelegateCommand<string>(this.Rename);

         // A null entity is allowed; it is left unsubscribed.
         if (entity != null)
         {
            this.Entity.PropertyChanged += this.OnEntityPropertyChanged;
         }
      }

      // <summary>
      // Gets the renamed entities.
      // </summary>
      public Dictionary<string, string> RenamedEntities { get; }

      // <summary>
      // Gets the rename entity command.
      // </summary>
      public ICommand RenameEntityCommand { get; }

      // <summary>
      // Gets or sets a value indicating whether this instance is not valid entity name.
      // </summary>
      public bool IsNotValidEntityName
      {
         get
         {
            return this.isNotValidEntityName;
         }

         set
         {
            if (this.isNotValidEntityName != value)
            {
               this.isNotValidEntityName = value;
               this.OnPropertyChanged(nameof(this.IsNotValidEntityName));
            }
         }
      }

      // <summary>
      // Gets the entity unique key.
      // </summary>
      public string PrimaryKey => this.Entity.PrimaryKey;

      // <summary>
      // Gets or sets the name.
      // </summary>
      public string Name
      {
         // Order of fallback: pending local name, then the entity's name, then an empty string.
         get => this.name ?? this.Entity?.Name ?? string.Empty;

         set => this.name = value;
      }

      // <summary>
      // Gets or sets the entity.
      // </summary>
      public T Entity
      {
         get => this.entity;

         set
         {
            // Unsubscribe to any IDataPoints event.
            if (this.entity is IDataPointsEntity entityIDataPoints)
            {
               // Drops the monitoring subscription of the outgoing entity before the new one is
               // stored.
               this.MonitoringService.GenericUnsubscribeIDataPoints(entityIDataPoints);
            }

            this.entity = value;

            // Subscribe to any IDataPoints event.
            if (value is IDataPointsEntity valueIDataPoints)
            {
               this.MonitoringService.GenericSubscribeIDataPoints(valueIDataPoints);
            }

            // We manually call OnEntityPropertyChanged() here because a simple assignment like this shouldn't
            // be going off to the server for a Update  regardless of whether it succeeds or fails.
            this.OnEntityPropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
         }
      }

      // <summary>
      // Gets or sets the description.
      // </summary>
      public string Description
      {
         get => this.Entity?.Description ?? string.Empty;

         set
         {
            if (this.Entity != null && this.Entity.Description != value)
            {
               // The result task is not awaited; the displayed value changes only when the entity
               // raises PropertyChanged.
               this.SetServerProperty(nameof(this.Description), value);
            }
         }
      }

      // <summary>
      // Gets the Monitoring service.
      // </summary>
      public IMonitoringService MonitoringService { get; }

      // <summary>
      // Gets the unique id
      // </summary>
      public virtual string GetUniqueId() => Guid.NewGuid().ToString();

      // <summary>
      // Renames the specified new name.
      // </summary>
      // <param name="newName">The new name.</param>
      public void Rename(string newName)
      {
         // NameCanBeChanged compares the new name with the entity's current name; the handler is
         // attached only when a request will be sent.
         if (this.Entity != null
            && NameCanBeChanged(newName, this.Entity.Name))
         {
            this.ClientDataAccess.ErrorMessageReceived -= this.OnClientDataAccessErrorMessageReceived;
            this.ClientDataAccess.ErrorMessageReceived += this.OnClientDataAccessErrorMessageReceived;
            string uniqueId = this.GetUniqueId();
            // Clearing first keeps one outstanding rename, so an error for an earlier request id
            // is ignored.
            this.RenamedEntities.Clear();
            this.RenamedEntities[uniqueId] = this.Entity.Name;
            this.SetServerProperty(nameof(this.Name), newName, uniqueId);
         }

         // Interim workaround for the Issue when we try to rename with the same name twice
         this.OnPropertyChanged(nameof(this.Name));
      }

      // <summary>
      // Event Handler that restores the entity name when the server rejects a rename
      // </summary>
      // <param name="key"> the key which stores the request id and entity type</param>
      // <param name="message"> The string conatining error message</param>
      internal void OnClientDataAccessErrorMessageReceived(string key, string message)
      {
         // Detached on the first error of any kind, so one rename request listens for one error
         // message only.
         this.ClientDataAccess.ErrorMessageReceived -= this.OnClientDataAccessErrorMessageReceived;
         // Only an error carrying a message and the id of this object's pending rename rolls the
         // name back.
         if (!string.IsNullOrEmpty(message) && this.RenamedEntities.ContainsKey(key))
         {
            this.Error = message;
            // The flag is set and cleared around the rollback so bindings see the invalid state
            // while Error is set.
            this.IsNotValidEntityName = true;
            // Restores the last name the entity holds, discarding the rejected one.
            this.Name = this.Entity.Name;
            this.OnPropertyChanged(nameof(this.Name));
            this.Error = null;
            this.RenamedEntities.Remove(key);
            this.IsNotValidEntityName = false;
         }
      }

      // <summary>
      // Called when On Entity Property Changed.
      // </summary>
      // <param name="sender">The sender.</param>
      // <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
      protected virtual void OnEntityPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         switch (e.PropertyName)
         {
            // Every handled case resyncs the cached name from the entity, overwriting any pending
            // local value.
            case nameof(this.Name):
               // The field is set directly so that no further Update server call is triggered.
               this.name = this.Entity?.Name;
               this.OnPropertyChanged(nameof(this.Name));
               break;
            case nameof(this.Description):
               this.name = this.Entity?.Name;
               this.OnPropertyChanged(nameof(this.Description));
               break;
            case nameof(this.PrimaryKey):
               this.name = this.Entity?.Name;
               this.OnPropertyChanged(nameof(this.PrimaryKey));
               break;
            // An empty name means all properties changed, so it is passed on as a refresh of
            // everything.
            case "":
               this.name = this.Entity?.Name;
               this.OnPropertyChanged(string.Empty);
               break;
         }

         // Derived classes receive every property name, including ones not handled above.
         this.HandlePropertyChanged(e.PropertyName);
      }

      // <summary>
      // Handles the property changed.
      // </summary>
      // <param name="propertyName">Name of the property.</param>
      protected virtual void HandlePropertyChanged(string propertyName)
      {
      }

      public override void CleanUp()
      {
         if (this.ClientDataAccess != null)
         {
            this.ClientDataAccess.ErrorMessageReceived -= this.OnClientDataAccessErrorMessageReceived;
         }

         this.RenamedEntities.Clear();
         if (this.Entity != null)
         {
            this.Entity.PropertyChanged -= this.OnEntityPropertyChanged;
            if (this.entity is IDataPointsEntity entityIDataPoints)
            {
               this.MonitoringService.GenericUnsubscribeIDataPoints(entityIDataPoints);
            }

            // Uses the field so the Entity setter's subscribe and notify logic does not run on a
            // cleared view model.
            this.entity = default(T);
            this.name = null;
         }
      }

      public abstract Task<bool> DeleteEntity();

      public abstract Task<bool> SetServerProperty(string propertyName, string value, string clientId = null);

      public abstract Task<bool> SetServerProperty(string propertyName, double value, string clientId = null);

      public abstract Task<bool> SetServerProperty(string propertyName, int value, string clientId = null);
   }
}
