/*
 * Wraps one element of an equation for the simulation manager tree, forwarding most display values
 * to the element model or its owning equation. The constructor copies the element name, then
 * listens to both the element and its owner. Element changes are re-raised, and some are also
 * translated into derived property names such as IsError. Owner renames or comp-list changes
 * recompute Name. CleanUp detaches both listeners, and it runs either when called from outside or
 * when the model raises ReferenceCleanUp.
 */
#region Using Directives
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using DelegateCommand = Ixvoto.Utilities.ViewModel.DelegateCommand;
#endregion

namespace SimCentral.Client.ViewModel.SimManager
{
    public class EquationElementViewModel : IxvotoViewModelBase, ISimulationManagerSelectedItem
    {
        #region Private Fields

        /// <summary>
        /// The wrapped model. Nearly every public property reads through it on each access, so
        /// values are never cached here apart from Name.
        /// </summary>
        private readonly IEquationElement equationElement;
        private bool isItemSelected;
        private bool isEditingMode;

        #endregion

        #region Public Fields

        public DelegateCommand EditModeCommand { get; private set; }

        public ICommand ReadOnlyModeCommand { get; private set; }

        #endregion

        #region Constructors

        public EquationElementViewModel(IEquationElement equationElementClass)
        {
            equationElement = equationElementClass;

            // Name is copied once here and refreshed only when the owner raises Name or CompList,
            // so it can lag behind the element's own EquationElementName changes.
            ChangeName();

            if (equationElement != null)
            {
                // Description and both primary keys come from the owner, so the owner's
                // notifications must reach this view model too. Both subscriptions are undone in
                // CleanUp.
                equationElement.Owner.PropertyChanged += EquationPropertyChanged;
                equationElement.PropertyChanged += EquationElementPropertyChanged;
            }

            EditModeCommand = new DelegateCommand(SetEditMode);
            ReadOnlyModeCommand = new DelegateCommand(SetReadOnlyMode);
        }

        private void EquationElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Some model property names are translated into the derived names bound by the view,
            // because IsError and EquationElementErrorType have no notification of their own.
            switch (e.PropertyName)
            {
                case "ReferenceCleanUp":
                    // The model asks its wrappers to let go of it, so the handlers are removed
                    // here even if no one calls CleanUp directly.
                    CleanUp();
                    break;

                case "Error":
                    OnPropertyChanged("IsError");
                    break;

                case "ErrorList":
                    OnPropertyChanged("EquationElementErrorType");
                    break;
            }

            // Every change, including the ones translated above, is also re-raised under its model
            // name, so bindings that share the model's property names refresh.
            OnPropertyChanged(e);
        }

        #endregion

        #region Public Properties

        public IUserPreferences Preferences => ServerFactory.ClientDataModel?.Preferences;

        public string Name { get; set; }

        public int Index => equationElement.Index;

        public bool IsItemSelected
        {
            get => isItemSelected;
            set
            {
                isItemSelected = value;
                OnPropertyChanged("IsItemSelected");
            }
        }

        public string Description => equationElement.Owner.Description;

        public string ToolTip => equationElement.ToolTip;

        public BadgeColor BadgeColor => equationElement.BadgeColor;

        public IEquationElement EquationElementModel => equationElement;

        public bool IsError => equationElement.Error;

        public string Formula => equationElement.Formula ?? string.Empty;

        public string ErrorType => equationElement.ErrorType;

        /// <summary>
        /// Takes the error type of the first ErrorList entry. An empty list or a null first entry
        /// falls back to Syntax.
        /// </summary>
        public ModelErrorType EquationElementErrorType
        {
            get
            {
                var modelErrorType = ModelErrorType.Syntax;
                if (equationElement.ErrorList.Count > 0)
                {
                    var errorInfo = equationElement.ErrorList[0];
                    if (errorInfo != null)
                    {
                        modelErrorType = errorInfo.ErrorType;
                    }
                }

                return modelErrorType;
            }
        }

        /// <summary>
        /// Comp-list owners address elements by name, for example owner key "Eq" and element "A"
        /// give "Eq[A]". Other owners use the 1-based index, so Index 2 gives "Eq[3]".
        /// </summary>
        public string PrimaryKey =>
            equationElement.Owner.IsCompList
                ? string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", equationElement.Owner.PrimaryKey, equationElement.Name)
                : string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", equationElement.Owner.PrimaryKey, equationElement.Index + 1);

        /// <summary>
        /// Same bracket format as PrimaryKey, but built on the owner's original key instead of its
        /// current one.
        /// </summary>
        public string OriginalPrimaryKey =>
            equationElement.Owner.IsCompList
                ? string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}[{1}]",
                    equationElement.Owner.PrimaryKeyInfo.OriginalKey,
                    equationElement.Name)
                : string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}[{1}]",
                    equationElement.Owner.PrimaryKeyInfo.OriginalKey,
                    equationElement.Index + 1);

        public bool IsEditingMode
        {
            get => isEditingMode;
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
        #endregion

        private void EquationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Name is derived from the element, and the element can depend on the owner's name and
            // comp-list state, so both changes recompute it before the owner's property name is
            // re-raised.
            if (e.PropertyName == "Name" || e.PropertyName == "CompList")
            {
                ChangeName();
                OnPropertyChanged("Name");
            }

            OnPropertyChanged(e.PropertyName);
        }

        private void ChangeName()
        {
            this.Name = equationElement.EquationElementName;
        }

        public override void CleanUp()
        {
            // The handlers are removed only when an owner exists, because both unsubscriptions
            // rely on reaching the element through it.
            if (this.equationElement.Owner != null)
            {
                this.equationElement.Owner.PropertyChanged -= EquationPropertyChanged;
                this.equationElement.PropertyChanged -= EquationElementPropertyChanged;
            }

            base.CleanUp();
        }

        /// <summary>
        /// Set the edit mode
        /// </summary>
        /// <param name="parameter">The view model method parameter.</param>
        public void SetEditMode(object parameter)
        {
            // The item is always marked as selected, but edit mode is entered only when the owning
            // equation is editable.
            IsItemSelected = true;
            if (EquationElementModel.Owner.Editable)
            {
                IsEditingMode = true;
            }
        }

        public static bool HasChildren => false;

        /// <summary>
        /// Returns the model itself rather than this view model, so callers get the element being
        /// displayed.
        /// </summary>
        public object GetBindedObject()
        {
            return EquationElementModel;
        }
    }
}
