/*
 * Exposes one simulation variable's name, type, unit and converted min/max values for a properties
 * view, and applies edits from four commands back to that variable. Change notifications from the
 * variable are passed through a type-wide property map, so the view refreshes the wrapped
 * properties that depend on the changed field. A rename attaches a one-shot error handler on the
 * data access layer, and a failed rename is reported through Error. CleanUp detaches both event
 * subscriptions and drops the variable, so it should be the last call on an instance.
 */
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;

namespace SimCentral.Client.ViewModel.Variables
{
    public class VariablePropertiesViewModel : IxvotoViewModelBase, IPropertiesViewModel
    {
        /// <summary>
        /// Built once in the static constructor and shared by every instance, since the mapping
        /// depends only on this type's attributes.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;

        private IUomConverter uomConverter;
        private readonly IClientDataModel clientDataModel;

        public IVariable Variable { get; private set; }
        public IUomConverter UomConverter
        {
            get
            {
                // Created on first read and then cached, so Variable must be set at that point;
                // later reads reuse the same converter.
                return uomConverter ?? (uomConverter = Variable.Sim.UomConverter());
            }
        }
        public DelegateCommand RenameObjectCommand { get; }
        public DelegateCommand ChangeObjectTypeCommand { get; }
        public DelegateCommand ChangeMinCommand { get; }
        public DelegateCommand ChangeMaxCommand { get; }

        static VariablePropertiesViewModel()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<VariablePropertiesViewModel>();
        }

        public VariablePropertiesViewModel(IVariable variable)
            : this(variable, ServerFactory.ClientDataModel)
        {
        }

        public VariablePropertiesViewModel(IVariable variable, IClientDataModel clientDataModel)
        {
            Variable = variable;
            this.clientDataModel = clientDataModel;
            // This handler is detached again in CleanUp.
            Variable.PropertyChanged += VariablePropertyChanged;  // Subscribe to model PropertyChange events...

            ObjectTypesMenu = MenuHelper.VariableTypesMenu;

            RenameObjectCommand = new DelegateCommand(Rename);
            ChangeObjectTypeCommand = new DelegateCommand(ChangeVarType);
            ChangeMinCommand = new DelegateCommand(ChangeMin);
            ChangeMaxCommand = new DelegateCommand(ChangeMax);
        }

        [DependsOn(nameof(Name))]
        public string Name
        {
            get { return Variable.Name; }
        }

        [DependsOn(nameof(Editable))]
        public bool Editable
        {
            get { return Variable.Editable; }
        }

        /// <summary>
        /// Listing the units as well as MinValue means a change of display or internal unit also
        /// refreshes the converted value, not just a change of the stored minimum.
        /// </summary>
        [DependsOn(nameof(Variable.MinValue), nameof(Variable.GuiDisplayUnits), nameof(Variable.InternalUnit))]
        public double Min
        {
            // Converts the stored minimum between the variable's display and internal units for
            // its GUI type, so the view shows a unit-adjusted number.
            get { return UomConverter.Convert(Variable.GuiDisplayUnits, Variable.InternalUnit, Variable.GuiVarType, Variable.MinValue); }
        }

        [DependsOn(nameof(Variable.MaxValue), nameof(Variable.GuiDisplayUnits), nameof(Variable.InternalUnit))]
        public double Max
        {
            get { return UomConverter.Convert(Variable.GuiDisplayUnits, Variable.InternalUnit, Variable.GuiVarType, Variable.MaxValue); }
        }

        [DependsOn(nameof(Variable.GuiDisplayUnits))]
        public string Unit
        {
            get
            {
                return Variable.GuiDisplayUnits;
            }
        }

        public bool IsNumber
        {
            get
            {
                // Constant, so the view always treats this variable's values as numeric.
                return true;
            }
        }

        [DependsOn(nameof(Variable.ServerVarType))]
        public string ObjectType
        {
            // Null-conditional: if no type definition is found, the view gets null instead of an
            // exception.
            get { return Variable.GetVariableType()?.DisplayName; }
        }

        public ObservableCollection<MenuItemViewModel> ObjectTypesMenu { get; }

        public void Rename(object newName)
        {
            var newNameStr = (string)newName;

            // Guards against calls made after CleanUp has set Variable to null.
            if (Variable != null)
            {
                if (NameCanBeChanged(newNameStr, Variable.Name))
                {
                    // Removing before adding keeps a single subscription when Rename runs more
                    // than once before an error arrives.
                    clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
                    clientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
                    SimObjectRename(newNameStr, Variable, "Rename");
                }
            }
        }

        public override void CleanUp()
        {
            Variable.PropertyChanged -= VariablePropertyChanged;
            clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            RenameObjectCommand?.CleanReferences();
            ChangeObjectTypeCommand?.CleanReferences();
            Variable = null;
        }

        /// <summary>
        /// A null argument is ignored, so the current type stays as it is.
        /// </summary>
        private void ChangeVarType(object obj)
        {
            var value = (string)obj;
            if (value != null)
            {
                Variable.GuiVarType = value;
            }
        }

        private void ChangeMin(object obj)
        {
            var value = (string)obj;
            double tryDouble;
            // Parses in invariant culture with thousands separators allowed, e.g. "1,234.5"
            // becomes 1234.5; a culture-formatted "1234,5" fails to parse.
            if (value != null && double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tryDouble))
            {
                Variable.GuiSetMinValue(tryDouble);
            }
            else
            {
                // On bad input the model is left unchanged, and this notification makes the view
                // re-read Min, discarding the rejected text.
                OnPropertyChanged(nameof(Min));
            }
        }

        private void ChangeMax(object obj)
        {
            var value = (string)obj;
            double tryDouble;
            if (value != null && double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tryDouble))
            {
                Variable.GuiSetMaxValue(tryDouble);
            }
            else
            {
                // Same revert as in ChangeMin: the view re-reads Max and drops text that did not
                // parse.
                OnPropertyChanged(nameof(Max));
            }
        }

        private void DataAccessErrorMessageReceived(string key, string message)
        {
            // Unsubscribes on the first message of any key, so each Rename call handles at most
            // one error.
            clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            if (RenamedSimObjects.ContainsKey(key) && !string.IsNullOrWhiteSpace(message))
            {
                // Error holds the message only while Name is re-announced, so bindings that read
                // both see the failure and the model's unchanged name; it is then cleared.
                Error = message;
                OnPropertyChanged(nameof(Name));
                Error = null;
                RenamedSimObjects.Remove(key);
            }
        }

        private void VariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MappedPropertyChanged(PropertiesMapping, e);
        }
    }
}
