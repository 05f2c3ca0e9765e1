using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Input;
using SimCentral.Client.ViewModel.Interfaces;
using System.Collections.Generic;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.ViewModel.SimManager
{
    /// <summary>
    /// The ViewModel class for IPlot. This class binds the underlying IPlot to the tree view and context menu binding on the UI.
    /// It has a dependency on SimCentral.Client.IUIServices.
    /// </summary>
    public class PlotViewModel : IxvotoViewModelBase, IEditSimObject, ISimulationManagerSelectedItem, ISimulationManagerViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of SimCentral.Client.ViewModel.SimManager.PlotViewModel with given IPlot
        /// </summary>
        /// <param name="plot">Specifies the plot</param>
        /// <param name="clientDataModel">Specifies the client data model</param>
        /// <param name="filterService">Specifies the filter service</param>
        public PlotViewModel(IPlot plot, IClientDataModel clientDataModel, IFilterService filterService)
        {
            AssertUtilities.IsNotNull(plot);
            
            this.plot = plot;
            Name = this.plot.Name;
            
            // The id is new per view model instance, so two view models over the same plot get
            // different ids.
            uniqueId = System.Guid.NewGuid().ToString();
            this.plot.PropertyChanged += PlotPropertyChanged;
            
            InitializeCommands();
            this.clientDataModel = clientDataModel;

            this.filterService = filterService;
            this.filterService.PropertyChanged += FilterServicePropertyChanged;
            // Evaluated once here so IsFiltered reflects the current preferences before any change
            // event arrives.
            RefreshFilter();
        }


      /// <summary>
      /// The trigger to refresh the filter
      /// </summary>
      /// <param name="sender">the sender</param>
      /// <param name="e">the arguments</param>
        void FilterServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PlotFilter" || e.PropertyName == "PartialFilter")
            {
                RefreshFilter();
            }
        }

        /// <summary>
        /// Releases the event subscriptions and cleans up the view model.
        /// </summary>
        public override void CleanUp()
        {
            // RemoveEventHandlers below detaches this handler again; removing a handler that is
            // not attached has no effect.
            filterService.PropertyChanged -= FilterServicePropertyChanged; 
            base.CleanUp();
            RemoveEventHandlers();
        }
        /// <summary>
        /// Gets a Boolean attribute Ishidden that hides a particular member in the property window
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a unique Id representing a plot
        /// </summary>
        public string UniqueId
        {
            get
            {
                return uniqueId;
            }
        }

        /// <summary>
        /// Gets the Delete command associated with the Plot
        /// </summary>
        public ICommand DeleteCommand { get; private set; }

        /// <summary>
        /// Gets the Edit mode command associated with the Plot
        /// </summary>
        public ICommand EditModeCommand { get; private set; }

        /// <summary>
        /// Gets the properties command associated with the Plot
        /// </summary>
        public ICommand PropertiesCommand { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Plot is in editing mode
        /// </summary>
        public bool IsEditingMode
        {
            get
            {
                return isEditingMode;
            }
            set
            {
                if (isEditingMode != value)
                {
                    isEditingMode = value;
                    OnPropertyChanged("IsEditingMode");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Plot is selected in the tree view
        /// </summary>
        public bool IsItemSelected
        {
            get
            {
                return isItemSelected;
            }
            set
            {
                if (isItemSelected != value)
                {
                    isItemSelected = value;
                    OnPropertyChanged("IsItemSelected");
                }
            }
        }

        /// <summary>
        /// Gets the Plot bound to this view model
        /// </summary>
        public IPlot Plot
        {
            get
            {
                return plot;
            }
        }

        /// <summary>
        /// Gets or sets the name of the Plot
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the Boolean value indicating whether a particular Plot is filtered or not
        /// </summary>
        public bool IsFiltered
        {
            get
            {
                return isFiltered;
            }
            private set
            {
                if (isFiltered != value)
                {
                    isFiltered = value;
                    OnPropertyChanged("IsFiltered");
                }
            }
        }

        /// <summary>
        /// Gets the ReadOnlyMode Command associated with the Plot
        /// </summary>
        public ICommand ReadOnlyModeCommand { get; private set; }

        /// <summary>
        /// Gets the Rename command associated with the Plot
        /// </summary>
        public ICommand RenameCommand { get; private set; }

        /// <summary>
        /// Gets the tool tip of the Plot
        /// </summary>
        public string ToolTip
        {
            get
            {
                return plot.ToolTip;
            }
        }

        /// <summary>
        /// Gets a Boolean value indicating whether a Plot has children or not
        /// </summary>
        public bool HasChildren
        {
            get
            {
                return hasChildren;
            }
            set
            {
                hasChildren = value;
            }
        }

        /// <summary>
        /// Initializes commands associated with a Plot.
        /// </summary>
        private void InitializeCommands()
        {
            DeleteCommand = new DelegateCommand(Delete);
            // The inline delegate ignores its parameter and only leaves edit mode; it is the
            // counterpart of SetEditMode and does not check Editable.
            EditModeCommand = new DelegateCommand(SetEditMode);
            ReadOnlyModeCommand = new DelegateCommand(delegate { IsEditingMode = false; });
            RenameCommand = new DelegateCommand(Rename);
            PropertiesCommand = new DelegateCommand(ShowPlotProperties);
        }

        /// <summary>
        /// Removes a Plot from the tree view
        /// </summary>
        /// <param name="parameter">The parameter of the command for actions taken by the user</param>
        public void Delete(object parameter)
        {
            AssertUtilities.IsNotNull(plot);
            plot.RequestDeleteFromCollection();
        }

        /// <summary>
        /// Removes the unused event handler on a Plot
        /// </summary>
        public void RemoveEventHandlers()
        {
            this.plot.PropertyChanged -= PlotPropertyChanged;
            filterService.PropertyChanged -= FilterServicePropertyChanged;
            if (clientDataModel?.ClientDataAccess != null)
            {
                clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            }
        }
        /// <summary>
        /// Renames a Plot in the tree view
        /// </summary>
        /// <param name="parameter">The parameter of the command for actions taken by the user</param>
        public void Rename(object parameter)
        {
           var renameParameter = parameter as string;
           Rename(renameParameter);
        }

        /// <summary>
        /// Renames a Plot on a particular Plot
        /// </summary>
        /// <param name="newPlotName">The new name of the Plot</param>
        private void Rename(string newPlotName)
        {
            if(plot != null && IxvotoViewModelBase.NameCanBeChanged(newPlotName, plot.Name))
            {
                // The handler is attached just before the rename request so that an error for this
                // rename reaches this view model; DataAccessErrorMessageReceived detaches it on
                // the first message for a rename recorded here, and any earlier copy is detached first,
                // so only one copy is ever attached.
                clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
                clientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
                SimObjectRename(newPlotName, this.plot);
            }
        }


        /// <summary>
        /// Process the error message received event args. This method is needed as the Event Argument variable, error messages. has protected accessibility
        /// </summary>
        /// <param name="key">Key of the error message</param>
        /// <param name="message">Message</param>
        internal void DataAccessErrorMessageReceived(string key, string message)
        {
            // Messages for another object's rename are left for it; the first one for a rename
            // recorded here unsubscribes, even an empty one.
            if (!RenamedSimObjects.ContainsKey(key)) return;
            clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            
            if(!string.IsNullOrWhiteSpace(message))
            {
                // A non-empty message means the rename was refused, so the node returns to edit
                // mode for the user to correct the name.
                IsEditingMode = true;
                ProcessRenameErrorMessage(key, message);
            }
        }

        /// <summary>
        /// Process the error message upon RequestSimObjectRename
        /// </summary>
        /// <param name="key">The key received from datamodel.ErrorMessageReceived event </param>
        /// <param name="message">The message received from datamodel.ErrorMessageReceived event</param>
        private void ProcessRenameErrorMessage(string key, string message)
        {
            string renamedPlotName; 
            // Only a key recorded in RenamedSimObjects is handled; messages for unknown keys are
            // ignored and leave Name unchanged.
            if (RenamedSimObjects.TryGetValue(key, out renamedPlotName))
            {
                // Error is set before raising the Name change and cleared afterwards, so the
                // binding sees the error while the name is reverted.
                Error = message;
                Name = renamedPlotName;
                OnPropertyChanged("Name");
                Error = null;

                // The entry is removed once handled, so a repeated message with the same key does
                // nothing.
                RenamedSimObjects.Remove(key);
            }
        }

        /// <summary>
        /// Opens the Properties of the Plot
        /// </summary>
        /// <param name="parameter">The floating parameter</param>
        public void ShowPlotProperties(object parameter)
        {
            // Any non-null parameter, whatever its value, opens the pane floating; null docks it.
            bool floating = parameter != null;
            var sharedPaneManagerServices = DependencyContainer.ServiceProvider.GetService<ISharedPaneManagerServices>(DependencyContainer.ServiceProvider.Instance);

            // Only Trend and Profile plots open a pane; other engineering types fall through and
            // nothing is shown.
            switch (plot.EngType)
                {
                case EngineeringType.Trend:
                        sharedPaneManagerServices.ShowPane("Trend", plot, floating);
                        break;

                case EngineeringType.Profile:
                                sharedPaneManagerServices.ShowPane("Profile", plot, floating);
                    break;
                }
        }

        /// <summary>
        /// Edits a Plot in the tree view by changing the status of the plot to edit mode.
        /// </summary>
        /// <param name="parameter">The parameter of the command for actions taken by the user</param>
        public void SetEditMode(object parameter)
        {
            if (plot.Editable)
            {
                IsEditingMode = true;
            }
        }

        /// <summary>
        /// The PlotChanged method triggers PropertyChanged hanlders to execute
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="e">the properties arguments</param>
        private void PlotPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                Name = plot.Name;
                // A rename can only change the result of the name filter, so the filter is
                // refreshed only when a partial filter is active.
                if (filterService.PartialFilter.Count > 0)
                {
                    RefreshFilter();
                }
            }

            // Every plot property change, including Name, is forwarded under the same name so
            // bindings on this view model update.
            OnPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// The Trends filter to trigger onpropertychanged to execute
        /// </summary>
        void RefreshFilter()
        {
            bool boolValue;
            // Visible when either no partial text is set or the name contains the first key,
            // case-insensitively, and the "Trends" entry is absent or true. Example: partial key
            // "fl" and Trends=true shows "Flow1" but hides "Temp1".
            IsFiltered = (filterService.PartialFilter.Count == 0 
                            || plot.Name.Contains(filterService.PartialFilter.Keys.First(), StringComparison.CurrentCultureIgnoreCase))
                            && (!filterService.PlotFilter.TryGetValue("Trends", out boolValue) || boolValue);
        }

        public object GetBindedObject()
        {
            return plot;
        }

        /// <summary>
        /// Indicates whether the plot has children.
        /// </summary>
        private bool hasChildren;

        /// <summary>
        /// Status to indicate whether the simulation object is in editing mode or not.
        /// </summary>
        private bool isEditingMode;

        /// <summary>
        /// Status to indicate whether the simulation object is selected in the tree view or not.
        /// </summary>
        private bool isItemSelected;

        private readonly string uniqueId;
        /// <summary>
        /// Starts true so the plot is shown until the first filter evaluation says otherwise.
        /// </summary>
        private bool isFiltered = true;

        /// <summary>
        /// Filter Service for filtering the simulation object
        /// </summary>
        private readonly IFilterService filterService;

        /// <summary>
        /// IClientDataModel instance for the View Model to utilize
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// Represents the plot bound to the view model
        /// </summary>
        private readonly IPlot plot;
    }
}
