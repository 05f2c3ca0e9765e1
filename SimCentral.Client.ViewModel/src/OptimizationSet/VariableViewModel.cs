/*
 * Backs one optimization variable row: its name, active flag, bounds, default value and units.
 * Edits are written back to the variable record through Update calls keyed by property-name
 * strings. Change events from the record, from its current reference object (weakly subscribed)
 * and from the simulation's display units reach GenericModelPropertyChanged. That handler uses
 * per-type DependsOn mappings to raise dependent properties again and to call dependent methods
 * such as UpdateName. RefreshHandler is marked CalculatedUsing ReferenceObject and is dispatched
 * through CalculatedFrom; it moves the weak subscription from OldReferenceObject to the new
 * reference. Bounds are stored in internal units and shown in display units. CleanUp detaches the
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Converters;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.ViewModel.Helpers;

namespace SimCentral.Client.ViewModel.OptimizationSet
{
    /// <summary>
    /// Represents View model for Optimization variables
    /// </summary>
    public class VariableViewModel : IxvotoViewModelBase
    {
        /// <summary>
        /// One converter instance is shared by every row.
        /// </summary>
        private static readonly GlobalDisplayValueConverter GlobalDisplayValueConverter = new GlobalDisplayValueConverter();
        private readonly IOptimizerVariableData optimizerVariableData;
        /// <summary>
        /// These four mappings are computed once per type from the DependsOn and CalculatedUsing
        /// attributes on this class's members.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<VariableViewModel>();
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping = NotificationObjectMapper.GetMethodsMapping<VariableViewModel>();
        public static readonly Dictionary<string, List<string>> CalculatedPropertiesMapping = NotificationObjectMapper.GetCalculatedPropertiesMapping<VariableViewModel>();
        public static readonly Dictionary<string, List<MethodInfo>> CalculatedMethodsMapping = NotificationObjectMapper.GetCalculatedMethodsMapping<VariableViewModel>();
        private readonly ISimulation sim;
        /// <summary>
        /// Starts as "Select" through InitializeVariableData and only changes through UpdateName or
        /// the Name setter.
        /// </summary>
        private string variableName;

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableViewModel"/> class.
        /// </summary>
        /// <param name="optimizerVariableData">The optimizer variable data</param>
        public VariableViewModel(IOptimizerVariableData optimizerVariableData)
        {
            this.optimizerVariableData = optimizerVariableData;
            this.sim = optimizerVariableData.Sim;
            // This is a strong subscription on the simulation; CleanUpHandler removes it.
            this.sim.PropertyChanged += this.SimPropertyChanged;
            this.ChangeVariableNameCommand = new DelegateCommand(this.ChangeVariableName);
            // Removed in CleanUp; until then the record holds a reference to this row.
            this.optimizerVariableData.PropertyChanged += this.GenericModelPropertyChanged;
            // The name is initialized before the reference-object handler is attached; the attach
            // step also records OldReferenceObject.
            this.InitializeVariableData();
            this.InitializeVariableDataPropertyChanged();
        }

        private void SimPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When the simulation's display units change, the reference object raises
            // ServerObjectDisplayUnits again. Its listeners, including this row's weak handler,
            // then refresh DisplayUnits, DefaultValue and the bounds. Nothing happens if the
            // reference is not an INotificationObject.
            if (e.PropertyName == "ServerObjectDisplayUnits")
            {
                (this.optimizerVariableData.ReferenceObject as INotificationObject)?.OnPropertyChanged("ServerObjectDisplayUnits");
            }
        }

        /// <summary>
        /// Gets the value reference object
        /// </summary>
        [DependsOn(nameof(IOptimizerVariableData.ReferenceObject))]
        public IReferenceObject ReferenceObject => this.optimizerVariableData.ReferenceObject;

        /// <summary>
        /// Holds the reference object that currently carries this row's handler. RefreshHandler can
        /// then detach it after ReferenceObject already returns the new one.
        /// </summary>
        public IReferenceObject OldReferenceObject { get; set; }

        /// <summary>
        /// Refresh handlers when reference object changes
        /// </summary>
        [CalculatedUsing(new string[] { nameof(ReferenceObject) })]
        public void RefreshHandler()
        {
            // Detaches from the previous reference before attaching to the current one, so a row
            // never listens to two references.
            if (this.OldReferenceObject != null)
            {
                PropertyChangedEventManager.RemoveHandler(this.OldReferenceObject, this.GenericModelPropertyChanged, string.Empty);
            }

            this.InitializeVariableDataPropertyChanged();
        }

        public void InitializeVariableDataPropertyChanged()
        {
            if (this.ReferenceObject != null)
            {
                // Weak subscription; string.Empty means every property change on the reference
                // object is delivered.
                PropertyChangedEventManager.AddHandler(this.ReferenceObject, this.GenericModelPropertyChanged, string.Empty);
            }

            // Recorded even when null, so a later refresh does not try to remove a handler from a
            // stale object.
            this.OldReferenceObject = this.ReferenceObject;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the variable is an independent variable or not.
        /// </summary>
        [DependsOn(nameof(IOptimizerVariableData.IsActive))]
        public bool IsActive
        {
            get
            {
                return this.optimizerVariableData.IsActive;
            }

            set
            {
                // Writes only on a real change, avoiding a redundant Update on the record.
                if (this.optimizerVariableData.IsActive != value)
                {
                    this.optimizerVariableData.Update("IsActive", value);
                }
            }
        }

        [DependsOn(nameof(IOptimizerVariableData.IsActive))]
        public string IndependentTootip => !this.optimizerVariableData.IsActive ? OptimizationSetResources.NonIndependentVariable : OptimizationSetResources.IndependentVariable;

        [DependsOn(nameof(IOptimizerVariableData.VariableStatus))]
        public VariableStatusType VariableStatus => this.optimizerVariableData.VariableStatus;

        /// <summary>
        /// Gets or sets the name property
        /// </summary>
        [DependsOn(nameof(Name))]
        public string Name
        {
            // Setting Name raises no notification by itself; UpdateName raises a change for all
            // properties after setting it.
            get => this.variableName;
            set
            {
                if (this.variableName != value)
                {
                    this.variableName = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the variable primary key.
        /// </summary>
        [DependsOn(nameof(IOptimizerVariableData.VariablePrimaryKey))]
        public string VariablePrimaryKey
        {
            get => this.optimizerVariableData.VariablePrimaryKey;
            set
            {
                // A key written here comes back as a VariablePrimaryKey change from the record,
                // which runs UpdateName through the method mapping.
                if (this.optimizerVariableData.VariablePrimaryKey != value)
                {
                    this.optimizerVariableData.Update("VariablePrimaryKey", value);
                }
            }
        }

        /// <summary>
        /// Gets the sequencible object based on the selection mode
        /// </summary>
        public override ISequencible SequenceIdObject => this.optimizerVariableData;

        /// <summary>
        /// Gets the error message
        /// </summary>
        [DependsOn(nameof(IOptimizerVariableData.ErrorMessage))]
        public string ErrorMessage => this.optimizerVariableData.ErrorMessage;

        /// <summary>
        /// Gets the display units
        /// </summary>
        [DependsOn(nameof(IReferenceObject.ServerObjectDisplayUnits))]
        [CalculatedUsing(new string[] { nameof(ReferenceObject) })]
        public string DisplayUnits => BaseUomConverter.GetUOMDisplayName(this.ReferenceObject?.ServerObjectType, this.ReferenceObject?.ServerObjectDisplayUnits);

        /// <summary>
        /// Gets the default value
        /// </summary>
        [DependsOn(nameof(IDataReference.ServerValue), nameof(IReferenceObject.ServerObjectDisplayUnits), nameof(IReferenceObject.ServerObjectInternalUnits))]
        [CalculatedUsing(new string[] { nameof(ReferenceObject) })]
        public string DefaultValue
        {
            get
            {
                // Shows the current value converted to DisplayUnits and formatted through the
                // shared display converter with the current culture.
                if (this.optimizerVariableData.ReferenceObject != null)
                {
                    return Convert.ToString(GlobalDisplayValueConverter.Convert(new object[] { this.GetValue() }, typeof(string), null, CultureInfo.CurrentCulture), CultureInfo.CurrentCulture);
                }

                // Shown when no reference object is attached.
                return "N/A";
            }
        }

        /// <summary>
        /// Gets or sets the lower bound
        /// </summary>
        [DependsOn(nameof(IOptimizerVariableData.LowerBound), nameof(IReferenceObject.ServerObjectType), nameof(IReferenceObject.ServerObjectDisplayUnits), nameof(IReferenceObject.ServerObjectInternalUnits))]
        [CalculatedUsing(new string[] { nameof(ReferenceObject) })]
        public double? LowerBound
        {
            get
            {
                // The stored bound is in internal units; the result is null when either the
                // reference object or the bound is missing.
                return this.GetValueInDisplayUnits(this.optimizerVariableData.LowerBound);
            }

            set
            {
                // Converts the entered value to internal units before comparing. Clearing the
                // field writes null, and with no reference object any entered value also converts
                // to null.
                var lowerBound = this.ConvertToInternalUnits(value);
                if (this.optimizerVariableData.LowerBound != lowerBound)
                {
                    this.optimizerVariableData.Update("LowerBound", lowerBound);
                }
            }
        }

        /// <summary>
        /// Gets or sets the upper bound
        /// </summary>
        [DependsOn(nameof(IOptimizerVariableData.UpperBound), nameof(IReferenceObject.ServerObjectType), nameof(IReferenceObject.ServerObjectDisplayUnits), nameof(IReferenceObject.ServerObjectInternalUnits))]
        [CalculatedUsing(new string[] { nameof(ReferenceObject) })]
        public double? UpperBound
        {
            get
            {
                return this.GetValueInDisplayUnits(this.optimizerVariableData.UpperBound);
            }

            set
            {
                // Same conversion and comparison rule as LowerBound.
                var upperBound = this.ConvertToInternalUnits(value);
                if (this.optimizerVariableData.UpperBound != upperBound)
                {
                    this.optimizerVariableData.Update("UpperBound", upperBound);
                }
            }
        }

        public ICommand ChangeVariableNameCommand { get; set; }

        /// <summary>
        /// Candidate names are every variable or parameter name in the simulation minus the
        /// parameter names, sorted with the default string comparer.
        /// </summary>
        public IEnumerable<string> AllVariablesAndParametersNamesInSimulation => this.sim.AllVariablesAndParametersNamesInSimulation.Select(v => v.Value).Except(this.sim.AllParametersNamesInSimulation.Values).OrderBy(e => e);

        public string SelectedVariableName
        {
            get
            {
                // Reads Name, so the selector shows "Select" until a real key is set.
                return this.Name;
            }

            set
            {
                // Empty input and the "Select" placeholder are ignored. A real value updates the
                // key, and UpdateName then copies it into Name.
                if (!string.IsNullOrEmpty(value) && value != "Select")
                {
                    this.optimizerVariableData.Update("VariablePrimaryKey", value);
                }
            }
        }

        /// <summary>
        /// Clean up the view model
        /// </summary>
        public override void CleanUp()
        {
            // The base cleanup runs first, then the reference and simulation handlers are removed,
            // and finally the record subscription is dropped.
            base.CleanUp();
            this.CleanUpHandler();
            this.optimizerVariableData.PropertyChanged -= this.GenericModelPropertyChanged;
        }

        public void CleanUpHandler()
        {
            if (this.ReferenceObject != null)
            {
                // After any refresh, the current ReferenceObject is the object that carries the
                // handler, so removing it here matches the last AddHandler call.
                PropertyChangedEventManager.RemoveHandler(this.ReferenceObject, this.GenericModelPropertyChanged, string.Empty);
            }

            this.sim.PropertyChanged -= this.SimPropertyChanged;
        }

        public void Delete()
        {
            this.optimizerVariableData.RequestDelete();
        }

        [DependsOn(nameof(IOptimizerVariableData.VariablePrimaryKey))]
        public void UpdateName()
        {
            // Name follows the key only when the key is non-empty and not "Select"; otherwise the
            // previous name stays.
            if (!string.IsNullOrEmpty(this.optimizerVariableData.VariablePrimaryKey) && this.optimizerVariableData.VariablePrimaryKey != "Select")
            {
                this.Name = this.optimizerVariableData.VariablePrimaryKey;
            }

            // An empty property name raises a change for every property, which also covers Name
            // and SelectedVariableName.
            this.OnPropertyChanged(string.Empty);
        }

        private void GenericModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Raises the mapped dependent properties first, then invokes the mapped methods, for
            // events from the record and the reference object alike.
            this.MappedPropertyChanged(PropertiesMapping, args);
            this.MappedMethodInvoke(MethodsMapping, args);
        }

        /// <summary>
        /// Calculated using event occurred
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        protected override void CalculatedFrom(string propertyName)
        {
            // Routes CalculatedUsing triggers, such as a ReferenceObject change, to RefreshHandler
            // and the computed properties.
            this.CalculatedFrom(CalculatedPropertiesMapping, CalculatedMethodsMapping, propertyName);
        }

        /// <summary>
        /// Changes the name of the variable.
        /// </summary>
        /// <param name="parameter">The parameter</param>
        private void ChangeVariableName(object parameter)
        {
            // Only a XamTextEditor parameter is handled; any other parameter leaves the row
            // unchanged.
            if (!(parameter is Infragistics.Windows.Editors.XamTextEditor textEditor))
            {
                return;
            }

            var newName = textEditor.Text;
            // The new name must pass the reference-name rule and match an existing simulation name
            // ignoring case; for example, "t1" matches "T1".
            var validationResultX = new ReferenceNameValidationRule().Validate(newName, CultureInfo.CurrentCulture);
            bool chk = this.AllVariablesAndParametersNamesInSimulation.Any(t => t.Equals(newName, StringComparison.OrdinalIgnoreCase));

            if (!validationResultX.IsValid || !chk)
            {
                // On failure the selector is raised again and the editor text reset to the current
                // Name, discarding the typed text.
                this.OnPropertyChanged(nameof(this.SelectedVariableName));
                textEditor.Text = this.Name;
                return;
            }

            // A name already used by another variable in the same optimization set is rejected and
            // the editor reverted.
            if (this.CheckIfVariableExists(newName))
            {
                this.RevertToPreviousVariableName(textEditor);
                return;
            }

            // Goes through the setter, so empty and "Select" values are filtered again before the
            // key is written.
            this.SelectedVariableName = newName;
        }

        private bool CheckIfVariableExists(string newName)
        {
            // The row itself is excluded by ObjectId, so re-entering its own name is not a
            // duplicate; variables with empty keys are skipped.
            return ((IOptimizationSet)this.optimizerVariableData.Owner).Variables.Any(v => v.ObjectId != this.optimizerVariableData.ObjectId && !string.IsNullOrEmpty(v.VariablePrimaryKey) && string.Equals(v.VariablePrimaryKey, newName, StringComparison.OrdinalIgnoreCase));
        }

        private void RevertToPreviousVariableName(Infragistics.Windows.Editors.XamTextEditor textEditor)
        {
            // An empty Name, or any casing of "select", reverts to the "Select" placeholder;
            // anything else reverts to the current Name.
            var value = string.IsNullOrEmpty(this.Name) || string.Equals(this.Name, "Select", StringComparison.OrdinalIgnoreCase) ? "Select" : this.Name;

            textEditor.Text = value;
            this.OnPropertyChanged(nameof(this.SelectedVariableName));
        }

        private void InitializeVariableData()
        {
            this.variableName = "Select";
            // UpdateName replaces the placeholder only if the record already has a real key.
            this.UpdateName();
        }

        private string GetValue()
        {
            // Asks the record for its value converted to the current display-unit string.
            return this.optimizerVariableData.GetConvertedValue(this.DisplayUnits);
        }

        private double? GetValueInDisplayUnits(double? boundValue)
        {
            if (this.ReferenceObject == null || !boundValue.HasValue)
            {
                return null;
            }

            // Uses the same converter as ConvertToInternalUnits, with the two unit arguments in
            // swapped order.
            return this.optimizerVariableData.UomConverter().Convert(this.ReferenceObject.ServerObjectDisplayUnits, this.ReferenceObject.ServerObjectInternalUnits, this.ReferenceObject.ServerObjectType, boundValue.Value);
        }

        private double? ConvertToInternalUnits(double? boundValue)
        {
            if (this.ReferenceObject == null || !boundValue.HasValue)
            {
                return null;
            }

            return this.optimizerVariableData.UomConverter().Convert(this.ReferenceObject.ServerObjectInternalUnits, this.ReferenceObject.ServerObjectDisplayUnits, this.ReferenceObject.ServerObjectType, boundValue.Value);
        }
    }
}
