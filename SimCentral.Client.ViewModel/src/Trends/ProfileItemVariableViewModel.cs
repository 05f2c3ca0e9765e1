/*
 * Shows one variable of a profile item as a selectable name, with its description and validity
 * taken from the variable item. The displayed name is kept locally and rebuilt from the item's
 * variable key: the "Select" placeholder stays as is, any other key is shortened to its suffix.
 * Choosing a new name does not set it directly but asks the parent profile item to re-key the
 * variable on the server. The list of choices is refreshed when the simulation reports a change to
 * its variable and parameter names.
 */
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;

namespace SimCentral.Client.ViewModel.Trends
{
    public class ProfileItemVariableViewModel : IxvotoViewModelBase
    {
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;

        private readonly IProfileVariableItem variableItem;

        static ProfileItemVariableViewModel()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<ProfileItemVariableViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<ProfileItemVariableViewModel>();
        }

        public IProfileVariableItem VariableItem => variableItem;

        /// <summary>
        /// Kept locally rather than read from the item; UpdateNamefromVariableItemKey rewrites it
        /// from the variable key.
        /// </summary>
        private string variableName;
        public string Name
        {
            get => variableName;
            set
            {
                if (variableName != value)
                {
                    variableName = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }
             
        public string SelectedVariableName
        {
            get => Name;

            set
            {
                // Empty values, the "Select" placeholder and names the reference rule rejects are
                // all ignored; otherwise the parent re-keys this variable on the server, and Name
                // follows once the key change is reported.
                if (!(String.IsNullOrEmpty(value)) && value != "Select")
                {
                    var validator = new ReferenceNameValidationRule();
                    ValidationResult validationResult = validator.Validate(value, CultureInfo.CurrentCulture);
                    if (validationResult.IsValid)
                    {
                        variableItem.Parent.ChangeVariableKeyInServer(variableItem.VariableKey,value, nameof(IProfileItem.VariableItem));
                    }
                }
            }
        }

        [DependsOn(nameof(ISimObject.Description))]
        public string Description => variableItem.Description;

        [DependsOn(nameof(IProfileVariableItem.IsValidSimObject))]
        public bool IsValidSimObject => variableItem.IsValidSimObject;

        [DependsOn(nameof(IProfileVariableItem.ErrorMessage))]
        public string ErrorMessage => variableItem.ErrorMessage;

        public ProfileItemVariableViewModel(IProfileVariableItem variableItem)
        {
            this.variableItem = variableItem;
            // Name is filled before any handler is attached, so the first value comes from the key
            // as it is at construction.
            UpdateNamefromVariableItemKey();
            
            // The weak event manager listens only for the name-list property and does not keep
            // this view model alive through the simulation object; the variable item is subscribed
            // with an ordinary handler.
            PropertyChangedEventManager.AddHandler(this.variableItem.Parent.Sim, this.FlowsheetPropertyChanged, nameof(ISimulationInformation.AllVariablesAndParametersNamesInSimulation));
            this.variableItem.PropertyChanged += this.VariableItemPropertyChanged;
        }

        public IEnumerable<string> FlowsheetVariableNames => 
            variableItem.Parent.Sim.AllVariablesAndParametersNamesInSimulationForPlots.OrderBy(e => e);       
        
        private void FlowsheetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The list shown is the plots variant, but it is refreshed when the full name list
            // changes.
            if (e.PropertyName == nameof(ISimulationInformation.AllVariablesAndParametersNamesInSimulation))
            {
                OnPropertyChanged(nameof(FlowsheetVariableNames));
            }
        }

        /// <summary>
        /// Called from the constructor, and marked DependsOn VariableKey so a key change can run it
        /// again through the method mapping.
        /// </summary>
        [DependsOn(nameof(IProfileVariableItem.VariableKey))]
        public void UpdateNamefromVariableItemKey()
        {
            string name = variableItem.VariableKey;
            if (variableItem.VariableKey != "Select")
            {
                name = VariableReferenceViewModelMethods.GetVariableSuffixFromPrimaryKey(variableItem.VariableKey);
            }
            Name = name; ;
            // SelectedVariableName reads Name, yet the Name setter announces only Name, so the
            // selection is announced here, even when Name did not change.
            OnPropertyChanged(nameof(SelectedVariableName));
        }        
        private void VariableItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MappedPropertyChanged(PropertiesMapping, e);
            MappedMethodInvoke(MethodsMapping, e);
        }
    }
}
