/*
 * Presents one equation in the simulation manager and forwards edits to the server. It mirrors the
 * model's Name, and edits to Description, Formula, deletion and renames are sent to the model or
 * server rather than changed locally. When the equation is a comp list, it is registered with the
 * monitoring service. The change handler turns that registration on or off when IsCompList flips.
 * A rename attaches a one-shot error listener, and a matching server error restores the name and
 * re-enters edit mode. RemoveHandlers undoes the monitoring, the subscriptions and the child view
 * models, then drops the equation reference, so nothing may use it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Interfaces;
using DelegateCommand = Ixvoto.Utilities.ViewModel.DelegateCommand;

namespace SimCentral.Client.ViewModel.SimManager
{
    public class EquationViewModel : IxvotoViewModelBase, IEditSimObject, ISimulationManagerSelectedItem,
        ISimulationManagerViewModelBase, ISimulationManagerTreeExpandable
    {
        private readonly IMonitoringService monitoringService;

        protected IEquation equation;
        private bool isEditingMode;
        private bool isItemSelected;
        private bool isExpanded;

        public long ObjectKey { get; set; }

        /// <summary>
        /// Element view models shown under a comp-list equation. RemoveHandlers calls CleanUp on
        /// each one, so they are released along with this view model.
        /// </summary>
        public ObservableRangeCollection<EquationElementViewModel> EquationChildren { get; } =
            new ObservableRangeCollection<EquationElementViewModel>();

        public EquationViewModel(IMonitoringService monitoringService, IEquation equation)
        {
            monitoringService.ThrowIfNullArgument("monitoringService", string.Empty);
            equation.ThrowIfNullArgument("equation", string.Empty);

            // A fresh identifier is made for each view model instance, so two view models over the
            // same equation get different UniqueId values.
            UniqueId = Guid.NewGuid().ToString();
            this.equation = equation;
            Name = this.equation.Name;
            ObjectKey = equation.ObjectId;
            this.monitoringService = monitoringService;
            // The model's change notifications drive Name, HasChildren and the comp-list
            // monitoring. RemoveEventHandlers removes this subscription again.
            this.equation.PropertyChanged += EquationPropertyChanged;

            InitializeCommands();

            // Only comp-list equations are monitored. The same IsCompList test guards the matching
            // unsubscribe in RemoveHandlers.
            if (equation.IsCompList)
            {
                monitoringService.SetupMonitorForEquation(equation);
            }
        }
        public void RemoveHandlers()
        {
            if (equation.IsCompList)
            {
                monitoringService.UnsubscribeMonitorForEquation(equation);
            }

            RemoveEventHandlers();

            if (ServerFactory.ClientDataAccess != null)
            {
                ServerFactory.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            }

            foreach (EquationElementViewModel equationElementViewModel in EquationChildren)
            {
                equationElementViewModel.CleanUp();
            }

            // The reference is cleared last, because the steps above still read it. Members that
            // read equation without a null check cannot be used after this point.
            equation = null;
        }

        public override void CleanUp()
        {
            // Base cleanup runs before this type's own handler removal.
            base.CleanUp();
            RemoveHandlers();
        }

        public bool IsHidden => false;

        public IUserPreferences Preferences => ServerFactory.ClientDataModel?.Preferences;

        public string UniqueId { get; }

        public ICommand DeleteCommand { get; private set; }

        public string Description
        {
            get => this.equation.Description;
            // The setter sends the new text to the server and does not touch local state. The
            // getter shows it only after the model changes and raises its notification, which
            // EquationPropertyChanged re-raises.
            set => this.equation.UpdateValueOnServer("Description", value);
        }

        public ICommand EditModeCommand { get; private set; }

        public bool IsError => equation.Error;

        public override int SequenceId => this.equation.SequenceId;

        public string Formula
        {
            get => this.equation.Formula;
            // Works like Description: the getter reads the model and the setter only requests a
            // server update.
            set => this.equation.UpdateValueOnServer("Formula", value);
        }

        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                // Notifies only on a real change, unlike IsEditingMode and IsItemSelected, which
                // raise on every assignment.
                if (isExpanded != value)
                {
                    isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        public bool IsEditingMode
        {
            get => isEditingMode;
            set
            {
                isEditingMode = value;
                OnPropertyChanged("IsEditingMode");
            }
        }

        public bool IsItemSelected
        {
            get => isItemSelected;
            set
            {
                isItemSelected = value;
                OnPropertyChanged("IsItemSelected");
            }
        }

        public IEquation Equation => this.equation;

        public string Name { get; set; }

        public bool Editable => equation.Editable;
        public ICommand ReadOnlyModeCommand { get; private set; }

        public ICommand RenameCommand { get; private set; }

        public string ToolTip => equation.ToolTip;

        /// <summary>
        /// Comp-list equations expand to their elements. EquationPropertyChanged raises this
        /// property when IsCompList changes.
        /// </summary>
        public bool HasChildren => equation.IsCompList;

        private void InitializeCommands()
        {
            // Deletion and rename can always run, because OkToDelete and CanExecuteRename both
            // return true.
            DeleteCommand = new DelegateCommand(Delete, OkToDelete);
            EditModeCommand = new DelegateCommand(SetEditMode);
            ReadOnlyModeCommand = new DelegateCommand(SetReadOnlyMode);
            RenameCommand = new DelegateCommand(Rename, CanExecuteRename);
        }

        public static bool CanExecuteRename(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Delete the selected item
        /// </summary>
        /// <param name="parameter">The view model method parameter.</param>
        public void Delete(object parameter)
        {
            // Deletion is left to the model's collection. This view model is not removed or
            // cleaned up here.
            equation.RequestDeleteFromCollection();
        }

        public void RemoveEventHandlers()
        {
            if (this.equation != null)
            {
                this.equation.PropertyChanged -= EquationPropertyChanged;
            }
        }

        public static bool OkToDelete(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Rename a simulation object.
        /// </summary>
        /// <param name="parameter">The view model method parameter.</param>
        public void Rename(object parameter)
        {
            // A parameter that is not a string becomes null, and that null is passed on to
            // NameCanBeChanged.
            var newName = parameter as string;

            if (equation != null)
            {
                Rename(newName, equation);
            }
        }

        public void Rename(string newName, ISimObject simObject)
        {
            if (simObject != null && NameCanBeChanged(newName, simObject.Name))
            {
                // Removing before adding keeps exactly one subscription, even when renames follow
                // each other before an error arrives.
                ServerFactory.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
                ServerFactory.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
                // The base type's rename helper is used here. A server error for this rename comes
                // back through DataAccessErrorMessageReceived.
                SimObjectRename(newName, simObject, "Rename");
            }
        }

        /// <summary>
        /// Set the edit mode
        /// </summary>
        /// <param name="parameter">The view model method parameter.</param>
        public void SetEditMode(object parameter)
        {
            if (Equation.Editable)
            {
                IsEditingMode = true;
            }
        }

        /// <summary>
        /// Set the read only mode
        /// </summary>
        /// <param name="parameter">The view model method parameter.</param>
        public void SetReadOnlyMode(object parameter)
        {
            IsEditingMode = false;
        }

        /// <summary>
        /// Virtual so that derived view models can add reactions; they are expected to call this
        /// first. After the special cases, the model's property name is always re-raised for
        /// bindings.
        /// </summary>
        protected virtual void EquationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    Name = equation.Name;
                    break;
                case "IsCompList":
                    // The monitor follows the current comp-list state, so turning it on or off
                    // matches the registration made in the constructor.
                    if (equation.IsCompList)
                    {
                        monitoringService.SetupMonitorForEquation(equation);
                    }
                    else
                    {
                        monitoringService.UnsubscribeMonitorForEquation(equation);
                    }

                    OnPropertyChanged("HasChildren");
                    break;
            }

            OnPropertyChanged(e.PropertyName);
        }

        private void DataAccessErrorMessageReceived(string key, string message)
        {
            // The listener removes itself on the first message, whether or not the message matches
            // a pending rename.
            ServerFactory.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            if (RenamedSimObjects.ContainsKey(key) && !string.IsNullOrWhiteSpace(message))
            {
                // Edit mode is turned back on and Error is set and then cleared. This shows the
                // failure to the user, and Name goes back to the value recorded for the key before
                // that entry is removed.
                IsEditingMode = true;
                Error = message;
                Name = RenamedSimObjects[key];
                OnPropertyChanged("Name");
                Error = null;
                RenamedSimObjects.Remove(key);
            }
        }

        public object GetBindedObject()
        {
            return equation;
        }
    }
}
