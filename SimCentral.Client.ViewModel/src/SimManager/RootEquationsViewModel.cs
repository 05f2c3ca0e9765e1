using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.ViewModel.Interfaces;

namespace SimCentral.Client.ViewModel.SimManager
{
    /// <summary>
    /// The ViewModel class for IModel bound to TreeView.
    /// It has a dependency on SimCentral.Client.IUIServices.
    /// </summary>
    public class RootEquationsViewModel : IxvotoViewModelBase, ISimulationManagerSelectedItem, ISimulationManagerTreeExpandable
    {
        #region constants

        private const string RootEquationsName = "Equations";

        #endregion

        /// <summary>
        /// Initializes a new instance of the RootEquationsViewModel class
        /// </summary>
        /// <param name="model">The model holding the equations</param>
        /// <param name="filterService">filter service responsible for showing or hiding the equations</param>
        public RootEquationsViewModel(IModel model, IFilterService filterService)
        {
            Name = RootEquationsName;
            modelM = model;
            this.filterService = filterService;
            Initialize();
        }

        /// <summary>
        /// Update the <see cref="IsFiltered"/> property when the filter service
        /// <see cref="IFilterService.EquationFilter"/> property has changed.
        /// </summary>
        /// <param name="sender">The object that notify the property changed event</param>
        /// <param name="e">Property name</param>
        private void FilterServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "EquationFilter")
            {
                RefreshFilter();
            }
        }

        public DelegateCommand AddEquationCommand { get; private set; }

        #region properties

        /// <summary>
        /// Gets the IModel bound to this ViewModel
        /// </summary>
        public IModel Model
        {
            get
            {
                return modelM;
            }
        }

        /// <summary>
        /// Holds Error type status of the equations
        /// </summary>
        public string EquationsErrorType
        {
            get
            {
                return equationsErrorType;
            }

            private set
            {
                SetProperty(ref equationsErrorType, value, "EquationsErrorType");
            }
        }

        /// <summary>
        /// Holds Tooltip text associated with the type of error that occurs
        /// </summary>
        public string ToolTip
        {
            get
            {
                return toolTip;
            }

            private set
            {
                SetProperty(ref toolTip, value, "ToolTip");
            }
        }

        /// <summary>
        /// Expands a particular tree item or the equations
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }

            set
            {
                if (isExpanded != value)
                {
                    isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tree item is selected
        /// </summary>
        public bool IsItemSelected
        {
            get
            {
                return isItemSelected;
            }

            set
            {
                SetProperty(ref isItemSelected, value, "IsItemSelected");
            }
        }

        /// <summary>
        /// Gets a Boolean value indicating whether equations of a particular tree item is filtered or not
        /// </summary>
        public bool IsFiltered
        {
            get
            {
                return isFiltered;
            }

            private set
            {
                SetProperty(ref isFiltered, value, "IsFiltered");
            }
        }

        /// <summary>
        /// Gets a Boolean value indicating whether equations of a particular tree item are editable or not
        /// </summary>
        public bool IsEditable
        {
            get
            {
                // Only equations whose first primary key has exactly three original levels count
                // as editable; an empty list is not editable.
                return modelM != null && modelM.Equations.Count > 0 && modelM.Equations[0].PrimaryKeyInfo.OriginalLevels.Count == 3;
            }
        }

        /// <summary>
        /// Gets or sets the name of a particular tree item
        /// </summary>
        public string Name { get; set; }
        #endregion

        /// <summary>
        /// Adds new equations in the tree view to a particular simulation object
        /// </summary>
        /// <param name="parameter">The parameter of the command for actions taken by users</param>
        public void AddEquation(object parameter)
        {
            modelM.CreateObject("Equation");
        }

        /// <summary>
        /// Method used to initialize commands associated with equations and handle property changed and collection changed events
        /// </summary>
        private void Initialize()
        {
            if (modelM.Editable)
            {
                AddEquationCommand = new DelegateCommand(AddEquation);
            }

            SubscribeFilterHandlers();
            UpdateErrorTypeAndTooltip();
        }

        /// <summary>
        /// Update the <see cref="EquationsErrorType"/> and <see cref="ToolTip"/>.
        /// </summary>
        public void UpdateErrorTypeAndTooltip()
        {
            // Checks run in priority order: not solved, then input error, then input warning; the
            // first match sets status and tool tip and stops.
            if (UpdateNotSolvedStatus())
            {
                return;
            }

            if (UpdateInputErrorStatus())
            {
                return;
            }

            if (UpdateInputWarningStatus())
            {
                return;
            }

            EquationsErrorType = "NoError";
            // With exactly one child equation the tool tip names it; with zero or several the
            // generic text is used.
            ToolTip = childrenEquations.Count == 1 ? string.Format(CultureInfo.InvariantCulture, "{0}: {1}", childrenEquations[0].Equation.Name, "This equation is part of a square system.") : StringResources.NoErrorToolTip;
        }

        /// <summary>
        /// Check if there has any equation has input error, if yes will update <see cref="EquationsErrorType"></see> and <see cref="ToolTip"></see>
        /// and return true; else return false
        /// </summary>
        /// <returns>Return true if update the <see cref="ToolTip"></see> else return false</returns>
        private bool UpdateInputErrorStatus()
        {
            // Only the first entry of each equation's error list decides its category. Take(2) is
            // enough because the code only needs to tell one match from several.
            var listOfInputErrorEquation = childrenEquations.Where(evm => evm.Equation.ErrorList.Count > 0 && evm.Equation.ErrorList[0].ErrorType == Ixvoto.Utilities.Errors.ModelErrorType.INPUT).Take(2).ToList();
            if (listOfInputErrorEquation.Count >= 1)
            {
                EquationsErrorType = "InputError";
                ToolTip = StringResources.InputErrorTooltip;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if there has any equation has not solved error, if yes will update <see cref="EquationsErrorType"></see> and <see cref="ToolTip"></see>
        /// and return true; else return false
        /// </summary>
        /// <returns>Return true if update the <see cref="ToolTip"></see> else return false</returns>
        private bool UpdateNotSolvedStatus()
        {
            var equationsWithError = childrenEquations.Where(evm => evm.Equation.ErrorList.Count > 0 && evm.Equation.ErrorList[0].ErrorType == Ixvoto.Utilities.Errors.ModelErrorType.NOT_SOLVED).Take(2).ToList();
            if (equationsWithError.Count >= 1)
            {
                EquationsErrorType = "NotSolved";
                // With one not-solved equation its own name and tool tip are shown; with two or
                // more the generic not-solved text is used.
                ToolTip = equationsWithError.Count == 1 ? string.Format(CultureInfo.InvariantCulture, "{0}: {1}", equationsWithError[0].Name, equationsWithError[0].ToolTip) : StringResources.NotSolvedTooltip;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if there has any equation has input warning, if yes will update <see cref="EquationsErrorType"></see> and <see cref="ToolTip"></see>.
        /// and return true; else return false.
        /// </summary>
        /// <returns>Return true if update the <see cref="ToolTip"></see> else return false</returns>
        private bool UpdateInputWarningStatus()
        {
            var listOfInputWarningEquation = childrenEquations.Where(evm => evm.Equation.ErrorList.Count > 0 && evm.Equation.ErrorList[0].ErrorType == Ixvoto.Utilities.Errors.ModelErrorType.INPUT_WARNING).Take(2).ToList();
            if (listOfInputWarningEquation.Count >= 1)
            {
                EquationsErrorType = "InputWarning";
                ToolTip = listOfInputWarningEquation.Count == 1 ? string.Format(CultureInfo.InvariantCulture, "{0}: {1}", listOfInputWarningEquation[0].Name, listOfInputWarningEquation[0].ToolTip) : StringResources.InputWarningToolTip;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Remove or add the equation's <see cref="INotifyPropertyChanged.PropertyChanged"/> when the equations collection changed.
        /// </summary>
        /// <param name="sender">The object that is raise the collection change event</param>
        /// <param name="e">Collection changed event arguments</param>
        private void OnEquationsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Equations added to the model get the error handler here, matching those
                    // hooked at start-up in SubscribeFilterHandlers.
                    HookEquations(e.NewItems);

                    UpdateErrorTypeAndTooltip();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IEquation equation in e.OldItems)
                    {
                        equation.PropertyChanged -= OnEquationsPropertyChanged;
                        hookedEquations.Remove(equation);
                    }

                    UpdateErrorTypeAndTooltip();
                    break;
                // A reset carries no old items, so the tracked equations are detached and the
                // current ones hooked before the status is recomputed.
                case NotifyCollectionChangedAction.Reset:
                    UnhookEquations();
                    HookEquations(modelM.Equations);

                    UpdateErrorTypeAndTooltip();
                    break;
            }
        }

        /// <summary>
        /// Update the error type and tooltip when the <see cref="INotifyPropertyChanged.PropertyChanged"/> event raised
        /// </summary>
        /// <param name="sender">The object that is raise the collection change event</param>
        /// <param name="e">Property changed event arguments</param>
        private void OnEquationsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to ErrorType trigger a recount, so other property changes cost nothing.
            if (e.PropertyName == "ErrorType")
            {
                UpdateErrorTypeAndTooltip();
            }
        }

        /// <summary>
        /// Method used to apply the filter to any collection of simulation objects
        /// based on their availability in the preference panel
        /// </summary>
        private void SubscribeFilterHandlers()
        {
            filterService.PropertyChanged += FilterServicePropertyChanged;
            RefreshFilter();

            // The collection handler is attached before hooking existing children so later
            // additions are covered too.
            modelM.Equations.CollectionChanged += OnEquationsCollectionChanged;
            HookEquations(modelM.Equations);
        }

        private void HookEquations(IEnumerable equations)
        {
            foreach (IEquation equation in equations)
            {
                equation.PropertyChanged += OnEquationsPropertyChanged;
                hookedEquations.Add(equation);
            }
        }

        private void UnhookEquations()
        {
            foreach (IEquation equation in hookedEquations)
            {
                equation.PropertyChanged -= OnEquationsPropertyChanged;
            }

            hookedEquations.Clear();
        }

        /// <summary>
        /// The Equations filter to trigger onpropertychanged to execute
        /// </summary>
        private void RefreshFilter()
        {
                // Shown when no equation filter is set or the model has no equations; otherwise
                // the level count of the first equation's key decides: three levels means
                // flowsheet, more than three means a model or connection equation depending on
                // IsConnectionModel.
                IsFiltered = filterService.EquationFilter.Count == 0 || modelM.Equations.Count == 0
                    || (filterService.EquationFilter.TryGetValue("Flowsheet", out bool flowsheetFilter) && flowsheetFilter && modelM.Equations[0].PrimaryKeyInfo.OriginalLevels.Count == 3)
                    || (filterService.EquationFilter.TryGetValue("Model", out bool modelFilter) && modelFilter && modelM.Equations[0].PrimaryKeyInfo.OriginalLevels.Count > 3 && !modelM.IsConnectionModel)
                    || (filterService.EquationFilter.TryGetValue("Connection", out bool connectionFilter) && connectionFilter && modelM.Equations[0].PrimaryKeyInfo.OriginalLevels.Count > 3 && modelM.IsConnectionModel);
        }

        /// <summary>
        /// Method implementation to clear an observable collection of simulation objects
        /// </summary>
        public override void CleanUp()
        {
            filterService.PropertyChanged -= FilterServicePropertyChanged;
            // Handlers attached to individual equations are removed here as well.
            modelM.Equations.CollectionChanged -= OnEquationsCollectionChanged;
            UnhookEquations();
            base.CleanUp();
        }

        public ObservableCollection<EquationViewModel> ChildrenEquations
        {
            get
            {
                return childrenEquations;
            }
        }

        public object GetBindedObject()
        {
            return this;
        }


        /// <summary>
        /// The child equation view models
        /// </summary>
        private readonly ObservableCollection<EquationViewModel> childrenEquations = new ObservableCollection<EquationViewModel>();

        /// <summary>
        /// The equations whose property changed event is handled by this view model
        /// </summary>
        private readonly List<IEquation> hookedEquations = new List<IEquation>();

        /// <summary>
        /// Status to indicate simulation object in the treeview is expanded or not
        /// </summary>
        private bool isExpanded;

        /// <summary>
        /// Status to indicate whether a tree item is selected or not
        /// </summary>
        private bool isItemSelected;

        /// <summary>
        /// Status to indicate whether the equations pass the filter
        /// </summary>
        private bool isFiltered = true;

        /// <summary>
        /// Represents a model bound the view
        /// </summary>
        private readonly IModel modelM;

        /// <summary>
        /// Represents filterService
        /// </summary>
        private readonly IFilterService filterService;

        /// <summary>
        /// equations error type
        /// </summary>
        private string equationsErrorType = string.Empty;

        /// <summary>
        /// equations error tool tips
        /// </summary>
        private string toolTip = string.Empty;
    }
}
