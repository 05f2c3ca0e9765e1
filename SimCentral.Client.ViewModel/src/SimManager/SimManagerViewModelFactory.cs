/*
 * Wraps data-model objects (models, port instances, connectors, parameters, variables, plots,
 * elements and equations) in view models, handing each the shared services the factory holds. Two
 * factory methods choose a subclass by the runtime type of their input: port instances and
 * flowsheet equations. Model and connector view models receive the factory itself, so they can
 * build their children through it. ParameterElementViewModel adds selection and edit-mode state,
 * switched by two commands; edit mode turns on only when the element's owner is editable.
 */
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using Ixvoto.Utilities.Messaging;
using SimCentral.Client.IUIServices;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices.UILayout;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.Parameters;

namespace SimCentral.Client.ViewModel.SimManager
{
    /// <summary>
    /// View model for one parameter element that can be selected in the simulation manager and
    /// switched between read-only and editing display.
    /// </summary>
    public class ParameterElementViewModel :ParameterElementViewModelBase, ISimulationManagerSelectedItem
    {
        private bool isEditingMode;
        private bool isItemSelected;

        public ParameterElementViewModel(IParameterElement paraElement, IClientDataModel clientDataModel)
            : base(paraElement, clientDataModel)
        {
            // Both commands ignore their command parameter; the mode depends only on which command
            // runs.
            EditModeCommand = new DelegateCommand(SetEditMode);
            ReadOnlyModeCommand = new DelegateCommand(SetReadOnlyMode);
        }

        public DelegateCommand EditModeCommand { get; private set; }

        public System.Windows.Input.ICommand ReadOnlyModeCommand { get; private set; }

        public bool IsItemSelected
        {
            get { return isItemSelected; }
            set
            {
                isItemSelected = value;
                // Notification is raised on every set, even when the value is unchanged.
                OnPropertyChanged("IsItemSelected");
            }
        }

        public bool IsEditingMode
        {
            get { return isEditingMode; }
            set
            {
                isEditingMode = value;
                OnPropertyChanged("IsEditingMode");
            }
        }

        public void SetReadOnlyMode(object parameter)
        {
            IsEditingMode = false;
        }

        /// <summary>
        /// When the owner is not editable the call does nothing, so IsEditingMode keeps its current
        /// value rather than being forced to false.
        /// </summary>
        public void SetEditMode(object parameter)
        {
            if(ParameterElementModel.Owner.Editable)
                IsEditingMode = true;
        }

        /// <summary>
        /// Hands out the wrapped element model, not this view model, as the selected object.
        /// </summary>
        public object GetBindedObject()
        {
            return ParameterElementModel;
        }
    }

    public class SimManagerPortInstanceViewModel : SimManagerModelViewModel
    {
        private readonly IPortInstance instance;

        public SimManagerPortInstanceViewModel(IPortInstance portInstance, IMessageBus messageBus, IFilterService filterService, ISharedPaneManagerServices sharedPaneManagerServices, ISimManagerViewModelFactory factory, IMonitoringService monitoringService)
            : base( portInstance, messageBus, filterService, sharedPaneManagerServices, factory, monitoringService)
        {
            instance = portInstance;
        }

        /// <summary>
        /// A port is hidden only when it is a multi-port that is not itself a port element:
        /// IsMultiPort true and IsPortElement false gives true, and any port with IsMultiPort false
        /// is always shown.
        /// </summary>
        public override bool IsHidden => this.instance.IsMultiPort && !this.instance.IsPortElement;
    }


    public class SimManagerViewModelFactory : ISimManagerViewModelFactory
    {
        private readonly IMonitoringService monitoringService;
        private readonly IMessageBus messageBus;
        private readonly IFilterService filterService;
        private readonly IClientDataModel clientDataModel;
        private readonly ISharedPaneManagerServices sharedPaneManagerServices;
        private readonly IObjectPropertiesService objectPropertiesService;

        /// <summary>
        /// Resolves every dependency from the global ServiceProvider once, at construction; the
        /// instances are kept for the factory's lifetime.
        /// </summary>
        public SimManagerViewModelFactory() : this(
            ServiceProvider.Instance.GetService<IMonitoringService>(),
            ServiceProvider.Instance.GetService<IMessageBus>(),
            ServiceProvider.Instance.GetService<IFilterService>(),
            ServiceProvider.Instance.GetService<IClientDataModel>(),
            ServiceProvider.Instance.GetService<ISharedPaneManagerServices>(),
            ServiceProvider.Instance.GetService<IObjectPropertiesService>())
        {
        }

        /// <summary>
        /// objectPropertiesService may be omitted and stay null; it is passed on unchanged to
        /// parameter and variable view models.
        /// </summary>
        public SimManagerViewModelFactory(IMonitoringService monitoringService, IMessageBus messageBus, IFilterService filterService, IClientDataModel clientDataModel, ISharedPaneManagerServices sharedPaneManagerServices, IObjectPropertiesService objectPropertiesService = null)
        {
            this.monitoringService = monitoringService;
            this.messageBus = messageBus;
            this.filterService = filterService;
            this.clientDataModel = clientDataModel;
            this.sharedPaneManagerServices = sharedPaneManagerServices;
            this.objectPropertiesService = objectPropertiesService;
        }

        public SimManagerModelViewModel GetFromModel(IModel model)
        {
            // The port-instance check must come first, because a port instance would otherwise get
            // the plain model view model and lose its IsHidden rule.
            if (model is IPortInstance)
            {
                return new SimManagerPortInstanceViewModel((IPortInstance)model, messageBus, filterService, sharedPaneManagerServices, this, monitoringService);
            }
            else
            {
                return new SimManagerModelViewModel(model, messageBus, filterService, sharedPaneManagerServices, this, monitoringService);
            }
        }

        public ConnectorModelViewModel GetFromConnector(IConnectorInstance connector)
        {
            // Passing this lets the connector view model create further view models with the same
            // services.
            return new ConnectorModelViewModel(connector, clientDataModel, messageBus, filterService, monitoringService, sharedPaneManagerServices, this);
        }

        public ParameterViewModel GetFromParameter(IParameter parameter)
        {
            // Note that the monitoring service comes first here, while most other constructors
            // take the wrapped object first.
            return new ParameterViewModel(monitoringService, parameter, clientDataModel, filterService, objectPropertiesService);
        }

        public VariableViewModel GetFromVariable(Variable variable)
        {
            return new VariableViewModel(variable, clientDataModel, monitoringService, filterService, objectPropertiesService);
        }

        public PlotViewModel GetFromPlot(IPlot newItem)
        {
            return new PlotViewModel(newItem, clientDataModel, filterService);
        }

        public VariableElementViewModel GetFromVariableElement(VariableElement element)
        {
            return new VariableElementViewModel(element, clientDataModel);
        }

        public ParameterElementViewModel GetFromParameterElement(IParameterElement parameterElement)
        {
            return new ParameterElementViewModel(parameterElement, clientDataModel);
        }

        public EquationViewModel GetFromEquation(IEquation equation)
        {
            // Only flowsheet equations receive the message bus; any other equation, including one
            // whose runtime type is unrecognised, gets the base view model with just the
            // monitoring service.
            if (equation is IFlowsheetEquation)
                return new FlowsheetEquationViewModel(monitoringService, equation as IFlowsheetEquation, messageBus);
            else
                return new EquationViewModel(monitoringService, equation);
        }

        public EquationElementViewModel GetFromEquationElement(IEquationElement element)
        {
            return new EquationElementViewModel(element);
        }


        /// <summary>
        /// The root equations view model is built from the model and the filter service alone,
        /// without monitoring or messaging.
        /// </summary>
        public RootEquationsViewModel GetRootEquation(IModel modelM)
        {
            return new RootEquationsViewModel(modelM, filterService);
        }
    }
}
