/*
 * Wraps a variable type definition for display, exposing its type key, name, unit list and
 * category, along with a selected display unit and an enabled flag. A null definition is replaced
 * by an empty default, so the getters can be read safely.
 */
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel;
using System.Collections.ObjectModel;

namespace SimCentral.Client.ViewModel.Variables
{
    public class VariableTypeViewModel : IxvotoViewModelBase
    {
        private readonly IVariableType variableType;
        private string displayUnit;

        public VariableTypeViewModel(string selectedUnit, IVariableType varType)
        {
            // Substituting a new VariableType means VarType, DisplayName, Units and Category never
            // dereference a null definition.
            this.variableType = (varType == null ? new VariableType() : varType);
            this.DisplayUnit = selectedUnit;
        }

        public string VarType
        {
            get { return variableType.VarType; }
        }

        public string DisplayName
        {
            get { return variableType.DisplayName; }
        }

        public Collection<string> Units
        {
            get { return variableType.Units; }
        }

        public string Category
        {
            get { return variableType.Category; }
        }

        public string DisplayUnit
        {
            get { return displayUnit; }
            set
            {
                // Notifies only on a real change, so setting the same unit again raises no event.
                if (displayUnit != value)
                {
                    displayUnit = value;
                    OnPropertyChanged("DisplayUnit");
                }
            }
        }

        /// <summary>
        /// Plain auto-property that raises no change notification, unlike DisplayUnit.
        /// </summary>
        public bool IsEnabled { get; set; }
    }
}
