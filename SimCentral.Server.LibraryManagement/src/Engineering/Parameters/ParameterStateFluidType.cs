using System;
using System.Linq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using System.Xml.Linq;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;

namespace SimCentral.Server.LibraryManagement.Engineering.Parameters
{
    /// <summary>
    /// Contains the state definition for a parameter of type e_Fluid in an model or UDM.
    /// </summary>
    /// <seealso cref="SimCentral.Server.LibraryManagement.Interfaces.ILmParameterState" />
    /// <seealso cref="SimCentral.Server.LibraryManagement.Interfaces.ISimObjectInConditionExpressions" />
    public partial class ParameterStateFluidType : ILmParameterState, ISimObjectInConditionExpressions
    {
        #region Public Fields

        /// <summary>
        /// The unit of measure
        /// </summary>
        public readonly LmSwitchableValue<string> unitsOfMeasure = new LmSwitchableValue<string>(string.Empty);
        /// <summary>
        /// The parent parameter
        /// </summary>
        public readonly IParameter parent;
        /// <summary>
        /// The default value
        /// </summary>
        public string defaultValue = string.Empty;
        /// <summary>
        /// The instance value
        /// </summary>
        public string instanceValue = string.Empty;

        /// <summary>
        /// The cached fluid class variable that will return value if the FluidClass is called when state does not exit.
        /// Note: it is public so that it can be properly deep copied using reflection when making a new state to be compiled.
        /// </summary>
        public string cachedFluidClass;

        /// <summary>
        /// The cached fluid phase variable that will return value if the FluidPhase is called when state does not exit.
        /// Note: it is public so that it can be properly deep copied using reflection when making a new state to be compiled.
        /// </summary>
        public string cachedFluidPhase;

        #endregion Public Fields

        #region Constructor
        /// <summary>Initializes a new instance of the <see cref="ParameterStateFluidType" /> class.</summary>
        /// <param name="parent">The parent.</param>
        public ParameterStateFluidType(IParameter parent)
        {
            if (parent == null)
            {
                throw new ArgumentException("Parent pointer shall not be null.");
            }

            // IsSetByUser starts false, so the first DefaultValue assignment also fills the
            // instance value.
            this.parent = parent;
            IsSetByUser = false;
        }

        /// <summary>Initializes a new instance of the <see cref="ParameterStateFluidType"/> class.</summary>
        /// <param name="parent">The parent.</param>
        /// <param name="source">The source.</param>
        public ParameterStateFluidType(IParameter parent, ParameterStateFluidType source)
        {
            parent.ThrowIfNullArgument(nameof(parent), "Parent Parameter cannot not be null.");

            this.parent = parent;

            // This runs before the branch, so both branches keep the source's value re-rooted onto
            // this parameter's top object. The source's value falls back to its default when its
            // own instance value is blank.
            instanceValue = ParameterStateFactory.UpdateInstanceValue(parent, source);

            // We're deep copying parameter state from source to target parameter, that has a different
            // implementation. For state properties that depend on the parameter's implementation and
            // thus cannot be copied over, initialize them to the same value and behavior as if the
            // parameter state in the new implementation had just been created.
            if (parent.Implementation == source.parent.Implementation)
            {
                // With the same implementation, the source default still applies and the user flag
                // carries over.
                defaultValue = source.defaultValue;
                IsSetByUser = source.IsSetByUser;
            }
            else
            {
                IsSetByUser = false;
                IsMaxSetByUser = false;
                IsMinSetByUser = false;
                DefaultMaxValue = source.MaxValue;
                DefaultMinValue = source.MinValue;
                // The source's raw instance value becomes the new default, without the default
                // fallback. If the source's instance value was blank, this default is empty.
                defaultValue = source.instanceValue;
            }
        }
        #endregion Constructor

        #region ILmParameterState Members
        /// <summary>
        /// Gets or sets a value indicating whether [allow minimum maximum edit].
        /// </summary>
        /// <value>
        /// <c>true</c> if [allow minimum maximum edit]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowMinMaxEdit
        {
            // Fluid parameters carry no range and no units. Every min/max, range and unit member
            // returns a fixed value and discards writes, so copy and load code can assign them
            // without effect.
            get { return false; }
            set {}
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow uom edit].
        /// </summary>
        /// <value>
        /// <c>true</c> if [allow uom edit]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowUomEdit
        {
            get { return false; }
            set {}
        }

        /// <summary>
        /// Gets or sets the default maximum value.
        /// </summary>
        /// <value>
        /// The default maximum value.
        /// </value>
        public object DefaultMaxValue
        {
            get { return string.Empty; }
            set {}
        }

        /// <summary>
        /// Gets or sets the default minimum value.
        /// </summary>
        /// <value>
        /// The default minimum value.
        /// </value>
        public object DefaultMinValue
        {
            get { return string.Empty; }
            set {}
        }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        /// <value>
        /// The default value.
        /// </value>
        public object DefaultValue
        {
            get
            {
                return defaultValue;
            }

            set
            {
                // A non-string value throws InvalidCastException. Until the user sets a value, the
                // instance value follows each new default.
                defaultValue = (string)value;

                if (!IsSetByUser)
                {
                    instanceValue = defaultValue;
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of Invariant of the equation connected with the Enumeration Parameter,
        /// if any, this will be used in usage of Enumeration Parameter inside a conditional expression.
        /// </summary>
        /// <value>
        /// The type of the invariant.
        /// </value>
        public InvariantType InvariantType { get; set; }

        /// <summary>
        /// Gets the fluid class of the stored instance value.
        /// </summary>
        /// <value>
        /// The type of the fluid.
        /// </value>
        public string FluidClass
        {
            get
            {
                var fluidType = GetFluidType;
                // Every read performs a fresh lookup. When the lookup fails, the last resolved
                // class is returned, or null if nothing was ever resolved.
                cachedFluidClass = fluidType == null ? cachedFluidClass : fluidType.ThermoType;
                return cachedFluidClass;
            }
        }

        /// <summary>
        /// Gets the fluid phase of the stored instance value.
        /// </summary>
        /// <value>
        /// The fluid phase.
        /// </value>
        public string FluidPhase
        {
            get
            {
                var fluidType = GetFluidType;
                if (fluidType == null)
                {
                    // An unresolved fluid returns the cached phase, which is null before the first
                    // successful lookup. A resolved fluid with no published phases yields an empty
                    // string.
                    return cachedFluidPhase;
                }
                cachedFluidPhase = fluidType.PublishedText("Phases") ?? string.Empty;
                return cachedFluidPhase;
            }
        }

        /// <summary>
        /// Gets the  FluidType component that is referenced by the instance value. This method is for when the instance value is
        /// actually a full FluidType presentation ID.
        /// </summary>
        /// <value>
        /// The get fluid type.
        /// </value>
        public IFluidType GetFluidType
        {
            get
            {
                var instanceValueParts = InstanceStringValue.Split('.');
                // A blank value, or a bare name without a dot, resolves to no fluid.
                if (instanceValueParts.Length < 2)
                {
                    return null;
                }

                ISimObject fluidType = null;

                //LibraryName.One.Two, must be a fluid in the top object of the parameter.
                if (Equals(parent.TopObject.Name, instanceValueParts[0]))
                {
                    if (instanceValueParts.Length > 2)
                    {
                        // Three parts, e.g. "Top.One.Two", form a model-scope key. A fourth part
                        // and any after it are not used.
                        var iTupleKey = new NameKey(NamespaceKey.KeyNamespace.TopObjectModel, instanceValueParts[0],
                            instanceValueParts[1], instanceValueParts[2]);
                        parent.TopObject.PrimaryKeyDictionary.TryGetValueFromName(iTupleKey, out fluidType);
                    }
                    else // LibraryName.One
                    {
                        // Two parts, e.g. "Top.One", are looked up as a library-scope key in the
                        // top object's own dictionary.
                        var localKey = new NameKey(NamespaceKey.KeyNamespace.Library, instanceValueParts[0],
                            instanceValueParts[1]);
                        parent.TopObject.PrimaryKeyDictionary.TryGetValueFromName(localKey, out fluidType);
                    }
                }
                else // could only be a fluid in a local library otherwise (from the perspective of the parent object)
                {
                    // Only the first two parts form the key here, so "LibA.Water.X" is looked up
                    // as "LibA.Water". If the library cannot be fetched, the result stays null.
                    var iTupleKey = new NameKey(NamespaceKey.KeyNamespace.Library, instanceValueParts[0], instanceValueParts[1]);
                    var lib = LibManager.FetchLibrary(iTupleKey.OriginalLevels[0]);
                    lib?.PrimaryKeyDictionary.TryGetValueFromSubmodelName(iTupleKey, out fluidType);
                }

                // An object found under the key that is not a FluidType also gives null.
                return fluidType as FluidType;
            }
        }

        /// <summary>
        /// Gets the instance value. This method checks that the instance value has actually been set as not null or just whitespace, otherwise
        /// returns the default value
        /// </summary>
        /// <value>
        /// The instance value.
        /// </value>
        public string InstanceStringValue
        {
            // A null, empty or whitespace-only instance value falls back to the default value.
            get { return string.IsNullOrWhiteSpace(instanceValue) ? defaultValue : instanceValue; }
        }

        public object InstanceValue
        {
            get { return InstanceStringValue; }
            set
            {
                // Only an exact empty string clears the user flag. A whitespace-only value still
                // counts as user-set, even though InstanceStringValue then returns the default.
                IsSetByUser = !value.Equals(string.Empty);
                instanceValue = (string)value;
            }
        }

        /// <summary>
        /// Gets the internal unit that the actual data is stored in.
        /// </summary>
        /// <value>
        /// The default unit of measure.
        /// </value>
        public string InternalUnit
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets or sets invalid minimum or maximum value tooltip.
        /// </summary>
        /// <value>
        /// The invalid minimum maximum tooltip.
        /// </value>
        public string InvalidMinMaxTooltip
        {
            get { return string.Empty; }
            set {}
        }

        /// <summary>
        /// Gets or sets a value indicating whether the max value is set by the user.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is maximum set by user; otherwise, <c>false</c>.
        /// </value>
        public bool IsMaxSetByUser
        {
            get { return false; }
            set {}
        }

        /// <summary>
        /// Gets or sets a value indicating whether the minimum or maximum value is invalid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is minimum maximum invalid; otherwise, <c>false</c>.
        /// </value>
        public bool IsMinMaxInvalid
        {
            get { return false; }
            set {}
        }

        /// <summary>
        /// Gets or sets a value indicating whether the minimum value is set by the user.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is minimum set by user; otherwise, <c>false</c>.
        /// </value>
        public bool IsMinSetByUser
        {
            get { return false; }
            set {}
        }

        /// <summary>
        /// Gets a value indicating whether this parameter is enumeration type.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is parameter enumeration type; otherwise, <c>false</c>.
        /// </value>
        public bool IsParameterEnumerationType
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the value is set by user.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is set by user; otherwise, <c>false</c>.
        /// </value>
        public bool IsSetByUser { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is user specified value in range.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is user specified value in range; otherwise, <c>false</c>.
        /// </value>
        public bool IsUserSpecifiedValueInRange
        {
            get { return true; }
            set {}
        }

        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        /// <value>
        /// The maximum value.
        /// </value>
        public object MaxValue
        {
            get { return string.Empty; }
            set {}
        }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        /// <value>
        /// The minimum value.
        /// </value>
        public object MinValue
        {
            get { return string.Empty; }
            set {}
        }

        /// <summary>
        /// Gets the type of the parameter.
        /// </summary>
        /// <value>
        /// The type of the parameter.
        /// </value>
        public LmParameterDataType ParameterDataType
        {
            get { return LmParameterDataType.FluidType; }
        }

        /// <summary>
        /// Gets or sets the parameter enumeration values.
        /// Semi-colon separated values
        /// </summary>
        /// <value>
        /// The parameter enumeration values.
        /// </value>
        public string ParameterEnumValues
        {
            get { return string.Empty; }
            set {}
        }

        /// <summary>
        /// Gets or sets the type of the parameter.
        /// </summary>
        /// <value>
        /// The type of the parameter.
        /// </value>
        public string ParameterType
        {
            get { return "Fluid Type"; }
            set {}
        }

        /// <summary>
        /// Gets the solver parameter.
        /// </summary>
        /// <value>
        /// The solver parameter.
        /// </value>
        public ISolnVariable SolverParameter
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the units of measure.
        /// </summary>
        /// <value>
        /// The units of measure.
        /// </value>
        public ILmSwitchableValue<string> UnitsOfMeasure
        {
            get { return unitsOfMeasure; }
        }

        /// <summary>
        /// Assigns the parameter type defaults.
        /// </summary>
        public void AssignParameterTypeDefaults()
        {
            IsSetByUser = false;
            defaultValue = string.Empty;
            // Goes through the InstanceValue setter, which clears IsSetByUser again because the
            // value is empty. defaultValue is cleared first.
            InstanceValue = string.Empty;
            UnitsOfMeasure.Reset(string.Empty);
        }

        /// <summary>
        /// Method to move across all updates that happen on compile.
        /// Does not copy IsMinSetByUser, IsMaxSetByUser, IsDefaultSetByUser, and IsSetByUser
        /// to not overwrite previous simulations with possible updated values.
        /// </summary>
        /// <param name="state">The state.</param>
        public void CompileUpdates(ILmParameterState state)
        {
            //Set the model default to the value that the parameter has been compiled as.
            var sourceFluidState = (ParameterStateFluidType)state;
            // The cast throws InvalidCastException for any other state type. The compiled value,
            // or its default when that value is blank, becomes the new default, and instanceValue
            // is left as is.
            defaultValue = sourceFluidState.InstanceStringValue;
        }

        /// <summary>
        /// Determines whether the value in the instance  is in default.
        /// </summary>
        /// <returns></returns>
        public bool IsValueInDefault()
        {
            // Compares the raw field rather than InstanceStringValue. A blank instance with a
            // non-empty default is therefore reported as not in default.
            return instanceValue == null ? defaultValue == null : Equals(instanceValue, defaultValue);
        }

        /// <summary>
        /// Determines whether the value in the instance is in range.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the value in the instance is in range; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValueInRange()
        {
            // Always in range, since this type carries no limits.
            return true;
        }

        /// <summary>
        /// Loads the fluid value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void LoadFluidType(string value)
        {
            if (value != null)
            {
                var newValue = value;

                // Fluid was inside a model and not given a full presentation ID in instance value on save/load
                // so assumption is that it is a migration issue in models where fluids only had displayname as an instance value. 
                // In newer models they are given the full presentation id always, assuming two parts to instance value when not an empty fluid.
                if (!value.Contains('.') && !parent.IsTopObjectLibraryNameSpace)
                {
                    // Grabbing the Model ID to build the assumed full path ID but only if the ID is not placed in another import not in a local library
                    // aka has a local library parent. ModelType of the Owner should only exist if we are in a local library. 
                    // The Model Id in the Model Type is of the form := UUID.LibraryName.Model
                    var ids = ((LmModelBase)parent.Owner).ModelType.Split(':')[1].Split('.');
                    // With fewer than two parts the ID cannot be built, so the bare name is stored
                    // as it is.
                    if (ids.Length < 2)
                    {
                        SetInstanceValue(value);
                    }
                    else
                    {
                        newValue = ids[0] + '.' + ids[1] + "." + value;
                        SetInstanceValue(newValue);
                    }
                }
                else
                {
                    // The instance value is already the full presentation id
                    // or there is otherwise truly no fluid type wither local or not in a local library
                    SetInstanceValue(value);
                }
            }

            // A null value leaves the stored instance value untouched but clears the user flag.
            // Any non-null value, including an empty one, marks the value as set by the user.
            IsSetByUser = value != null;
        }

        /// <summary>
        /// Data as per our type contract
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="xmlValue">The XML value.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="xmlMaxValue">The XML maximum value.</param>
        /// <param name="xmlMinValue">The XML minimum value.</param>
        /// <param name="isSimulation">if set to <c>true</c> [is simulation].</param>
        /// <returns></returns>
        public object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns,
            XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation)
        {
            // The user flag reflects only whether a value element was present, and is set before
            // any name resolution.
            IsSetByUser = xmlValue != null;
            var fluidTypeName = LoadFromXmlVisitor.GetTypeName(parent, xmlValue, isSimulation);

            // Only a non-empty name without a dot, outside a library namespace, is resolved to a
            // fuller name. The result goes back to the caller, and nothing is stored on this
            // state.
            if (!string.IsNullOrEmpty(fluidTypeName) && !fluidTypeName.Contains('.') &&
                !parent.IsTopObjectLibraryNameSpace)
            {
                fluidTypeName = LoadFromXmlVisitor.GetNameFromTypeName(parent, fluidTypeName);
            }

            return fluidTypeName;
        }

        /// <summary>
        /// Loads the integer minimum maximum from.
        /// </summary>
        /// <param name="xmlValue">The value.</param>
        /// <param name="xmlMaxValue">The maximum value.</param>
        /// <param name="xmlMinValue">The minimum value.</param>
        public void LoadIntegerMinMaxValue(int? xmlValue, int? xmlMaxValue, int? xmlMinValue) {}

        /// <summary>
        /// Loads the real minimum maximum from.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="max">The maximum.</param>
        /// <param name="min">The minimum.</param>
        public void LoadRealMinMaxValue(double? value, double? max, double? min) {}

        /// <summary>
        /// Called before this parameter is completely deleted.
        /// </summary>
        public void PreDelete() {}

        /// <summary>
        /// Processes the rename.
        /// </summary>
        /// <param name="originator">The originator.</param>
        public void ProcessRename(ISimObject originator) {}

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetInstanceValue(object value)
        {
            // Unlike the InstanceValue setter, this stores the string without changing
            // IsSetByUser. A non-string argument throws InvalidCastException.
            instanceValue = (string)value;
        }

        #endregion ILmParameterState Members


        #region ISimObjectInCondtionExpressions Members

        /// <summary>
        /// Determines whether the specified object is valid pseudo attribute for equation.
        /// </summary>
        /// <param name="pseudoAttributeName">Name of the pseudo attribute.</param>
        /// <returns>
        ///   <c>true</c> if the specified object is valid pseudo attribute for equation; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValidPseudoAttributeForEquation(string pseudoAttributeName)
        {
            // Only letters and digits pass, so "Phase2" is accepted and "Phase_2" is not. An empty
            // name passes because All is true for an empty sequence.
            return pseudoAttributeName.All(Char.IsLetterOrDigit);
        }

        /// <summary>
        /// Gets the validation error message.
        /// </summary>
        /// <returns>string</returns>
        public string GetValidationErrorMessage()
        {
            return string.Empty;
        }

        /// <summary>
        /// Tests the equal.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if is equality otherwise, <c>false</c></returns>
        public bool TestEqual(string expression, String obj)
        {
            // The comparison overloads only check that the referenced fluid attribute has a
            // suitable type. They return false whenever they do not throw.
            return VerifyIsString(expression);
        }

        /// <summary>
        /// Tests the equal.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if is equality otherwise, <c>false</c></returns>
        public bool TestEqual(string expression, Double obj)
        {
            return VerifyIsReal(expression);
        }

        /// <summary>
        /// Tests the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if is equality otherwise, <c>false</c></returns>
        public bool TestEqual(string expression, Int32 obj)
        {
            return VerifyIsNumeric(expression);
        }

        /// <summary>
        /// Tests the equal.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if is equality otherwise, <c>false</c></returns>
        public bool TestEqual(string expression, Boolean obj)
        {
            // Boolean comparisons against a fluid parameter are always rejected.
            throw new ArgumentException("Parameter must be a string");
        }

        /// <summary>
        /// Tests the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if is equality otherwise, <c>false</c></returns>
        public bool TestGreaterThan(string expression, Double obj)
        {
            return VerifyIsReal(expression);
        }

        /// <summary>
        /// Tests the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if is equality otherwise, <c>false</c></returns>
        public bool TestGreaterThan(string expression, Int32 obj)
        {
            return VerifyIsNumeric(expression);
        }

        /// <summary>
        /// Tests the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if is equality otherwise, <c>false</c></returns>
        public bool TestGreaterThanOrEqual(string expression, Double obj)
        {
            return VerifyIsReal(expression);
        }

        /// <summary>
        /// Tests the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if is equality otherwise, <c>false</c></returns>
        public bool TestGreaterThanOrEqual(string expression, Int32 obj)
        {
            return VerifyIsNumeric(expression);
        }

        /// <summary>
        /// Tests the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if is equality otherwise, <c>false</c></returns>
        public bool TestLessThan(string expression, Double obj)
        {
            return VerifyIsReal(expression);
        }

        /// <summary>
        /// Tests the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if is equality otherwise, <c>false</c></returns>
        public bool TestLessThan(string expression, Int32 obj)
        {
            return VerifyIsNumeric(expression);
        }

        /// <summary>
        /// Tests the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if is equality otherwise, <c>false</c></returns>
        public bool TestLessThanOrEqual(string expression, Double obj)
        {
            return VerifyIsReal(expression);
        }

        /// <summary>
        /// Tests the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if is equality otherwise, <c>false</c></returns>
        public bool TestLessThanOrEqual(string expression, Int32 obj)
        {
            return VerifyIsNumeric(expression);
        }

        /// <summary>
        /// Tests the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if is equality otherwise, <c>false</c></returns>
        public bool TestNotEqual(string expression, String obj)
        {
            return VerifyIsString(expression);
        }

        /// <summary>
        /// Tests the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if is equality otherwise, <c>false</c></returns>
        public bool TestNotEqual(string expression, Double obj)
        {
            return VerifyIsReal(expression);
        }

        /// <summary>
        /// Tests the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if is equality otherwise, <c>false</c></returns>
        public bool TestNotEqual(string expression, Int32 obj)
        {
            return VerifyIsNumeric(expression);
        }

        /// <summary>
        /// Tests the specified expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="obj">The object.</param>
        /// <returns><c>true</c> if is equality otherwise, <c>false</c></returns>
        public bool TestNotEqual(string expression, Boolean obj)
        {
            throw new ArgumentException("Parameter must be a string");
        }
        #endregion ISimObjectInCondtionExpressions Members

        /// <summary>
        /// Gets the int value.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">Parameter must be a integer</exception>
        public int GetIntValue()
        {
            // A fluid parameter never yields an integer, so this always throws.
            throw new ArgumentException("Parameter must be a integer");
        }

        /// <summary>
        /// Verifies that the parameter used in the condition expression is of correct type
        /// </summary>
        /// <param name="expression"></param>
        public static bool VerifyIsString(string expression)
        {
            // Only the second dot-separated part is checked, so in "Feed.Phase" the attribute is
            // "Phase". An expression without a dot passes with no check.
            var splits = expression.Split(new[] { '.' });

            if (splits.Length > 1)
            {
                FluidDisplayItemTemplateControlType temp;
                // An attribute name missing from FluidConditionVariables leaves temp at the enum's
                // default value, and that value alone then decides the check.
                ThermoTypeManager.FluidConditionVariables.TryGetValue(splits[1], out temp);

                // String comparisons accept check-box and string attributes only.
                if (temp != FluidDisplayItemTemplateControlType.CheckBox && temp != FluidDisplayItemTemplateControlType.String)
                {
                    throw new ArgumentException("Parameter must be a string");
                }
            }
            return false;
        }

        /// <summary>
        /// Verifies that the parameter used in the condition expression is of correct type
        /// </summary>
        /// <param name="expression"></param>
        public static bool VerifyIsNumeric(string expression)
        {
            var splits = expression.Split(new[] { '.' });

            if (splits.Length > 1)
            {
                FluidDisplayItemTemplateControlType temp;
                ThermoTypeManager.FluidConditionVariables.TryGetValue(splits[1], out temp);

                if (temp != FluidDisplayItemTemplateControlType.IntegerTextBox && temp != FluidDisplayItemTemplateControlType.RealTextBox)
                {
                    throw new ArgumentException("Parameter must be a real or an integer");
                }
            }
            return false;
        }

        /// <summary>
        /// Verifies that the parameter used in the condition expression is of correct type
        /// </summary>
        /// <param name="expression"></param>
        public static bool VerifyIsReal(string expression)
        {
            var splits = expression.Split(new[] { '.' });

            if (splits.Length > 1)
            {
                FluidDisplayItemTemplateControlType temp;
                ThermoTypeManager.FluidConditionVariables.TryGetValue(splits[1], out temp);

                // Integer attributes pass here too, so this check matches VerifyIsNumeric except
                // for its message.
                if (temp != FluidDisplayItemTemplateControlType.IntegerTextBox && temp != FluidDisplayItemTemplateControlType.RealTextBox)
                {
                    throw new ArgumentException("Parameter must be a real");
                }
            }
            return false;
        }

        // Text is not ordered and this parameter is no boolean, so these comparisons are syntax errors.
        public bool TestGreaterThan(string expression, string obj) => throw new ArgumentException("Parameter must be a real or an integer");

        public bool TestGreaterThanOrEqual(string expression, string obj) => throw new ArgumentException("Parameter must be a real or an integer");

        public bool TestLessThan(string expression, string obj) => throw new ArgumentException("Parameter must be a real or an integer");

        public bool TestLessThanOrEqual(string expression, string obj) => throw new ArgumentException("Parameter must be a real or an integer");

        public bool TestBoolean(string expression) => throw new ArgumentException("Parameter must be a boolean");
    }
}
