using System;
using System.Xml.Linq;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Model;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    /// <summary>
    /// Represents hierarchical data about a particular parameter state
    /// </summary>
    public abstract class ParameterStateCommon : ParameterArrayItemSupport, IParameterState, ISimObjectInConditionExpressions
    {
        /// <summary>
        /// Units of measure is the component that provides conversion between internal and engineering units
        /// </summary>
        protected readonly ISwitchableValue<string> unitsOfMeasure = new SwitchableValue<string>(String.Empty);
        protected string defaultValue = String.Empty;

        protected string instanceValue = String.Empty;

        /// <summary>
        /// Contructs from an owner
        /// </summary>
        /// <param name="owner">Owning parameter instance</param>
        protected ParameterStateCommon(IParameterInstance owner)
            : base(owner)
        {
            IsSetByUser = false;
            // The colour manager is set up after IsSetByUser is initialised, so it sees a
            // consistent starting state.
            SetupStateAndBadgeColorManager(this);
        }

        /// <summary>
        /// Classic copy constructor
        /// </summary>
        /// <param name="parent">Owning parameter instance</param>
        /// <param name="source">State to copy from</param>
        protected ParameterStateCommon(IParameterInstance parent, ParameterStateCommon source)
            : base(parent)
        {
            // The fields are copied directly instead of through the properties. This keeps the
            // source's user flag and values exactly and avoids badge updates before the manager
            // exists. Units of measure are not copied.
            defaultValue = source.defaultValue;
            instanceValue = source.instanceValue;
            IsSetByUser = source.IsSetByUser;
            SetupStateAndBadgeColorManager(this);
        }

        /// <summary>The type of the parameter</summary>
        public abstract ParameterDataType ParameterDataType { get; }

        /// <summary>
        /// Gets/sets the parameter type
        /// </summary>
        public abstract string ParameterType { get; set; }

        #region ISimObjectInConditionExpressions Members

        /// <summary>
        /// Only string equality and inequality are supported for condition expressions, comparing
        /// the reported value with ordinal string equality. The expression argument is not used.
        /// </summary>
        public virtual bool TestEqual(string expression, string obj)
        {
            // When no user value is set, the comparison uses the default value.
            return Equals(InstanceStringValue, obj);
        }

        public bool TestEqual(string expression, double obj)
        {
            throw new NotImplementedException();
        }

        public bool TestEqual(string expression, int obj)
        {
            throw new NotImplementedException();
        }

        public bool TestEqual(string expression, bool obj)
        {
            throw new NotImplementedException();
        }

        public bool TestGreaterThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestGreaterThan(string expression, double obj)
        {
            throw new NotImplementedException();
        }

        public bool TestGreaterThan(string expression, int obj)
        {
            throw new NotImplementedException();
        }

        public bool TestGreaterThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestGreaterThanOrEqual(string expression, double obj)
        {
            throw new NotImplementedException();
        }

        public bool TestGreaterThanOrEqual(string expression, int obj)
        {
            throw new NotImplementedException();
        }

        public bool TestLessThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestLessThan(string expression, double obj)
        {
            throw new NotImplementedException();
        }

        public bool TestLessThan(string expression, int obj)
        {
            throw new NotImplementedException();
        }

        public bool TestLessThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestLessThanOrEqual(string expression, double obj)
        {
            throw new NotImplementedException();
        }

        public bool TestLessThanOrEqual(string expression, int obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestNotEqual(string expression, string obj)
        {
            return !Equals(InstanceStringValue, obj);
        }

        public bool TestNotEqual(string expression, double obj)
        {
            throw new NotImplementedException();
        }

        public bool TestNotEqual(string expression, int obj)
        {
            throw new NotImplementedException();
        }

        public bool TestNotEqual(string expression, bool obj)
        {
            throw new NotImplementedException();
        }

        public bool TestBoolean(string expression)
        {
            throw new NotImplementedException();
        }

        public int GetIntValue()
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// This function is called by a connection and all connections between parameters at 
        /// the end of solver compile to ensure that these updates have occurred
        /// </summary>
        /// <param name="state">Library parameter state</param>
        public abstract void CompileUpdates(ILmParameterState state);

        #region ParameterState Members

        /// <summary>
        /// Gets the owning instance
        /// </summary>
        public IParameterInstance Owner
        {
            // Parent is expected to be the IParameterInstance passed to the constructor.
            get { return (IParameterInstance) Parent; }
        }

        /// <summary>
        /// Gets/sets whether we allow min/max editing
        /// </summary>
        public bool AllowMinMaxEdit
        {
            // Text states have no range or units, so these members are fixed and their setters
            // discard input.
            get { return false; }
            set { }
        }

        /// <summary>
        /// Gets/sets whether we allow UOM editing
        /// </summary>
        public bool AllowUomEdit
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Gets/sets the default maximum value
        /// </summary>
        public object DefaultMaxValue
        {
            get { return String.Empty; }
            set { }
        }

        /// <summary>
        /// Gets/sets the default minimun value
        /// </summary>
        public object DefaultMinValue
        {
            get { return String.Empty; }
            set { }
        }

        /// <summary>
        /// Gets/sets the default value
        /// </summary>
        public virtual object DefaultValue
        {
            get { return defaultValue; }
            set
            {
                defaultValue = (string) value;
                // The instance value follows the default only while the user has not set one, so a
                // user value survives later default changes.
                if (!IsSetByUser)
                {
                    instanceValue = defaultValue;
                }
                // The badge colour depends on IsSetByUser and both values, so it is refreshed
                // after every change.
                UpdateBadgeColor();
            }
        }

        /// <summary>
        /// Gets the fluid class
        /// </summary>
        public string FluidClass
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets the fluid type of the parameter, null if not a fluid type parameter
        /// </summary>
        public IFluidType GetFluidType
        {
            get { return null; }
        }

        /// <summary>
        /// string for the parameter InstanceValue or DefaultValue
        /// </summary>
        public string InstanceStringValue
        {
            // The user value is used only while IsSetByUser is true. Otherwise the default is
            // reported, even if instanceValue holds something else.
            get { return IsSetByUser ? instanceValue : defaultValue; }
        }

        /// <summary>
        /// Gets/sets the instance value
        /// </summary>
        public virtual object InstanceValue
        {
            get { return InstanceStringValue; }
            set
            {
                // Assigning an empty string counts as clearing the user value, so the state falls
                // back to the default. A null value throws here before anything is stored. A
                // non-string value passes this check and then fails the cast below.
                IsSetByUser = !value.Equals(string.Empty);
                instanceValue = (string)value;
                UpdateBadgeColor();
            }
        }

        /// <summary>
        /// Gets the internal unit of the parameter
        /// </summary>
        public string InternalUnit
        {
            get { return string.Empty; }
        }

        /// <summary> Gets the tooltip for invalid range values </summary>
        public string InvalidMinMaxTooltip
        {
            get { return string.Empty; }
            set { }
        }

        /// <summary>
        /// Tells whether user has specified maximum value or not 
        /// </summary>
        public bool IsMaxSetByUser
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Gets a vlaue indicating if the parameter has invalid min/max values
        /// </summary>
        public bool IsMinMaxInvalid
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Tells whether user has specified minimum value or not
        /// </summary>
        public bool IsMinSetByUser
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Property to determine if the value specified is withinthe Min/Max range
        /// </summary>
        public bool IsUserSpecifiedValueInRange
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Gets/sets the maximum value
        /// </summary>
        public object MaxValue
        {
            get { return String.Empty; }
            set { }
        }

        /// <summary>
        /// Gets/sets the minumum value
        /// </summary>
        public object MinValue
        {
            get { return String.Empty; }
            set { }
        }

        /// <summary>
        /// Represents the allowable string representations of discrete values
        /// </summary>
        public string ParameterEnumValues
        {
            get { return String.Empty; }
            set { }
        }

        /// <summary>
        /// Gets the solver data that corresponds to this parameter
        /// </summary>
        public ISolnVariable SolverParameter
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the units of measure
        /// </summary>
        public ISwitchableValue<string> UnitsOfMeasure
        {
            get { return unitsOfMeasure; }
        }

        #endregion

        #region Static Methods

        public static string GetQualifiedValue(IParameterState state, string value)
        {
            // Names that already contain a dot are treated as qualified and pass through
            // unchanged. Null and empty values are returned as they are. For example, with top
            // object "Sim1", "Pump" becomes "Sim1.Models.Pump".
            if (!string.IsNullOrEmpty(value) && !value.Contains('.'))
            {
                // Assumes the owner is also an ISimObject; otherwise the cast throws.
                value = ((ISimObject) state.Owner).TopObject.Name + ".Models." + value;
            }

            return value;
        }

        #endregion

        #region Work Methods

        /// <summary>
        /// Gets the instance value as an internal value
        /// </summary>
        /// <returns></returns>
        public virtual string GetLocalValue()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the invariant type
        /// </summary>
        public virtual InvariantType InvariantType
        {
            get { return InvariantType.None; }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Virtual so that derived states can change how short names are qualified.
        /// </summary>
        public virtual string GetFullQualifiedValue(string value)
        {
            return GetQualifiedValue(this, value);
        }

        /// <summary>Restores the default state of the object.</summary>
        public void AssignParameterTypeDefaults()
        {
            // IsSetByUser is cleared before defaultValue is reset, so the reset does not copy into
            // a user value. Assigning InstanceValue afterwards also recalculates the flag and the
            // badge colour.
            IsSetByUser = false;
            defaultValue = string.Empty;
            InstanceValue = string.Empty;
            UnitsOfMeasure.Reset(string.Empty);
        }

        /// <summary>
        /// Returns whether instance value is equal to default value
        /// </summary>
        /// <returns>truth</returns>
        public bool IsValueInDefault()
        {
            // Compares the raw fields, not the reported value. While IsSetByUser is false,
            // instanceValue may still differ from the default, and this returns false even though
            // InstanceValue reports the default.
            return instanceValue == null ? defaultValue == null : Equals(instanceValue, defaultValue);
        }

        /// <summary>
        /// Returns whether the state is at its default value
        /// </summary>
        /// <returns>truth</returns>
        public bool IsInstanceValueAtDefault()
        {
            // Compares the reported value, so it is always true while IsSetByUser is false. It can
            // differ from IsValueInDefault for the reason given there.
            return InstanceValue == null ? defaultValue == null : Equals(InstanceValue, defaultValue);
        }

        /// <summary>
        /// Validates whether instance value is within Min/Max range
        /// </summary>
        /// <returns>true</returns>
        public bool IsValueInRange()
        {
            return true;
        }

        /// <summary>
        /// Loads a text value from saved XML. A missing element yields an empty string and clears
        /// IsSetByUser. A present element, even an empty one, marks the value as set by the user.
        /// The max, min, namespace and isSimulation arguments are ignored for text states.
        /// </summary>
        public object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns, XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation)
        {
            var result = (string) xmlValue ?? string.Empty;
            IsSetByUser = xmlValue != null;
            return result;
        }

        /// <summary>
        /// Load parameter min, max values for integer datatype
        /// </summary>
        /// <param name="xmlValue">Value</param>
        /// <param name="xmlMaxValue">Max</param>
        /// <param name="xmlMinValue">Min</param>
        public void LoadIntegerMinMaxValue(int? xmlValue, int? xmlMaxValue, int? xmlMinValue) { }

        /// <summary>
        /// Load parameter min, max values for real datatype
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="max">Max</param>
        /// <param name="min">Min</param>
        public void LoadRealMinMaxValue(double? value, double? max, double? min) { }

        /// <summary>
        /// Method to detach any delegate associated with this state
        /// </summary>
        public void PreDelete() { }

        public void ProcessRename(ISimObject originator) { }

        /// <summary>
        /// Sets the instance value
        /// </summary>
        /// <param name="value">New value (must not be a string-representation, but must be the correct internal data tpye)</param>
        public virtual void SetInstanceValue(object value)
        {
            // The setter has already set IsSetByUser from the same value, so repeating it leaves
            // the flag unchanged.
            InstanceValue = (string)value;
            IsSetByUser = !value.Equals(string.Empty);
        }

        #endregion
    }
}
