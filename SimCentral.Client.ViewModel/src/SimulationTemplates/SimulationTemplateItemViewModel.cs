namespace SimCentral.Client.ViewModel.SimulationTemplates
{
    using System.Linq;

    using Ixvoto.Utilities.NotificationObjects;

    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.ViewModel.Base;
    using System;
    using System.ComponentModel;
    using System.Collections.Specialized;

    /// <summary>
    /// Represents a view model for SimulationTemplateItemViewModel.
    /// </summary>
    public class SimulationTemplateItemViewModel : DataModelViewModelBase
    {
        private bool isFavorite;
        private SimulationTemplate simulationTemplate;

        /// <summary>
        /// Gets SimulationTemplate 
        /// </summary>
        public SimulationTemplate SimulationTemplate
        {
            get
            {
                return this.simulationTemplate;
            }
        }

        /// <summary>
        /// Gets or sets Name 
        /// </summary>
        public string Name
        {
            get
            {
                return this.simulationTemplate.Name;
            }

            set
            {
                this.simulationTemplate.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets Description 
        /// </summary>
        public string Description
        {
            get
            {
                return this.simulationTemplate.Description;
            }

            set
            {
                this.simulationTemplate.Description = value;
            }
        }

        /// <summary>
        /// Gets Libraries 
        /// </summary>
        public string Libraries
        {
            get
            {
                // An empty list means every loaded library, except unnamed ones and Submodels.
                if (this.simulationTemplate.Libraries.Count == 0)
                {
                    // An empty list means include all the libraries.
                    // Submodels library is excluded since we don't want to load it if it is not specifically added.
                    var libraries =
                        this.ClientDataModel.LibraryManager.Libraries.Where(
                                lib => !string.IsNullOrEmpty(lib.Name) && lib.Name != "Submodels")
                            .Select(lib => lib.Name);
                    // For libraries A, B and Submodels this yields "A, B".
                    return string.Join(", ", libraries.ToArray());
                }

                {
                    // a non-empty list mean only include the specified libraries
                    // Submodels library is excluded since we don't want to load it if it is not specifically added.
                    var libraries =
                        this.simulationTemplate.Libraries.Where(
                            libraryName => libraryName != "Submodels");
                    return string.Join(", ", libraries.ToArray());
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsFavorite.
        /// </summary>
        public bool IsFavorite
        {
            get
            {
                // The getter also updates the cached flag from the data model, so the setter's
                // comparison uses the current default rather than a stale value.
                return 
                    this.isFavorite =
                    (this.ClientDataModel.DefaultSimulationTemplate != null)
                    && this.ClientDataModel.DefaultSimulationTemplate == this.simulationTemplate;
            }

            set
            {
                if (value != this.isFavorite)
                {
                    this.isFavorite = value;
                    // Only one template can be the default; clearing favorite sets the default to
                    // null, even if another view had just set it.
                    this.ClientDataModel.DefaultSimulationTemplate = this.isFavorite ? this.simulationTemplate : null;

                    this.OnPropertyChanged("IsFavorite");
                }
            }
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        public string Icon
        {
            get
            {
                return this.simulationTemplate.Icon;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="template">The ISimulationTemplate</param>
        /// <param name="clientDataModel">The client data Model</param>
        public SimulationTemplateItemViewModel(SimulationTemplate template, IClientDataModel clientDataModel)
            : base(clientDataModel)
        {
            this.simulationTemplate = template;
            // Events on the long-lived data model keep this item alive until CleanUp detaches
            // them.
            this.ClientDataModel.PropertyChanged += this.OnClientDataModelPropertyChanged;
            this.ClientDataModel.LibraryManager.Libraries.CollectionChanged += this.OnLibrariesCollectionChanged;
        }

        private void OnLibrariesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    // Only adds and removes refresh the text; a reset or replace does not.
                    this.OnPropertyChanged("Libraries");
                    break;
            }
        }

        /// <summary>
        /// OnClientDataModelPropertyChanged
        /// </summary>
        private void OnClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DefaultSimulationTemplate")
            {
                // Any change of default can flip this item's flag, so every item re-announces it.
                this.OnPropertyChanged("IsFavorite");
            }
            else if (e.PropertyName == "LibraryRenameInfo")
            {
                // A library rename changes the names shown in the list.
                this.OnPropertyChanged("Libraries");
            }
        }

        public override void CleanUp()
        {
            this.ClearClientDataModelEvents();
            // After CleanUp, Name, Description, Libraries and IsFavorite would read a null
            // template, so the item must not be used again.
            this.simulationTemplate = null;
        }

        /// <summary>
        /// ClearClientDataModelEvents
        /// </summary>
        private void ClearClientDataModelEvents()
        {
            this.ClientDataModel.PropertyChanged -= this.OnClientDataModelPropertyChanged;
            this.ClientDataModel.LibraryManager.Libraries.CollectionChanged -= this.OnLibrariesCollectionChanged;
        }
    }
}
