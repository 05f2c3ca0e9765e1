namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    using System;
    using SimCentral.Server.SimulationBuilding.Engineering.Model;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Ixvoto.Utilities;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Solver.Interfaces;

    /// <summary>
    /// Fluid-type parameter state. It has no min, max, units or enum values, so those members
    /// return fixed values and ignore assignments. It resolves short fluid names to
    /// library-qualified ones and answers condition expressions about the fluid's class and
    /// published properties.
    /// </summary>
    public class ParameterStateFluidType : ParameterArrayItemSupport, IParameterState, ISimObjectInConditionExpressions
    {
        // Fields ---------------------------------------------------------------
        private readonly ISwitchableValue<string> unitsOfMeasure = new SwitchableValue<string>(String.Empty);
        private readonly IParameterInstance parent;
        private string cachedFluidClass;

        /// <summary>
        /// A member variable for caching the fluid parameters.
        /// </summary>
        public Dictionary<string, object> cachedFluidParameters;

        private string defaultValue = String.Empty;
        private bool associatedModelTypeChanged;
        private readonly IFluidTypeProvider fluidTypeProvider;
        private readonly Dictionary<string, string> mapOfPropertyNameToModelType = new Dictionary<string, string>();

        // Constructors ---------------------------------------------------------
        public ParameterStateFluidType(IParameterInstance parent)
            : base(parent)
        {
            if (parent == null)
            {
                // Null is rejected before the provider is built from parent.
                throw new ArgumentException("Parent pointer shall not be null.");
            }

            this.parent = parent;
            this.IsSetByUser = false;
            // Each state owns its own provider, so copies made by the other constructors do not
            // share an instance value.
            this.fluidTypeProvider = new FluidTypeProvider(parent);

            // Badge setup runs last, after the value fields it depends on are set.
            this.SetupStateAndBadgeColorManager(this);
        }

        /// <summary>
        /// Initializes a new instance of the ParameterStateFluidType class
        /// </summary>
        /// <param name="parent">Parent pointer</param> 
        /// <param name="source">Source parameter</param> 
        public ParameterStateFluidType(IParameterInstance parent, ParameterStateFluidType source)
            : base(parent)
        {
            if (parent == null)
            {
                throw new ArgumentException("Parent pointer shall not be null.");
            }

            this.parent = parent;
            this.fluidTypeProvider = new FluidTypeProvider(parent);

            // The parameter: Implementation would have always populated as the first parameter before reaching here
            // This happens during the Connection member process during loadfromXmlFile
            // The implementation property would have been loaded into instance in any of this 2 manner
            // 1. Loaded from breakout settings from library into memory and populated
            // 2. Loaded from library file when library was downloaded for editing
            // So it's as good as source expect for the following special cases handled as follows
            // 
            // If source is of a different fluid type, the value is changed to the default 
            //
            // In all cases, including the case of a same fluid type, other things are merely copied,
            //  Example scenarios 1, 2 where it's the same fluid type
            //      Scenario 1 : User selected Liquid:Water & set the value to some custom one & breakedout
            //                   User can change the value to some other custom one or use the circular(select the same one again) button to reset the value
            //      Scenario 2 : User selected Liquid:Water & did not change the defautl one set on the library parameter & breakedout
            //                   User can change the value to some other custom one or use the circular(select the same one again) button to reset the value
            // But before breakingout the user may decide to change the fluid type from Liquid:Water to say Ethylene or something else
            // Usecase changed so than assign the fluid type value to that Object's default even there can be no default for fluidTypeParameter
            // User may still inspect the default of the block to check what was the actual modeltype to be used for the display_improvements_codes distribution purpose
            if (parent.Implementation == source.parent.Implementation)
            {
                this.defaultValue = source.defaultValue;
                this.fluidTypeProvider.InstanceValue = source.fluidTypeProvider.InstanceValue;
                this.IsSetByUser = source.IsSetByUser;
            }
            else
            {
                // Set members from source
                this.IsSetByUser = false;
                this.IsMaxSetByUser = false;
                this.IsMinSetByUser = false;
                this.DefaultMaxValue = source.MaxValue;
                this.DefaultMinValue = source.MinValue;
                // The source's current value becomes this state's default, so the value is kept
                // while IsSetByUser is false.
                this.defaultValue = source.fluidTypeProvider.InstanceValue;
                this.fluidTypeProvider.InstanceValue = source.fluidTypeProvider.InstanceValue;
            }

            // Badge setup runs after the default and instance values are copied.
            this.SetupStateAndBadgeColorManager(this);
        }

        // Temporary constructor until the IParameterState is merged into the LibraryManagement
        public ParameterStateFluidType(IParameterInstance parent, LibraryManagement.Engineering.Parameters.ParameterStateFluidType source)
            : base(parent)
        {
            if (parent == null)
            {
                throw new ArgumentException("Parent pointer shall not be null.");
            }

            this.parent = parent;
            this.fluidTypeProvider = new FluidTypeProvider(parent);

            // The parameter: Implementation would have always populated as the first parameter before reaching 
            // here during the Connection Member process during LoadFromXmlFile. The Implementation property would 
            // have been loaded into the instance in any of these manners:
            // 1. Loaded from breakout settings from library into memory and populated.
            // 2. Loaded from the library file when the library was downloaded for editing.
            // So, it's as good as the source except for the following special case that is handled as follows:
            // 
            // If source is of a different fluid type, the value is changed to the default 
            //
            // In all cased, including the case of the same fluid type, other things are merely copied:
            //  Example scenarios 1, 2 where it's the same fluid are:
            //      Scenario 1: The user selected the Liquid:Water Fluid Type, set the value to a custom value,
            //      and broke it out. The user can change the value to a custom value, or use the 
            //      Reset button (select the same Fluid Type again), to reset the value.
            //
            //      Scenario 2: The user selected the Liquid:Water Fluid Type, but did not change the value of
            //      the Fluid Type parameter from the default value, and broke the Fluid Type parameter out from 
            //      the library. The user can change the value to a custom value or use the Reset button (select 
            //      the same Fluid Type again), to reset the value.
            //      
            //      Scenario 3: The user selected the Liquid:Water Fluid Type, but did not change the value of
            //      the Fluid Type parameter from the default value. But before breaking out the Fluid Type library
            //      block, the user then changes the Fluid Type value to something else, like Ethylene. In this case
            //      the Fluid Type can be modified without affecting anything else, and assigns the Fluid Type value
            //      to an object's default value, even though there is no default value for the fluidTypeParameter. 
            //      The user can inspect the default of the block to check what the actual modeltype is to be used for 
            //      display_improvements_codes distribution purposes.
            // 
            if (parent.Implementation.ToString() == source.parent.Implementation.ToString())
            {
                this.defaultValue = source.defaultValue;
                this.fluidTypeProvider.InstanceValue = source.instanceValue;
                this.IsSetByUser = source.IsSetByUser;
            }
            else
            {
                // Set members from source
                this.IsSetByUser = false;
                this.IsMaxSetByUser = false;
                this.IsMinSetByUser = false;
                this.DefaultMaxValue = source.MaxValue;
                this.DefaultMinValue = source.MinValue;
                // The same rule applies here: the source instance value becomes both the default
                // and the current value, not a user-set one.
                this.defaultValue = source.instanceValue;
                this.fluidTypeProvider.InstanceValue = source.instanceValue;
            }

            this.SetupStateAndBadgeColorManager(this);
        }
        // Methods --------------------------------------------------------------
        public static void StartUsingMapOfNameToFluidTypes()
        {
            FluidTypeProvider.StartUsingMapOfNameToFluidTypes();
        }

        public static void EndUsingMapOfNameToFluidTypes()
        {
            FluidTypeProvider.EndUsingMapOfNameToFluidTypes();
        }

        public IParameterInstance Owner
        {
            get { return (IParameterInstance)this.Parent; }
        }

        public bool AllowMinMaxEdit
        {
            get
            {
                return false;
            }

            set
            {
                // Do nothing since this state does not support this
                return;
            }
        }

        public bool AllowUomEdit
        {
            get
            {
                return false;
            }

            set
            {
                // Do nothing since this state does not support this
            }
        }

        public Object DefaultMaxValue
        {
            get
            {
                return String.Empty; ;
            }

            set
            {
                // Do nothing since this state has no maximum value
            }
        }

        public Object DefaultMinValue
        {
            get
            {
                return String.Empty; ;
            }

            set
            {
                // Do nothing since this state has no minimum value
            }
        }

        public Object DefaultValue
        {
            get
            {
                return this.defaultValue;
            }

            set
            {
                this.defaultValue = (string)value;

                // Forcing the default value from upper layers
                // should not set the user set flags
                if (!this.IsSetByUser)
                {
                    this.fluidTypeProvider.InstanceValue = this.defaultValue;
                }

                // This runs after the instance value may have changed, so the model-type check
                // sees the fluid the new default resolves to.
                this.UpdateIfAssociatedModelTypeIsChanged();

                this.UpdateBadgeColor();
            }
        }

        public override bool ModelTypeChanged
        {
            get
            {
                return this.associatedModelTypeChanged;
            }

            set
            {
                this.associatedModelTypeChanged = value;
            }
        }

        /// <summary>
        /// Gets the fluid class of the FluidType
        /// </summary>
        public string FluidClass
        {
            get
            {
                IFluidType fluid = this.GetFluidType;

                // A fluid with any user-added elements is reported as "Compositional" whatever its
                // ThermoType says.
                if (fluid != null && fluid.UserAddedElements.Count > 0)
                {
                    this.cachedFluidClass = "Compositional";
                }
                else
                {
                    // When the fluid cannot be resolved, the last class computed is returned. It
                    // is null if no fluid was ever resolved.
                    this.cachedFluidClass = fluid == null ? this.cachedFluidClass : fluid.ThermoType;
                }

                return this.cachedFluidClass;
            }
        }

        /// <summary>
        /// Gets the fluid type that this parameter refers to
        /// </summary>
        public IFluidType GetFluidType
        {
            get
            {
                return this.fluidTypeProvider.FluidType;
            }
        }

        public string FluidStringParameter(string name)
        {
            IFluidType fluid = this.GetFluidType;

            if (fluid != null)
            {
                // The dictionary is refreshed only when the fluid resolves. Otherwise the last
                // cached dictionary answers, which may belong to an earlier fluid value.
                this.cachedFluidParameters = fluid.PublishedConditionDictionary;
            }

            if (this.cachedFluidParameters == null)
            {
                return null;
            }

            // A missing name gives an empty string, while a missing dictionary or a non-string
            // value gives null. TestEqual and TestNotEqual treat these two results differently.
            if (!this.cachedFluidParameters.ContainsKey(name))
            {
                return string.Empty;
            }

            object expression = this.cachedFluidParameters[name];

            if (!(expression is string))
            {
                return null;
            }

            return (string)expression;
        }

        public int? GetFluidIntegerParameterValue(string expression)
        {
            // If the expression doesn't have a period, 
            // then it refers to a tool instance name, 
            // which is not allowed.
            if (!expression.Contains('.'))
            {
                return null;
            }

            IFluidType fluid = this.GetFluidType;
             
            if (fluid != null)
            {
                // This refreshes the same cache as FluidStringParameter, so either method may see
                // a dictionary filled by the other.
                this.cachedFluidParameters = fluid.PublishedConditionDictionary;
            }

            if (this.cachedFluidParameters == null)
            {
                return null;
            }

            // Only the second segment is used. For example, "Fluid.Density.X" looks up "Density".
            string parameterName = expression.Split('.')[1];

            if (!this.cachedFluidParameters.ContainsKey(parameterName))
            {
                // A property the fluid does not publish counts as 0, not as unknown. A comparison
                // with 0 can therefore succeed.
                return 0;
            }

            object paramValue = this.cachedFluidParameters[parameterName];

            if (!(paramValue is double))
            {
                return null;
            }

            // The double is truncated toward zero. For example, 3.7 becomes 3 and -2.9 becomes -2.
            return (int)(double)paramValue;
        }

        /// <summary>
        /// Gets the value stored in the state
        /// </summary>
        public string InstanceStringValue
        {
            get
            {
                // A blank or whitespace instance value falls back to the default. Readers
                // therefore never see an empty value while a default exists.
                if (string.IsNullOrWhiteSpace(this.fluidTypeProvider.InstanceValue))
                {
                    return this.defaultValue;
                }
                else
                {
                    return this.fluidTypeProvider.InstanceValue;
                }
            }
        }

        /// <summary>
        /// Gets or sets the object instance value
        /// </summary>
        /// <value>Object value</value>
        public Object InstanceValue
        {
            get
            {
                return this.InstanceStringValue;
            }

            set
            {
                string value1 = (string)value;

                // A null or empty assignment is ignored, so the previous provider value survives.
                // That is why AssignParameterTypeDefaults cannot blank the instance value through
                // this setter.
                if (!string.IsNullOrEmpty(value1))
                {
                    this.fluidTypeProvider.InstanceValue = value1;
                    this.UpdateIfAssociatedModelTypeIsChanged();

                    this.UpdateBadgeColor();
                }
            }
        }

        public override void UpdateIfAssociatedModelTypeIsChanged()
        {
            IFluidType fluid = this.GetFluidType;

            if (fluid != null)
            {
                foreach (IFluidDisplayItem item in fluid.ModelDisplayItemDictionary)
                {
                    // if it's a new item, or the type has changed, record it
                    if ((!this.mapOfPropertyNameToModelType.ContainsKey(item.Name)) || (this.mapOfPropertyNameToModelType[item.Name] != item.TextValue))
                    {
                        this.mapOfPropertyNameToModelType[item.Name] = item.TextValue;
                        this.associatedModelTypeChanged = true;
                    }
                }
            }
        }


        public string InternalUnit
        {
            get
            {
                return String.Empty;
            }
        }

        public string InvalidMinMaxTooltip
        {
            get
            {
                return String.Empty;
            }

            set
            {
                // Nothing to do since it's invalid state
                return;
            }
        }

        public bool IsMaxSetByUser
        {
            get
            {
                return false;
            }

            set
            {
                // Nothing to do since no set by user member
            }
        }

        public bool IsMinMaxInvalid
        {
            get
            {
                return false;
            }

            set
            {
            }
        }

        public bool IsMinSetByUser
        {
            get
            {
                return false;
            }

            set
            {
                // Nothing to do since no set by user member
            }
        }

        public bool IsUserSpecifiedValueInRange
        {
            get
            {
                return true;
            }

            set
            {
                // instance value is always in range so nothing to do here
            }
        }

        public Object MaxValue
        {
            get
            {
                return String.Empty;
            }

            set
            {
                // Doing nothing since the state has no max value
            }
        }

        public Object MinValue
        {
            get
            {
                return String.Empty;
            }

            set
            {
                // Doing nothing since the state has no min value
            }
        }

        public ParameterDataType ParameterDataType
        {
            get
            {
                return ParameterDataType.FluidType;
            }
        }

        public string ParameterEnumValues
        {
            get
            {
                return String.Empty;
            }

            set
            {
                // Do nothing since state has no enum member as part of it
                return;
            }
        }

        /// <summary>
        /// Gets and sets the type that the user interface will use for 
        /// this parameter. Do not include the "Parameter" portion of 
        /// the type.  For example an integer parameter should only be set to "Integer".
        /// </summary>
        public string ParameterType
        {
            get
            {
                return "Fluid Type";
            }

            set
            {
                return;
            }
        }

        public ISolnVariable SolverParameter
        {
            get
            {
                return null;
            }
        }

        public ISwitchableValue<string> UnitsOfMeasure
        {
            get
            {
                return this.unitsOfMeasure;
            }
        }

        public InvariantType InvariantType { get; set; }

        // Method ---------------------------------------------------------------

        public string GetLocalValue()
        {
            // If this is a model in a library
            if (!this.Owner.IsTopObjectLibraryNameSpace)
            {
                // If the fluids are all in a fluids library, there should be an instance
                if (this.GetFluidType != null && !this.GetFluidType.IsTopObjectLibraryNameSpace)
                {
                    return this.GetFluidType.Name;
                }

                // If fluids are in a model library, then we look for the pattern : Library.Models.FluidName
                string[] values = this.InstanceStringValue.Split('.');
                // A value like "Lib.Models.Water" gives "Water". A two-part value like "Lib.Water"
                // does not match and is returned whole.
                if (values.Length > 2 && values[1] == "Models")
                {
                    return values[values.Length - 1];
                }
            }

            return this.InstanceStringValue;
        }

        /// <summary>
        /// The fluid value is to be always qualified
        /// Combine the library name and the fluid name
        /// If model and fluid is not in the same library 
        /// need this algorithm so as to understand which fluid library is needed to be loaded for thermodynamic calculations
        /// </summary>
        /// <param name="value">To be qualified</param>
        /// <returns>returns qualified value, unmodified value when already qualified</returns>
        public string GetFullQualifiedValue(string value)
        {
            // An already qualified value is returned unchanged. A short name is combined with its
            // library name so the right fluid library can be loaded.
            return ParameterStateCommon.GetQualifiedValue(this, value);
        }

        public void AssignParameterTypeDefaults()
        {
            this.IsSetByUser = false;

            // The default is cleared first. The empty InstanceValue assignment that follows is
            // ignored by the setter, so the instance then reads back the empty default only if the
            // provider value is blank.
            this.defaultValue = String.Empty;

            this.InstanceValue = String.Empty;

            this.UnitsOfMeasure.Reset(String.Empty);
        }

        public void CompileUpdates(ILmParameterState state)
        {
            // This comparison must happen before DefaultValue is overwritten below. A value that
            // differed from the old default marks the state as user-set, which keeps the incoming
            // default from replacing it.
            if (!this.DefaultValue.Equals(this.InstanceStringValue))
            {
                this.IsSetByUser = true;
            }

            // The cast throws InvalidCastException if the state is not the LibraryManagement
            // fluid-type state.
            LibraryManagement.Engineering.Parameters.ParameterStateFluidType stateFluidType = (LibraryManagement.Engineering.Parameters.ParameterStateFluidType)state;
            this.DefaultValue = stateFluidType.InstanceStringValue;
        }

        public bool IsValueInDefault()
        {
            // A null instance equals the default only when the default is also null. Otherwise the
            // comparison is ordinal string equality.
            if (this.fluidTypeProvider.InstanceValue == null)
            {
                return this.defaultValue == null;
            }
            else
            {
                return Object.Equals(this.fluidTypeProvider.InstanceValue, this.defaultValue);
            }
        }

        public bool IsInstanceValueAtDefault()
        {
            return this.IsValueInDefault();
        }

        public bool IsValueInRange()
        {
            // fluid parameter will always be in range
            return true;
        }

        public void LoadFluidType(string value)
        {
            if (value != null)
            {
                string fullName = value;

                // If this is model in a library and the (Implementation) Fluids reference is not qualified
                // We then assume that it's defined in same library defining the model
                if (!value.Contains('.') && !this.parent.IsTopObjectLibraryNameSpace)
                {
                    // ModelType must contain a ':'. The text after it is split on periods. For
                    // example, "X:Lib.Models.Pump" gives ["Lib","Models","Pump"], and "Water"
                    // becomes "Lib.Models.Water".
                    string[] modelType = ((ModelBase)this.parent.Owner).ModelType.Split(':')[1].Split('.');
                    // When the model type has only one segment, the short name is stored
                    // unqualified.
                    if (modelType.Length < 2)
                    {
                        this.SetInstanceValue(value);
                    }
                    else
                    {
                        fullName = modelType[0] + "." + modelType[1] + "." + fullName;
                        this.SetInstanceValue(fullName);
                    }
                }
                else
                {
                    this.SetInstanceValue(value);
                }
            }

            // A null value clears the user flag even when a value was set earlier.
            this.IsSetByUser = value != null ? true : false;
        }

        public object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns, XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation)
        {
            // Only the presence of the XML element marks the value as user-set. An empty element
            // still counts.
            this.IsSetByUser = xmlValue != null ? true : false;

            string fluidName = this.GetFluidName(xmlValue, isSimulation);
            // This re-qualifies from the model type after GetFluidName. It only runs if the name
            // still has no period, which happens only when the XML value was empty or missing.
            if (!string.IsNullOrEmpty(fluidName) && !fluidName.Contains('.') && !this.parent.IsTopObjectLibraryNameSpace)
            {
                fluidName = this.GetFluidNameFromModelType(fluidName);
            }

            return fluidName;
        }

        private string GetFluidName(XElement xmlValue, bool isSimulation)
        {
            string fluidName = (string)xmlValue ?? string.Empty;
            int index = fluidName.IndexOf('.');

            if (!string.IsNullOrEmpty(fluidName) && index < 0 && isSimulation)
            {
                // In a simulation, a short name gets the first key level plus ".Models.". For
                // example, level "Lib" and "Water" give "Lib.Models.Water". Outside a simulation
                // the same input gives "Lib.Water". Names that already contain a period are
                // returned unchanged.
                fluidName = ((NameKey)this.parent.PrimaryKey).OriginalLevels[0] + ".Models." + fluidName;
            }
            else if (!string.IsNullOrEmpty(fluidName) && index < 0 && !isSimulation)
            {
                fluidName = ((NameKey)this.parent.PrimaryKey).OriginalLevels[0] + "." + fluidName;
            }

            return fluidName;
        }

        private string GetFluidNameFromModelType(string fluidName)
        {
            // This has the same ':' precondition and split as LoadFluidType. A single-segment
            // model type leaves the name as given.
            string[] modelType = ((ModelBase)this.parent.Owner).ModelType.Split(':')[1].Split('.');
            if (modelType.Length >= 2)
            {
                fluidName = modelType[0] + "." + modelType[1] + "." + fluidName;
            }

            return fluidName;
        }

        public void LoadIntegerMinMaxValue(Int32? xmlValue, Int32? xmlMaxValue, Int32? xmlMinValue)
        {
            // This state has no min max loading from xml, hence do nothing
        }

        public void LoadRealMinMaxValue(Double? value, Double? max, Double? min)
        {
            // This state has no min max loading from xml, hence do nothing
        }

        public void PreDelete()
        {
            // Do thing since the method served its purpose once completed the deletion so this action is left for the destructor
            return;
        }

        public void ProcessRename(ISimObject originator)
        {
        }

        /// <summary>
        /// Sets the instance value
        /// </summary>
        /// <param name="value">Value of type string</param>
        public void SetInstanceValue(object value)
        {
            this.InstanceValue = (string)value;
        }

        public bool TestEqual(string expression, string obj)
        {
            if (obj != null && expression.Contains("."))
            {
                string parameterName = expression.Split('.')[1];

                if (parameterName.Equals("Class", StringComparison.OrdinalIgnoreCase))
                {
                    var fluidClass = this.FluidClass; // This can return null
                    return fluidClass != null && fluidClass.Equals(obj, StringComparison.OrdinalIgnoreCase);
                }

                string fluidParameter = this.FluidStringParameter(parameterName);

                // empty condition which is ""
                if (fluidParameter == null && string.Empty.Equals(obj, StringComparison.Ordinal))
                {
                    return true;
                }

                return fluidParameter != null && fluidParameter.Equals(obj, StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                // Without a period, the expression tests the fluid value itself against obj, using
                // the parent's type-equivalence rule.
                return this.parent.TestSimObjectTypeEquivalence(this.InstanceStringValue, obj);
            }
        }

        public bool TestEqual(string expression, double obj)
        {
            int? testResult = this.GetFluidIntegerParameterValue(expression);

            // An unresolvable value compares unequal rather than throwing.
            if (testResult == null)
            {
                return false;
            }

            return testResult.Value == obj;
        }

        public bool TestEqual(string expression, int obj)
        {
            int? testResult = this.GetFluidIntegerParameterValue(expression);

            // A null result compares unequal to any int, because it is a lifted comparison.
            return testResult == obj;
        }

        public bool TestEqual(string expression, bool obj)
        {
            throw new ArgumentException("Parameter must be a string");
        }

        public bool TestGreaterThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestGreaterThan(string expression, double obj)
        {
            int? testResult = this.GetFluidIntegerParameterValue(expression);

            return testResult.HasValue && testResult.Value > obj;
        }

        public bool TestGreaterThan(string expression, int obj)
        {
            int? testResult = this.GetFluidIntegerParameterValue(expression);

            // A null result makes the lifted comparison false.
            return testResult > obj;
        }

        public bool TestGreaterThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestGreaterThanOrEqual(string expression, double obj)
        {
            int? testResult = this.GetFluidIntegerParameterValue(expression);

            return testResult.HasValue && testResult.Value >= obj;
        }

        public bool TestGreaterThanOrEqual(string expression, int obj)
        {
            int? testResult = this.GetFluidIntegerParameterValue(expression);

            return testResult >= obj;
        }

        public bool TestLessThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestLessThan(string expression, double obj)
        {
            int? testResult = this.GetFluidIntegerParameterValue(expression);

            return testResult.HasValue && testResult.Value < obj;
        }

        public bool TestLessThan(string expression, int obj)
        {
            int? testResult = this.GetFluidIntegerParameterValue(expression);

            return testResult < obj;
        }

        public bool TestLessThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestLessThanOrEqual(string expression, double obj)
        {
            int? testResult = this.GetFluidIntegerParameterValue(expression);

            return testResult.HasValue && testResult.Value <= obj;
        }

        public bool TestLessThanOrEqual(string expression, int obj)
        {
            int? testResult = this.GetFluidIntegerParameterValue(expression);

            return testResult <= obj;
        }

        public bool TestNotEqual(string expression, string obj)
        {
            if (obj != null && expression.Contains("."))
            {
                string parameterName = expression.Split('.')[1];

                if (parameterName.Equals("Class", StringComparison.OrdinalIgnoreCase))
                {
                    var fluidClass = this.FluidClass; // This can return null
                    return fluidClass != null && !fluidClass.Equals(obj, StringComparison.OrdinalIgnoreCase);
                }

                string fluidParameter = this.FluidStringParameter(parameterName);

                // empty condition which is ""
                if (fluidParameter == null && !string.Empty.Equals(obj, StringComparison.Ordinal))
                {
                    return true;
                }

                return fluidParameter != null && !fluidParameter.Equals(obj, StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                // This is the negation of the same equivalence test used by TestEqual.
                return !this.parent.TestSimObjectTypeEquivalence(this.InstanceStringValue, obj);
            }
        }

        public bool TestNotEqual(string expression, double obj)
        {
            int? testResult = this.GetFluidIntegerParameterValue(expression);

            return !testResult.HasValue || testResult.Value != obj;
        }

        public bool TestNotEqual(string expression, int obj)
        {
            int? testResult = this.GetFluidIntegerParameterValue(expression);

            return testResult != obj;
        }
        
        public bool TestNotEqual(string expression, bool obj)
        {
            throw new ArgumentException("Parameter must be a string");
        }

        public bool TestBoolean(string expression)
        {
            throw new NotImplementedException();
        }

        public int GetIntValue()
        {
            throw new ArgumentException("Parameter must be a integer");
        }
    }
}
