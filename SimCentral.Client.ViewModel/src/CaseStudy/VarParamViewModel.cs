/*
 * Wraps one case study variable or parameter model object and shows its data to the view. Min and
 * Max are stored in internal units and shown in display units; Stride is worked out from them. It
 * also offers an axis choice and a name picker that checks what the user types. Events from the
 * model and from its current reference object both arrive in GenericModelPropertyChanged, which
 * uses static maps built from this class to raise view notifications and call methods. Setters
 * write back through Update only when the value differs. The constructor subscribes to the model,
 * the reference object, the monitoring service and the simulation, and CleanUp removes each of
 * these subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Editors;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Converters;
using SimCentral.Client.Shared.Helpers;
using System.Reflection;
using System.Globalization;
using Infragistics.Windows.DataPresenter;

namespace SimCentral.Client.ViewModel.CaseStudy
{
    public class VarParamViewModel : IxvotoViewModelBase
    {
        /// <summary>
        /// Backing field for Name; it starts as the "Select" placeholder and is replaced only by
        /// UpdateName when the model has a real key.
        /// </summary>
        private string variableName;
        private readonly ICaseStudyVarParamData variableParameterData;
        private readonly IMonitoringService monitoringService;
        private readonly ISimulation sim;
        /// <summary>
        /// Built once per type by NotificationObjectMapper and shared by every instance; this map
        /// and the next drive GenericModelPropertyChanged.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<VarParamViewModel>();
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping = NotificationObjectMapper.GetMethodsMapping<VarParamViewModel>();       
        /// <summary>
        /// These two calculated maps are handed to the base CalculatedFrom to recompute
        /// CalculatedUsing members such as Stride, IsReadonly and RefreshHandler.
        /// </summary>
        public static readonly Dictionary<string, List<string>> CalculatedPropertiesMapping = NotificationObjectMapper.GetCalculatedPropertiesMapping<VarParamViewModel>();
        public static readonly Dictionary<string, List<MethodInfo>> CalculatedMethodsMapping = NotificationObjectMapper.GetCalculatedMethodsMapping<VarParamViewModel>();
        /// <summary>
        /// Applied by GetValueInDisplayUnits to every converted Min and Max value before it is
        /// returned.
        /// </summary>
        private readonly GlobalDisplayPrecisionConverter displayConverter;

        #region Constructor

        public VarParamViewModel(ICaseStudyVarParamData variableParameterData, IMonitoringService monitoringService)
        {
            this.variableParameterData = variableParameterData;
            this.monitoringService = monitoringService;
            // Captured once so that CleanUp detaches from the same simulation instance it
            // subscribed to here.
            this.sim = variableParameterData.Sim;

            this.ChangeVariableNameCommand = new DelegateCommand(this.ChangeVariableName);

            this.displayConverter = new GlobalDisplayPrecisionConverter();
          
            this.variableParameterData.PropertyChanged += GenericModelPropertyChanged;
            // Axes offers all three choices and LeftBottomAxes leaves out Parametric, so the view
            // can pick the list it needs.
            Axes = new List<string> { "Bottom", "Left","Parametric" };
            LeftBottomAxes = new List<string> { "Bottom", "Left" };
            InitializeVariableData();
            // Adds the handler to the current reference object and records it as
            // OldReferenceObject, which RefreshHandler later needs so it can detach.
            this.InitializeVariableDataPropertyChanged();
            // Must be matched by GenericUnsubscribeIDataPoints in CleanUp.
            this.monitoringService.GenericSubscribeIDataPoints(this.variableParameterData);
            this.sim.PropertyChanged += SimPropertyChanged;
        }
        #endregion

        #region Inpc
        void SimPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A unit change on the simulation is passed on as a ServerObjectDisplayUnits
            // notification from the reference object. That event reaches
            // GenericModelPropertyChanged through the weak handler, which refreshes the
            // unit-dependent bindings. With no reference object the null-conditional skips the
            // call.
            if (e.PropertyName == "ServerObjectDisplayUnits")
            {
                this.variableParameterData.ReferenceObject?.OnPropertyChanged("ServerObjectDisplayUnits");
            }
        }
        private void InitializeVariableData()
        {
            // The same placeholder is ignored by UpdateName and by the SelectedVariableName
            // setter.
            this.variableName = "Select";
            this.UpdateName();
        }
        /// <summary>
        ///     Property change event handling being mapped via NotificationObjectMapper
        /// </summary>
        /// <param name="sender"></param>
        private void GenericModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Mapped notifications are raised first, then mapped methods are invoked, for example
            // UpdateName when VariablePrimaryKey changes.
            MappedPropertyChanged(PropertiesMapping, args);

            MappedMethodInvoke(MethodsMapping, args);
            // This handler serves both the model and the reference object; on a display-unit
            // change in either one, an empty Units value is written into the model.
            if (args.PropertyName.Equals("ServerObjectDisplayUnits", StringComparison.OrdinalIgnoreCase))
            {
                this.variableParameterData.Update("Units", string.Empty);
            }
        }
        /// <summary>
        ///     All callic used to CalculatedOn method. This inturn call MethodInfo object's invoke method and update all calculated properties
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void CalculatedFrom(string propertyName)
        {
            base.CalculatedFrom(CalculatedPropertiesMapping, CalculatedMethodsMapping, propertyName);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Delete the variable parameter
        /// </summary>
        public void Delete()
        {
            // Only asks the model to delete; the subscriptions made here stay in place until
            // CleanUp runs.
            this.variableParameterData.RequestDelete();
        }
        
        [DependsOn("VariablePrimaryKey")]
        public void UpdateName()
        {
            // A null, empty or "Select" key leaves Name as it was; the empty property name then
            // tells bindings that every property changed, which also covers Name.
            if (!string.IsNullOrEmpty(variableParameterData.VariablePrimaryKey) && variableParameterData.VariablePrimaryKey != "Select")
            {
                this.Name = variableParameterData.VariablePrimaryKey;
            }
            this.OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Do Cleanup
        /// </summary>
        public override void CleanUp()
        {
            // Removes the simulation, monitoring, model and reference object subscriptions made in
            // the constructor.
            this.sim.PropertyChanged -= SimPropertyChanged;
            this.monitoringService.GenericUnsubscribeIDataPoints(this.variableParameterData);
            this.variableParameterData.PropertyChanged -= GenericModelPropertyChanged;
            this.CleanUpHandler();
            base.CleanUp();
        }
        public void CleanUpHandler()
        {
            // Detaches from the current ReferenceObject, which is the object the handler sits on
            // as long as RefreshHandler ran after the last reference change.
            if(this.ReferenceObject != null)
                PropertyChangedEventManager.RemoveHandler(this.ReferenceObject, GenericModelPropertyChanged, string.Empty);
        }
        #endregion

        #region Reference Object
        [DependsOn("ReferenceObject")]
        public IReferenceObject ReferenceObject
        {
            // There is no backing field, so this always shows the model's current reference.
            get { return this.variableParameterData.ReferenceObject; }
        }

        /// <summary>
        /// Records which reference object the weak handler was attached to, so the handler can be
        /// removed after the model swaps references.
        /// </summary>
        public IReferenceObject OldReferenceObject { get; set; }

        [CalculatedUsing("ReferenceObject")]
        public void RefreshHandler()
        {
            // Example: the reference changes from A to B, so the handler is removed from A (still
            // OldReferenceObject), then added to B, and B is recorded.
            if (this.OldReferenceObject != null)
            {
                PropertyChangedEventManager.RemoveHandler(this.OldReferenceObject, GenericModelPropertyChanged, string.Empty);
            }
            InitializeVariableDataPropertyChanged();
        }
        public void InitializeVariableDataPropertyChanged()
        {
            if (this.ReferenceObject != null)
            {
                // The weak event manager with an empty property name listens to all property
                // changes of the reference object.
                PropertyChangedEventManager.AddHandler(this.ReferenceObject, GenericModelPropertyChanged, string.Empty);
            }
            this.OldReferenceObject = ReferenceObject;
        }
        #endregion

        #region UI Bindings
        [DependsOn("Name")]
        public string Name
        {
            get { return this.variableName; }
            set
            {
                // The setter raises no notification itself; views learn the new name through
                // UpdateName's all-properties notification.
                if (this.variableName != value)
                {
                    this.variableName = value;
                }
            }
        }

        /// <summary>
        ///     The Min.
        /// </summary>
        [DependsOn("Minimum","ServerObjectDisplayUnits","ServerObjectInternalUnits")]
        public double? Min
        {
            get
            {
                // The model holds internal units; the value is converted to display units and then
                // passed through the display precision converter.
                return this.GetValueInDisplayUnits(this.variableParameterData.Minimum);
            }

            set
            {
                // A cleared field or a missing reference object gives null, which is written to
                // the model when the model holds a value, e.g. Minimum 5 and the user clears it,
                // so Update("Minimum", null).
                var convertedValue = ConvertToInternalUnits(value);
                if (this.variableParameterData.Minimum != convertedValue)
                {
                    this.variableParameterData.Update("Minimum", convertedValue);
                }
            }
        }

        /// <summary>
        ///     The Max.
        /// </summary>
        [DependsOn("Maximum","ServerObjectDisplayUnits", "ServerObjectInternalUnits")]
        public double? Max
        {
            get
            {
                return this.GetValueInDisplayUnits(this.variableParameterData.Maximum);
            }

            set
            {
                var convertedValue = ConvertToInternalUnits(value);
                if (this.variableParameterData.Maximum != convertedValue)
                {
                    this.variableParameterData.Update("Maximum", convertedValue);
                }
            }
        }

        [DependsOn("ReferencesType")]
        public string VarType
        {
            get { return this.variableParameterData.ReferencesType; }
        }
        /// <summary>
        ///     The Stride.
        /// </summary>
        [CalculatedUsing("Min", "Max", "Steps")]
        public double? Stride
        {
            get
            {
                // Uses the display-unit Min and Max, e.g. Min 0, Max 100, Steps 4 gives 25; if
                // Steps is null or 0, or Min or Max is null, the result is null.
                return this.Steps != null && this.Steps != 0? (this.Max - this.Min) / (double)this.Steps : null;
            }

            set
            {
                // Always throws, so any binding to Stride must be one-way.
                throw new NotSupportedException("Stride is calculated based on provided Min, , can not be updated by user.");
            }
        }

        /// <summary>
        ///     The Steps.
        /// </summary>
        [DependsOn("Steps")]
        public int? Steps
        {
            get
            {
                return this.variableParameterData.Steps;
            }

            set
            {
                if (this.variableParameterData.Steps != value)
                {
                    // The value is passed on without a range check, so zero or negative step
                    // counts reach the model.
                    this.variableParameterData.Update("Steps", value);
                }
            }
        }

        /// <summary>
        ///     The IsReadonly.
        /// </summary>
        [DependsOn("Fixed")]
        [CalculatedUsing("ReferenceObject", "VarType")]
        public bool IsReadonly
        {
            get
            {
                // When reference data is missing the field stays editable; it is read-only only
                // for a Variable-type reference that is not Fixed.
                if (ReferenceObject == null || VarType == null)
                    return false;
                return !this.ReferenceObject.Fixed && this.VarType == "Variable";
            }
        }

        [DependsOn("ServerObjectDisplayUnits")]
        [CalculatedUsing("ReferenceObject")]
        public string DisplayUnits => BaseUomConverter.GetUOMDisplayName(this.ReferenceObject?.ServerObjectType, this.ReferenceObject?.ServerObjectDisplayUnits);

        [DependsOn("VariableStatus")]
        public VariableStatusType VariableStatus
        {
            get
            {
                return this.variableParameterData.VariableStatus;
            }
        }

        [DependsOn("ErrorMessage")]
        public string ErrorMessage
        {
            get
            {
                return this.variableParameterData.ErrorMessage;
            }
        }

        public IEnumerable<string> AllVariablesAndParametersNamesInSimulation
        {
            get
            {
                // Takes the Value of each entry and sorts with the default string comparer; the
                // list is rebuilt on every read.
                return this.sim.AllVariablesAndParametersNamesInSimulation.Select(v => v.Value).OrderBy(e => e);
            }
        }

        /// <summary>
        /// Reads Name but writes VariablePrimaryKey, so the displayed name changes only when the
        /// model's change comes back through UpdateName.
        /// </summary>
        public string SelectedVariableName
        {
            get
            {
                return this.Name;
            }

            set
            {
                // Empty input and the placeholder are dropped, but choosing the current key again
                // still calls Update.
                if (!string.IsNullOrEmpty(value) && value != "Select")
                {
                    this.variableParameterData.Update("VariablePrimaryKey", value);
                }
            }
        }

        [DependsOn("VariablePrimaryKey")]
        public string VariablePrimaryKey
        {
            get
            {
                return this.variableParameterData.VariablePrimaryKey;
            }

            set
            {
                // Unlike SelectedVariableName, this does not filter "Select"; it skips only empty
                // input and unchanged keys.
                if (!string.IsNullOrEmpty(value) && this.variableParameterData.VariablePrimaryKey != value)
                {
                    this.variableParameterData.Update("VariablePrimaryKey", value);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the ChangeVariableNameCommand.
        /// </summary>
        public ICommand ChangeVariableNameCommand { get; set; }
        /// <summary>
        ///     The SequenceIdObject.
        /// </summary>
        public override ISequencible SequenceIdObject => this.variableParameterData;

        [DependsOn("IsManipulated")]
        public bool IsActive
        {
            get
            {
                return this.variableParameterData.IsManipulated;
            }
            set
            {

                if (this.variableParameterData.IsManipulated != value)
                {
                    // The view's active flag is the model's IsManipulated flag, which AxisType
                    // also checks.
                    this.variableParameterData.Update("IsManipulated", value);
                }
            }
        }

        /// <summary>
        ///     The Independent.
        /// </summary>
        [DependsOn("IsManipulated")]
        public string IndependentTootip
        {
            get
            {
                return !variableParameterData.IsManipulated ? StringResources.CaseStudyNonIndependentVariable : StringResources.CaseStudyIndependentVariable;
            }
        }

        [DependsOn("CanBePlotted")]
        public bool CanBePlotted
        {
            get
            {
                return this.variableParameterData.CanBePlotted;
            }

            set
            {
                if (this.variableParameterData.CanBePlotted != value)
                {
                    this.variableParameterData.Update("CanBePlotted", value);
                }
            }
        }

        [DependsOn("AxisType")]
        public string AxisType
        {
            get
            {
                // Example: model "parametric" with IsActive false returns "Parametric"; with
                // IsActive true the model value "parametric" is returned unchanged; a null model
                // value returns "Left".
                return "Parametric".Equals(this.variableParameterData.AxisType, StringComparison.OrdinalIgnoreCase) && !this.IsActive ? "Parametric" : (this.variableParameterData.AxisType ?? "Left");
            }

            set
            {
                // Parametric (any case) is refused while inactive; the method returns without an
                // update or a notification.
                if ("Parametric".Equals(value, StringComparison.OrdinalIgnoreCase) && !this.IsActive)
                {
                    return;
                }
                // This compares with the model's value, so a value the model changed on its own
                // is seen here.
                if (this.variableParameterData.AxisType != value)
                {
                    this.variableParameterData.Update("AxisType", value);
                }
            }
        }

        /// <summary>
        /// Both axis lists are set once in the constructor.
        /// </summary>
        public IReadOnlyList<string> Axes { get; }

        public IReadOnlyList<string> LeftBottomAxes { get; }

        /// <summary>
        /// Converts the value to internal units.
        /// </summary>
        /// <param name="boundValue">The bound value.</param>
        private double? ConvertToInternalUnits(double? boundValue)
        {
            if (ReferenceObject == null || !boundValue.HasValue)
                return null;
            // The two unit arguments are in the opposite order from GetValueInDisplayUnits,
            // because this method converts from display units back to internal units.
            return this.variableParameterData.UomConverter().Convert(ReferenceObject.ServerObjectInternalUnits, ReferenceObject.ServerObjectDisplayUnits, ReferenceObject.ServerObjectType, boundValue.Value);
        }
        /// <summary>
        /// Handles changed variable name.
        /// </summary>
        private void ChangeVariableName(object parameter)
        {
            // The command parameter must be the text editor itself; any other parameter is
            // ignored.
            var textEditor = parameter as XamTextEditor;
            if (textEditor == null)
                return;

            var newName = textEditor.Text;
            //Following code will validate if the new name is valid variable name or not (string format)
            var nameValidateResult = new ReferenceNameValidationRule().Validate(newName, CultureInfo.CurrentCulture);
            //Following code will validate if the new name exists among the simulation's variables and parameters. If not then dont change the name.
            var nameExist = this.AllVariablesAndParametersNamesInSimulation.Any(t => t.Equals(newName, StringComparison.OrdinalIgnoreCase));
            // On a bad format or a name not found in the simulation (compared ignoring case), the
            // editor text is reset to Name and the picker binding is refreshed.
            if (!nameValidateResult.IsValid || !nameExist)
            {
                this.OnPropertyChanged("SelectedVariableName");
                textEditor.Text = this.Name;
                return;
            }
            //If model variable exists then do not change the name and revert to previous name
            if (this.CheckIfVariableExists(newName))
            {
                this.RevertToPreviousVariableName(textEditor);
                return;
            }

            // newName keeps the user's casing, which can differ from the simulation's name because
            // the earlier match ignored case.
            this.SelectedVariableName = newName;
        }

        /// <summary>
        /// Checks if a dropped tag name exists in case study variable list or not
        /// </summary>
        private bool CheckIfVariableExists(string newName)
        {
            // The entry with this object's own ObjectId is skipped, so retyping the current key is
            // not a duplicate; entries with empty keys are ignored.
            return this.variableParameterData.Owner.VariableParameters.Any(v => v.ObjectId != this.variableParameterData.ObjectId && !string.IsNullOrEmpty(v.VariablePrimaryKey) && string.Equals(v.VariablePrimaryKey, newName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Revert to a previous variable name when new variable name already exists in variable list
        /// </summary>
        private void RevertToPreviousVariableName(XamTextEditor textEditor)
        {
            // An empty Name or any casing of "Select" is shown as "Select".
            var variableName = string.IsNullOrEmpty(this.Name) || string.Equals(this.Name, "Select", StringComparison.OrdinalIgnoreCase) ? "Select" : this.Name;
            textEditor.Text = variableName;
            //Added below instead of using binding as binding messes with dirty data flag
            this.OnPropertyChanged("SelectedVariableName");
        }

        private double? GetValueInDisplayUnits(double? boundValue)
        {
            if (ReferenceObject == null || !boundValue.HasValue)
                return null;
            double res = this.variableParameterData.UomConverter().Convert(ReferenceObject.ServerObjectDisplayUnits, ReferenceObject.ServerObjectInternalUnits, ReferenceObject.ServerObjectType, boundValue.Value);
            // The converter gets no target type, parameter or culture, and its result is read with
            // the invariant culture, so it must come back as a number or an invariant-formatted
            // string.
            return Convert.ToDouble(this.displayConverter.Convert(res, null, null, null), CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
