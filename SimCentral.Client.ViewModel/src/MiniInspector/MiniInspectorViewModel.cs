/*
 * Shows the variables and parameters of one model in a grid and keeps that grid current. Each
 * constructor chains down to the first, which builds the shared
 * VariablesAndParametersViewModelsContainer, starts watching the selected role, and loads the
 * model's rows. The longer constructors then add a preference subscription and, for an IModel, a
 * property-changed monitor on the resolved model. A change of selected role, or of that role's
 * Favorites, clears the rows and rebuilds them for the same Model. CleanUp undoes every
 * subscription, so it should be called before the instance is dropped.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

using Ixvoto.Utilities;
using Ixvoto.Utilities.IBrowse;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Interfaces;

namespace SimCentral.Client.ViewModel.MiniInspector
{
    public class MiniInspectorViewModel : IxvotoViewModelBaseDeprecated, IVariableAndParameterGridViewModel, IBaseInspectorViewModel
    {
        #region Fields

        /// <summary>
        /// Holds the grid rows, the current model and the watched role; every public grid method
        /// below just forwards to it.
        /// </summary>
        private readonly VariablesAndParametersViewModelsContainer state;

        private readonly IMonitoringService monitoringService;

        /// <summary>
        /// Stays null when the first constructor is used directly, which is why CleanUp reaches it
        /// through a null-conditional call.
        /// </summary>
        private readonly IMessageBus messageBus;

        /// <summary>
        /// Set only by the IModel constructor, to the resolved model that receives the
        /// property-changed monitor.
        /// </summary>
        private readonly IModel monitoredModel;

        #endregion

        #region Constructors and Destructors
        public MiniInspectorViewModel(object parameter, IMonitoringService monitoringService)
        {
            // Runs before any state is built, so a null parameter stops construction before any
            // event handler is attached.
            parameter.ThrowIfNullArgument(nameof(parameter), message: string.Empty);

            this.monitoringService = monitoringService;
            this.state = new VariablesAndParametersViewModelsContainer(
                ServerFactory.ClientDataModel,
                true,
                monitoringService);

            // Role monitoring starts before Initialize so a role change is caught even while the
            // first rows are being built.
            this.MonitorRoleFavoritesProperty();
            this.Initialize(parameter);
        }

        public MiniInspectorViewModel(object parameter, IMessageBus messageBus, IMonitoringService monitoringService): this(parameter, monitoringService)
        {
            messageBus.ThrowIfNullArgument(nameof(messageBus), string.Empty);

            this.messageBus = messageBus;
            this.messageBus.Subscribe<PreferencesChangedEventArguments>(this.PreferenceChanged);
        }

        /// <summary>
        /// Chaining means the first constructor has already called Initialize with the model as
        /// passed, so Model keeps that value; only the resolved model is monitored and becomes the
        /// container's CurrentModel.
        /// </summary>
        public MiniInspectorViewModel(IModel model, IMonitoringService monitoringService, IMessageBus messageBus) : this(model, messageBus, monitoringService)
        {
            model = model.Resolve();

            if (model != null)
            {
                this.monitoringService.SetupMonitorForModel(model, IBrowseMonitors.PropertyChanged ,true);
                this.monitoredModel = model;

                this.state.CurrentModel = model;
            }
        }

        #endregion

        #region Public Properties

        public object SelectedItem { get; set; }

        public ObservableCollection<IGridDataItem> VariablesAndParameters => this.state.VariablesAndParameters;

        public IModel TopModel => this.state.TopModel;

        public IModel Model { get; private set; }

        #endregion

        #region Public Methods

        public override void CleanUp()
        {
            // Null-conditional because messageBus and monitoringService are only assigned by some
            // constructors.
            this.messageBus?.Unsubscribe<PreferencesChangedEventArguments>(this.PreferenceChanged);

            this.UnmonitorRoleFavoritesProperty();
            this.CleanUpModelAndChildren();
            // Falls back to Model when no resolved model was monitored, i.e. when one of the first
            // two constructors built this instance.
            this.monitoringService?.UnsubscribeIBrowse(this.monitoredModel ?? this.Model, IBrowseMonitors.PropertyChanged);

            this.state.CurrentModel = null;
            this.SelectedItem = null;
        }

        public void InsertAllVariableElements(IVariable variable)
        {
            this.state.InsertAllVariableElements(variable);
        }

        public void RemoveAllVariableElements(IVariable variable)
        {
            this.state.RemoveAllVariableElements(variable);
        }

        public void InsertAllParameterElements(IParameter parameter)
        {
            this.state.InsertAllParameterElements(parameter);
        }

        public void RemoveAllParameterElements(IParameter parameter)
        {
            this.state.RemoveAllParameterElements(parameter);
        }

        public void InsertElevatedArraySubmodelElements(IGridDataItem arraySubmodelHeaderVm)
        {
            this.state.InsertElevatedArraySubmodelElements(arraySubmodelHeaderVm);
        }

        public void RemoveElevatedArraySubmodelElements(string arraySubmodelHeaderName)
        {
            this.state.RemoveElevatedArraySubmodelElements(arraySubmodelHeaderName);
        }

        #endregion

        #region Methods

        private void PreferenceChanged(PreferencesChangedEventArguments args)
        {
            // Each row is cast directly, so a row that does not implement IPreferenceProcessor
            // throws InvalidCastException.
            foreach (IGridDataItem itm in this.VariablesAndParameters)
            {
                ((IPreferenceProcessor)itm).ProcessPreferenceChanged(args);
            }
        }

        private void Initialize(object parameter)
        {
            // A direct cast: a non-null parameter that is not an IModel throws
            // InvalidCastException here.
            this.Model = (IModel)parameter;

            if (this.Model != null)
            {
                this.state.CurrentModel = this.Model;
                this.state.AddParametersAndVariablesViewModels();
                // Collection change subscriptions are added only after the rows exist, and
                // CleanUpModelAndChildren removes them under the same Model null check.
                this.state.SubscribeCollectionChanges();
            }
        }

        /// <summary>
        /// Rebuilds from scratch: the old rows and subscriptions are removed first, so Initialize
        /// cannot double-subscribe.
        /// </summary>
        private void Refresh()
        {
            CleanUpModelAndChildren();
            Initialize(Model);
        }

        #region favorites monitor and responders

        private void MonitorRoleFavoritesProperty()
        {
            this.state.Role = ServerFactory.ClientDataModel.SelectedRole;

            if (this.state.Role != null)
            {
                this.state.Role.PropertyChanged += this.OnSelectedRolePropertyChanged;
            }

            ServerFactory.ClientDataModel.PropertyChanged += this.OnSelectedRoleChanged;
        }

        private void UnmonitorRoleFavoritesProperty()
        {
            if (this.state.Role != null)
            {
                this.state.Role.PropertyChanged -= this.OnSelectedRolePropertyChanged;
            }

            ServerFactory.ClientDataModel.PropertyChanged -= this.OnSelectedRoleChanged;
            this.state.Role = null;
        }

        /// <summary>
        /// Listens to the whole client data model and reacts only to SelectedRole, moving the
        /// Favorites handler from the old role to the new one so only one role is watched at a
        /// time.
        /// </summary>
        private void OnSelectedRoleChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedRole")
            {
                if (this.state.Role != null)
                {
                    this.state.Role.PropertyChanged -= this.OnSelectedRolePropertyChanged;
                }

                this.state.Role = ServerFactory.ClientDataModel.SelectedRole;

                if (this.state.Role != null)
                {
                    this.state.Role.PropertyChanged += this.OnSelectedRolePropertyChanged;
                }

                Refresh();
            }
        }

        private void OnSelectedRolePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Favorites")
            {
                Refresh();
            }
        }

        #endregion

        private void CleanUpModelAndChildren()
        {
            void CleanCollections()
            {
                this.state.VariablesAndParameters.Clear();
            }

            void CleanModel()
            {
                if (this.Model != null)
                {
                    this.state.UnSubscribeVariableParameterChanges();
                    this.state.UnSubscribeCollectionChanges();
                }
            }

            // Selection is cleared before the rows are removed, then unsubscribing happens only
            // when a Model was loaded.
            this.state.CleanSelectedVariableAndParameter();
            CleanCollections();
            CleanModel();
        }

        #endregion
    }
}
