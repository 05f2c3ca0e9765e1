/*
 * Holds the state of an enumerated parameter: the allowed entries as comma-separated text and as a
 * case-insensitive set built from it, a default and an instance string with a user flag, and a
 * solver variable created at construction. The InstanceValue setter keeps the solver variable's
 * enum value in step. The range and unit members return fixed values. Entries that begin with '@'
 * are dynamic expressions that point at a FluidType parameter of the owning model, and
 * GetValidationErrorMessage checks them and registers the reference. String conditions check
 * membership in the set and compare ignoring case, while every numeric and boolean test throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Parameters
{
    /// <summary>
    ///     Model Parameter ILmParameterState of possibly multiple Library Object State boundaries.
    /// </summary>
    public class ParameterStateEnumeration : ILmParameterState, ISimObjectInConditionExpressions
    {
        public readonly IParameter parent;
        /// <summary>
        /// Ignores case, so "On" and "on" count as one entry, and is rebuilt every time
        /// ParameterEnumValues is set.
        /// </summary>
        public readonly HashSet<string> enumValues = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public readonly LmSwitchableValue<string> unitsOfMeasure = new LmSwitchableValue<string>(string.Empty);
        /// <summary>
        /// Created once in the constructor; later values reach it only through the InstanceValue
        /// setter. NonSerialized keeps it out of runtime serialization of the state.
        /// </summary>
        [NonSerialized]
        public readonly Solver.Interfaces.ISolnVariable solverParameter;
        /// <summary>
        /// Holds the raw comma-separated text as last assigned, and enumValues is derived from it.
        /// </summary>
        public string parameterEnumValues;
        public string defaultValue = string.Empty;
        public string instanceValue = string.Empty;

        public const char DynamicEnumExpressionPrefix = '@';
        public const string EmptyEnumeratedEntry = "(Default)";

        public ParameterStateEnumeration(IParameter parent)
        {
            if (parent == null)
            {
                throw new ArgumentException("Parent shall not be null.");
            }

            this.parent = parent;
            IsSetByUser = false;
            // Empty text still splits into one empty entry, so the set holds a single empty string
            // here.
            ParameterEnumValues = string.Empty;
            // Must come after parent is assigned, because the parent's name and key are read.
            solverParameter = CreateSolverParameter(string.Empty);
        }

        /// <summary>
        /// Copies the allowed entries and creates a fresh solver variable seeded with the source's
        /// raw instance value. With the same Implementation, the default, instance and flag are
        /// kept; otherwise the source's instance becomes both default and instance, and the flag is
        /// cleared. source must not be null.
        /// </summary>
        public ParameterStateEnumeration(IParameter parent, ParameterStateEnumeration source)
        {
            if (parent == null)
            {
                throw new ArgumentException("Parent shall not be null.");
            }

            this.parent = parent;
            ParameterEnumValues = source.ParameterEnumValues;
            solverParameter = CreateSolverParameter(source.instanceValue);

            if (parent.Implementation == source.parent.Implementation)
            {
                defaultValue = source.defaultValue;
                instanceValue = source.instanceValue;
                IsSetByUser = source.IsSetByUser;
            }
            else
            {
                IsSetByUser = false;
                IsMaxSetByUser = false;
                IsMinSetByUser = false;
                defaultValue = source.instanceValue;
                instanceValue = source.instanceValue;
            }
        }

        /// <summary>
        /// Written only by GetValidationErrorMessage. It becomes true when any entry starts with
        /// '@', even if that entry then fails validation.
        /// </summary>
        public bool HasDynamicExpression { get; private set; }

        #region ILmParameterState

        /// <summary>
        /// The range, editing and unit members from here on return constants, and their setters
        /// discard the value.
        /// </summary>
        public bool AllowMinMaxEdit
        {
            get => false;
            set { }
        }

        public bool AllowUomEdit
        {
            get => false;
            set { }
        }

        public object DefaultMaxValue
        {
            get => string.Empty;
            set { }
        }

        public object DefaultMinValue
        {
            get => string.Empty;
            set { }
        }

        public object DefaultValue
        {
            get => defaultValue;
            // While the flag is false, the instance follows the default, but the solver variable
            // is not updated here.
            set
            {
                defaultValue = (string) value;

                if (!IsSetByUser)
                {
                    instanceValue = defaultValue;
                }
            }
        }

        public string FluidClass => string.Empty;

        public IFluidType GetFluidType => null;

        /// <summary>
        /// Chooses by the flag, not by the text, as the curve-type state does: unset returns the
        /// default, and set returns the instance even when it is blank. Example: an empty XML value
        /// element sets the flag, so an empty instance is returned.
        /// </summary>
        public string InstanceStringValue
        {
            get
            {
                if (!IsSetByUser)
                {
                    return defaultValue;
                }

                return instanceValue;
            }
        }

        public object InstanceValue
        {
            get { return InstanceStringValue; }
            // Non-empty text marks the value as user-set and empty text clears the flag. The text
            // is also pushed to the solver variable, so the solver sees the same choice. value
            // must not be null.
            set
            {
                IsSetByUser = !value.Equals(string.Empty);
                instanceValue = (string) value;
                solverParameter.ParameterEnumValue = instanceValue;
            }
        }

        public string InternalUnit => string.Empty;

        public string InvalidMinMaxTooltip
        {
            get => string.Empty;
            set { }
        }

        public bool IsMaxSetByUser
        {
            get => false;
            set { }
        }

        public bool IsMinMaxInvalid
        {
            get => false;
            set { }
        }

        public bool IsMinSetByUser
        {
            get => false;
            set { }
        }

        public bool IsParameterEnumerationType => true;

        public bool IsSetByUser { get; set; }

        public bool IsUserSpecifiedValueInRange
        {
            get => true;
            set { }
        }

        public object MaxValue
        {
            get => string.Empty;
            set { }
        }

        public object MinValue
        {
            get => string.Empty;
            set { }
        }

        public LmParameterDataType ParameterDataType => LmParameterDataType.Enumeration;
        public InvariantType InvariantType { get; set; }

        public string ParameterEnumValues
        {
            get { return parameterEnumValues; }
            // Rebuilds the set by splitting on commas and trimming each part. Example: "Low, High
            // ,low" gives {Low, High}, since the set ignores case. value must not be null.
            set
            {
                parameterEnumValues = value;
                enumValues.Clear();
                foreach (var str in value.Split(','))
                {
                    enumValues.Add(str.Trim());
                }
            }
        }

        public string ParameterType { get => "Enumeration"; set { ; } }

        public Solver.Interfaces.ISolnVariable SolverParameter => solverParameter;

        public ILmSwitchableValue<string> UnitsOfMeasure => unitsOfMeasure;

        /// <summary>
        /// Resets to an unset state with only an empty entry. The solver variable keeps the last
        /// value it was given.
        /// </summary>
        public void AssignParameterTypeDefaults()
        {
            IsSetByUser = false;
            instanceValue = string.Empty;
            defaultValue = string.Empty;
            ParameterEnumValues = string.Empty;
            UnitsOfMeasure.Reset(string.Empty);
        }

        /// <summary>
        /// Takes the other state's resolved string as the default and copies its entry list; the
        /// instance and flag here are unchanged. state must be a ParameterStateEnumeration.
        /// </summary>
        public void CompileUpdates(ILmParameterState state)
        {
            var paramState = (ParameterStateEnumeration) state;
            defaultValue = paramState.InstanceStringValue;
            ParameterEnumValues = paramState.ParameterEnumValues;
        }

        /// <summary>
        /// Compares ordinally, so case matters here even though entry lookup ignores it: instance
        /// "on" with default "On" gives false.
        /// </summary>
        public bool IsValueInDefault()
        {
            if (instanceValue == null)
            {
                return defaultValue == null;
            }

            return instanceValue.Equals(defaultValue, StringComparison.Ordinal);
        }

        public bool IsValueInRange() => true;

        /// <summary>
        /// Joins the Values/Value children with commas, and the setter splits them again, so an
        /// entry that contains a comma becomes two. Without a Values element, the entry list is
        /// left as it was. Returns the value element's text, or empty when it is absent, and the
        /// flag records whether it was present.
        /// </summary>
        public object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns, XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation)
        {
            var xElement = element.Element(ns + "Values");
            if (xElement != null)
            {
                var values = xElement.Elements(ns + "Value")
                                        .Select(modelXElement => modelXElement.Value)
                                        .ToList();
                ParameterEnumValues = string.Join(",", values);
            }

            var enumValue = (string)xmlValue ?? string.Empty;

            IsSetByUser = xmlValue != null;
            return enumValue;
        }

        /// <summary>
        /// Marks the variable as an Enumeration parameter. Both constructors call this after parent
        /// is assigned.
        /// </summary>
        Solver.Interfaces.ISolnVariable CreateSolverParameter(string value)
        {
            // The solver variable is keyed by the parent's flattened name and full primary key.
            var parameter = SolutionEngine.Factory.SolutionEngineFactory.Instance.GetSolnVariable(parent.FlattenName(), value);
            parameter.IsParameterType = true;
            parameter.ParameterDataType = "Enumeration";
            parameter.PrimaryKey = parent.PrimaryKey.FullName;

            return parameter;
        }

        public void LoadIntegerMinMaxValue(int? xmlValue, int? xmlMaxValue, int? xmlMinValue)
        {
        }

        public void LoadRealMinMaxValue(double? value, double? max, double? min)
        {
        }

        public void PreDelete()
        {
        }

        public void ProcessRename(ISimObject originator)
        {
        }

        /// <summary>
        /// Uses the same flag rule as the InstanceValue setter but does not update the solver
        /// variable.
        /// </summary>
        public void SetInstanceValue(object value)
        {
            instanceValue = (string) value;
            IsSetByUser = !value.Equals(string.Empty);
        }

        #endregion ILmParameterState

        #region ISimObjectInConditionExpressions Members

        public bool IsValidPseudoAttributeForEquation(string pseudoAttributeName) => false;

        public string GetValidationErrorMessage()
        {
            HasDynamicExpression = false;

            var validationMessage = string.Empty;

            foreach (var dynamicEnumText in enumValues.Where(b => b.StartsWith(DynamicEnumExpressionPrefix)))
            {
                HasDynamicExpression = true;
                if (!dynamicEnumText.EndsWith(".CompList", StringComparison.OrdinalIgnoreCase) &&
                    !dynamicEnumText.EndsWith(".Henry", StringComparison.OrdinalIgnoreCase) &&
                    !dynamicEnumText.EndsWith(".Ions", StringComparison.OrdinalIgnoreCase) &&
                    !dynamicEnumText.EndsWith(".Solids", StringComparison.OrdinalIgnoreCase) &&
                    !dynamicEnumText.EndsWith(".Solvents", StringComparison.OrdinalIgnoreCase)
                    )
                {
                    validationMessage = "Invalid dynamic expression";
                    break;
                }

                var builder = dynamicEnumText.Split('.');
                if (builder.Length != 2)
                {
                    validationMessage = "Invalid dynamic expression";
                    break;
                }

                var parameterName = builder[0].Substring(1);

                if (!((ILmModelBase) parent.Owner).ParameterDictionary.TryGetSimObject(parameterName, out var dependentParam)
                    || dependentParam.ParameterDataType != LmParameterDataType.FluidType)
                {
                    validationMessage = $"Invalid dynamic expression ({parameterName} is not a FluidType parameter)";
                    break;
                }

                dependentParam.AddReferencedBy(parent.ObjectId, ReferenceByType.Enumeration);
            }

            // Checked after the loop, so this message replaces any entry error.
            if (StringUtilities.StartsWith(instanceValue, DynamicEnumExpressionPrefix))
            {
                validationMessage = "Can't select dynamic expression as a default value";
            }

            return validationMessage;
        }

        public bool TestEqual(string expression, string obj)
        {
            // A .CompList entry short-circuits the test: equality returns true without any
            // membership check.
            if (enumValues.Any(b => b.EndsWith(".CompList", StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }

            // Otherwise the operand must be a listed entry, ignoring case. Example: with entries
            // {On, Off} and resolved value "off", "OFF" gives true and "Auto" throws.
            if (!enumValues.Contains(obj))
            {
                throw new ArgumentException(StringUtilities.FormatWith($"{"Enumeration"} {{0}} not found in parameter {{1}}", obj, parent.Name));
            }

            return string.Equals(InstanceStringValue, obj, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Numeric and boolean operands never apply to an enumeration, and each such overload
        /// throws a fixed message.
        /// </summary>
        public bool TestEqual(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

        public bool TestEqual(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

        public bool TestEqual(string expression, bool obj) => throw new ArgumentException("Parameter must be a real or an integer");

        public bool TestGreaterThan(string expression, string obj) => throw new NotSupportedException();

        public bool TestGreaterThan(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

        public bool TestGreaterThan(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

        public bool TestGreaterThanOrEqual(string expression, string obj) => throw new NotSupportedException();

        public bool TestGreaterThanOrEqual(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

        public bool TestGreaterThanOrEqual(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

        public bool TestLessThan(string expression, string obj) => throw new NotSupportedException();

        public bool TestLessThan(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

        public bool TestLessThan(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

        public bool TestLessThanOrEqual(string expression, string obj) => throw new NotSupportedException();

        public bool TestLessThanOrEqual(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

        public bool TestLessThanOrEqual(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

        /// <summary>
        /// Mirrors TestEqual: a .CompList entry gives false, and an unlisted operand throws rather
        /// than counting as not equal.
        /// </summary>
        public bool TestNotEqual(string expression, string obj)
        {
            if (enumValues.Any(b => b.EndsWith(".CompList", StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }

            if (!enumValues.Contains(obj))
            {
                throw new ArgumentException(StringUtilities.FormatWith($"{"Enumeration"} {{0}} not found in parameter {{1}}", obj, parent.Name));
            }

            return !string.Equals(InstanceStringValue, obj, StringComparison.OrdinalIgnoreCase);
        }

        public bool TestNotEqual(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

        public bool TestNotEqual(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

        public bool TestNotEqual(string expression, bool obj) => throw new ArgumentException("Parameter must be a real or an integer");

        public bool TestBoolean(string expression) => throw new NotSupportedException();

        public int GetIntValue() => throw new ArgumentException("Parameter must be a integer");

        #endregion ISimObjectInConditionExpressions Members
    }
}
