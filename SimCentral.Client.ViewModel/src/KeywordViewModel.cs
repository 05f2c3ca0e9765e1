/*
 * Keeps one child keyword view model per kind of simulation item and decides which panel the
 * keyword view shows. The constructor builds ten children from the shared client data model and
 * subscribes to selection and preference messages on the bus. On each selection message the
 * handler clears the current view, records the selected object's type in the client data model,
 * forwards the selection to every child in list order, and finally sets ViewType to a string
 * naming the panel to show. Preference changes are passed only to children that implement
 * IPreferenceProcessor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices.Events;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.ViewModel.KeywordView;
using SimCentral.Client.ViewModel.SimManager;

namespace SimCentral.Client.ViewModel
{
    /// <summary>
    /// Class encapsulates ViewModel needed for managing keyword data
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class KeywordViewModel : IxvotoViewModelBase
    {
        #region Class members

        /// <summary>
        /// Assigned by InitializeMessageBus and set back to null in the finalizer after both
        /// subscriptions are removed, which is why it is not readonly.
        /// </summary>
        private IMessageBus messageBus;

        private readonly SimulationKeywordViewModel simulationKeywordViewModel;
        private readonly VariableKeywordViewModel variableKeywordViewModel;
        private readonly ParameterKeywordViewModel parameterKeywordViewModel;
        private readonly ParameterElementKeywordViewModel parameterElementKeywordViewModel;
        private readonly VariableElementKeywordViewModel variableElementKeywordViewModel;
        private readonly VariableArrayKeywordViewModel variableArrayKeywordViewModel;
        private readonly TrendKeywordViewModel trendKeywordViewModel;
        private readonly EquationKeywordViewModel equationKeywordViewModel;
        private readonly ModelKeywordViewModel modelKeywordViewModel;
        private readonly EquationElementKeywordViewModel equationElementKeywordViewModel;
        /// <summary>
        /// Holds the same ten instances as the typed fields, in the order they are created;
        /// selection and preference changes are dispatched to the children in this order.
        /// </summary>
        private readonly List<IKeywordViewItem> allViewModels;
        /// <summary>
        /// Shared data model; selection handling writes KeywordType into it.
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// Each of these read-only properties exposes one of the child view models created in the
        /// constructor; the instances never change for the life of this object.
        /// </summary>
        public EquationElementKeywordViewModel EquationElementKeywordViewModel
        {
            get { return equationElementKeywordViewModel; }
        }

        public SimulationKeywordViewModel SimulationKeywordViewModel
        {
            get { return simulationKeywordViewModel; }
        }

        public VariableKeywordViewModel VariableKeywordViewModel
        {
            get { return variableKeywordViewModel; }
        }

        public ParameterKeywordViewModel ParameterKeywordViewModel
        {
            get { return parameterKeywordViewModel; }
        }

        public ParameterElementKeywordViewModel ParameterElementKeywordViewModel
        {
            get { return parameterElementKeywordViewModel; }
        }

        public VariableElementKeywordViewModel VariableElementKeywordViewModel
        {
            get { return variableElementKeywordViewModel; }
        }

        public VariableArrayKeywordViewModel VariableArrayKeywordViewModel
        {
            get { return variableArrayKeywordViewModel; }
        }

        public TrendKeywordViewModel TrendKeywordViewModel
        {
            get { return trendKeywordViewModel; }
        }

        public EquationKeywordViewModel EquationKeywordViewModel
        {
            get { return equationKeywordViewModel; }
        }

        public ModelKeywordViewModel ModelKeywordViewModel
        {
            get { return modelKeywordViewModel; }
        }

        #endregion Class properities

        #region Class constructors and initialization

        /// <summary>
        /// Constructor that takes dependency on IClientDataModel, IMonitoringService and IMessageBus
        /// </summary>
        [ImportingConstructor]
        public KeywordViewModel(IClientDataModel clientDataModel, IMonitoringService monitoringService, IMessageBus messageBus)
            : this(clientDataModel, messageBus, monitoringService)
        {
        }

        #endregion Class constructors and initialization

        #region Class properties

        /// <summary>
        /// Empty means no panel is chosen; CleanUp resets it to empty before every new selection is
        /// mapped.
        /// </summary>
        private string viewType = String.Empty;

        /// <summary>
        /// Constructor that takes dependency on IClientDataModel, IMessageBus and IMonitoringService
        /// </summary>
        public KeywordViewModel(IClientDataModel clientDataModel, IMessageBus messageBus, IMonitoringService monitoringService)
        {
            // Reached directly or through the importing constructor, which passes the same three
            // services in a different parameter order. The bus subscriptions are made before the
            // children are built.
            InitializeMessageBus(messageBus);

            // Each element is assigned to its readonly field inside the collection initializer, so
            // every typed field and its list entry are the same object. The simulation child is
            // the only one built without the monitoring service.
            allViewModels = new List<IKeywordViewItem>
            {
                (simulationKeywordViewModel = new SimulationKeywordViewModel(clientDataModel)),
                (variableKeywordViewModel = new VariableKeywordViewModel(clientDataModel, monitoringService)),
                (parameterKeywordViewModel = new ParameterKeywordViewModel(clientDataModel, monitoringService)),
                (parameterElementKeywordViewModel = new ParameterElementKeywordViewModel(clientDataModel, monitoringService)),
                (variableElementKeywordViewModel = new VariableElementKeywordViewModel(clientDataModel, monitoringService)),
                (variableArrayKeywordViewModel = new VariableArrayKeywordViewModel(clientDataModel, monitoringService)),
                (equationKeywordViewModel = new EquationKeywordViewModel(clientDataModel, monitoringService)),
                (trendKeywordViewModel = new TrendKeywordViewModel(clientDataModel, monitoringService)),
                (modelKeywordViewModel = new ModelKeywordViewModel(clientDataModel, monitoringService)),
                (equationElementKeywordViewModel=new EquationElementKeywordViewModel(clientDataModel, monitoringService))
            };
            // Stored after the children are built; it is read later only by
            // SetDataModelProperties.
            this.clientDataModel = clientDataModel;
        }

        private void InitializeMessageBus(IMessageBus msgBus)
        {
            messageBus = msgBus;

            // Selection messages drive the whole keyword view through
            // SelectedItemsChangedEventHandler.
            messageBus.Subscribe<SelectedItemChangedEvent>(SelectedItemsChangedEventHandler);
            messageBus.Subscribe<PreferencesChangedEventArguments>(PreferenceChangeHandler);
        }

        private void PreferenceChangeHandler(PreferencesChangedEventArguments args)
        {
            foreach (IKeywordViewItem vm in allViewModels)
            {
                // Children that do not implement IPreferenceProcessor are skipped without notice.
                var preferenceProcessor = vm as IPreferenceProcessor;
                if (preferenceProcessor != null)
                {
                    preferenceProcessor.ProcessPreferenceChanged(args);
                }
            }
        }
        #endregion Class constructors and initialization

        #region Class finalization

        /// <summary>
        /// Removes the two handlers registered in InitializeMessageBus, in reverse order, and drops
        /// the bus reference; this runs only when the garbage collector finalizes the object.
        /// </summary>
        ~KeywordViewModel()
        {
            messageBus.Unsubscribe<PreferencesChangedEventArguments>(PreferenceChangeHandler);
            messageBus.Unsubscribe<SelectedItemChangedEvent>(SelectedItemsChangedEventHandler);
            messageBus = null;
        }

        #endregion Class finalization

        #region Event handlers

        /// <summary>
        /// Method to handle SelectedItemsChanged Events and update the necessary items on the Keyword View in the Client.
        /// </summary>
        /// <param name="itemChangeRequest">information about the selected item</param>
        private void SelectedItemsChangedEventHandler(SelectedItemChangedEvent itemChangeRequest)
        {
            // A null message is ignored and leaves the current view and ViewType untouched.
            if (itemChangeRequest == null)
                return;

            // The order matters: CleanUp first resets ViewType to empty, KeywordType is written
            // before the children are told about the new selection, and ViewType is set last. If
            // StackVisibility recognises none of the object's types, ViewType stays empty and no
            // panel is selected.
            CleanUp();
            SetDataModelProperties(itemChangeRequest.SelectedSimObject);
            UpdateAllKeywordViewModels(itemChangeRequest.SelectedSimObject);
            StackVisibility(itemChangeRequest.SelectedSimObject);
        }

        private void UpdateAllKeywordViewModels(object simObject)
        {
            foreach (var vm in allViewModels)
            {
                vm.SimManagerItemSelectChangeEventHandler(simObject);
            }
        }

        private void SetDataModelProperties(object parameter)
        {
            var item = parameter as ISimObject;
            // Only ISimObject selections update KeywordType; for any other selection the previous
            // KeywordType is kept.
            if (item != null)
                clientDataModel.KeywordType = item.EOType;
            }

        #endregion Event handlers

        #region Internal methods

        /// <summary>
        /// Only the simulation child is cleaned here; the other nine are not reset and simply
        /// receive the next selection. ClearView runs after the base cleanup.
        /// </summary>
        public override void CleanUp()
        {
            simulationKeywordViewModel.CleanUp();
            base.CleanUp();

            //clear KeywordView
            ClearView();
        }

        /// <summary>
        /// Setting ViewType to empty raises a change notification only if a panel was showing.
        /// </summary>
        public void ClearView()
        {
            ViewType = String.Empty;
        }

        private void StackVisibility(object parameter)
        {
            // ISimObject is tested first, so an object that would also match a later type is
            // mapped by the ISimObject overload. The remaining checks map element and equation
            // selections to fixed panel names; any other type leaves ViewType as it was.
            if ( parameter is ISimObject)
            {
                var item = parameter as ISimObject;
                StackVisibility(item);
            }
            else if ( parameter is Client.DataServices.DataModel.VariableElement )
			{
				ViewType = "VariableElement";
			}
            else if (parameter is RootEquationsViewModel)
            {
                ViewType = "Equation";
            }
            else if (parameter is Client.DataServices.DataModel.IEquationElement)
            {
                ViewType = "EquationElement";
            }
            else if ( parameter is IParameterElement )
			{
				ViewType = "ParameterElement";
			}
		}

        /// <summary>
        /// Variables that are DataModel.Variable and not scalar map to "VariableArray"; parameters
        /// map to their EOType when scalar and to "ParameterArray" otherwise; every other sim
        /// object maps to its EOType. The parameter branch requires the object to be a
        /// DataModel.Parameter, since the cast throws InvalidCastException otherwise.
        /// </summary>
        private void StackVisibility(ISimObject simObject)
        {
            if (simObject is IVariable)
            {
                ViewType = IsVectorVariable(simObject) ? "VariableArray" : simObject.EOType;
            }
            else if (simObject is IParameter)
                ViewType = ((Client.DataServices.DataModel.Parameter)simObject).IsScalar ? simObject.EOType : "ParameterArray";
            else
                ViewType = simObject.EOType;
		}

        /// <summary>
        /// Returns false for null or for an IVariable that is not a DataModel.Variable, so such
        /// variables fall back to their EOType.
        /// </summary>
        private static bool IsVectorVariable(object parameter)
        {
            var item = parameter as Client.DataServices.DataModel.Variable;
            return item != null && !item.IsScalar;
        }

        #endregion Internal methods

        #region Public methods

        /// <summary>
        /// Notifies only on a real change. Because each selection first sets it to empty, selecting
        /// two vector variables in a row still raises two notifications: one for empty and one for
        /// "VariableArray".
        /// </summary>
        public string ViewType
        {
            get { return viewType; }
            set
            {
                if ( viewType != value )
                {
                    viewType = value;
                    OnPropertyChanged("ViewType");
                }
            }
        }
        #endregion Public methods
    }
}
