/*
 * Checks fluid-type API parameters and records the chosen values on a FluidTypeThermoProvider,
 * which later calls read from. ValidateForFluidName creates the provider.
 * ValidateForFluidTypeTemperatureDependentPropertyName sets its property, and
 * ValidateComponentForFluidType sets its component index and name.
 * ValidateTypeAndRangeOfValueForAttributes calls GetTemperatureDependentData, which reads that
 * property and component, so both must be set first. The provider owns a thermo data helper and
 * releases it in Dispose.
 */
using System;
using System.Linq;
using Ixvoto.Utilities.Utilities;
using Newtonsoft.Json.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Thermo.External.Interfaces;
using static SimCentral.Server.LibraryManagement.Engineering.Fluids.FluidType;

namespace SimCentral.Server.FrontEnd.DirectAccessImplementation
{
    public static class FluidTypeApiValidator
    {
        /// <summary>
        /// Lowercase attribute keys. ValidateTypeAndRangeOfValueForAttributes lowercases each
        /// incoming attribute before switching on it, so these must stay lowercase to match.
        /// </summary>
        private const string correlation = "correlation";
        private const string tc = "tc";
        private const string units = "units";
        private const string tmin = "tmin";
        private const string tmax = "tmax";
        private const string logtype = "logtype";
        private const string coeffs = "coeffs";

        /// <summary>
        /// The returned provider must be disposed by the caller.
        /// </summary>
        public static FluidTypeThermoProvider ValidateForFluidName(ILibrary library, object fluidName)
        {
            ValidateAndGetFluidType(library, fluidName, out var fluidType);
            return new FluidTypeThermoProvider(fluidType);
        }

        public static void ValidateAndGetFluidType(ILibrary library, object fluidName, out IFluidType fluidType)
        {
            fluidName.ThrowIfNullArgument(nameof(fluidName), "Fluid Name cannot be null");

            ApiValidator.ValidateForString(fluidName, out var fluidNameAsString, nameof(fluidName));
            // The library child found by name is cast to IFluidType. A child of another type
            // therefore throws InvalidCastException, while a missing child fails the null check on
            // the next line.
            fluidType = (IFluidType)library.GetChildByName(fluidNameAsString);
            fluidType.ThrowIfNullArgument(nameof(fluidName), "Fluid not found");
        }

        public static void ValidateForFluidTypeTemperatureDependentPropertyName(FluidTypeThermoProvider fluidTypeThermoProvider, object temperatureDependentPropertyName)
        {
            temperatureDependentPropertyName.ThrowIfNullArgument(nameof(temperatureDependentPropertyName), "Temperature Dependent Property Name cannot be null");

            ApiValidator.ValidateForString(temperatureDependentPropertyName, out var propertyName, nameof(temperatureDependentPropertyName));

            var testCorrProperty = default(CorrProperty);
            var thermoData = fluidTypeThermoProvider.ThermoData;
            thermoData.ThrowIfNullArgument(nameof(thermoData), "Thermo Data is null");

            var temperaturePropertyList = thermoData.TempDepPropertyList;
            temperaturePropertyList.ThrowIfNullArgument(nameof(temperaturePropertyList), "Temperature Dependent Property List is null");

            // Each list entry pairs a CorrProperty (Item1) with its display name (Item2). Names
            // are compared case-insensitively, and the first match is stored on the provider.
            if (!temperaturePropertyList.Any(a => string.Equals(propertyName, a.Item2, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException("Temperature Dependent Property not found", propertyName);
            }

            testCorrProperty = temperaturePropertyList.First(a => string.Equals(propertyName, a.Item2, StringComparison.OrdinalIgnoreCase)).Item1;
            fluidTypeThermoProvider.TemperatureDependentProperty = testCorrProperty;
        }

        public static void ValidateComponentForFluidType(FluidTypeThermoProvider fluidTypeThermoProvider, object componentName)
        {
            componentName.ThrowIfNullArgument(nameof(componentName), "Component Name cannot be null");

            ApiValidator.ValidateForString(componentName, out var fluidComponentName, nameof(componentName));

            var index = 0;
            // Components are sorted by SequenceId and numbered 0, 1, 2 in that order, because
            // index++ runs as each entry is enumerated. For example, A, B and C with SequenceIds
            // 7, 3 and 5 map to B=0, C=1 and A=2. Names that differ only by case make ToDictionary
            // throw.
            var componentNameToComponentDict = fluidTypeThermoProvider.FluidType.AllFluidComponentDictionary.OrderBy(a => a.SequenceId).ToDictionary(a => a.Name, x => index++, StringComparer.OrdinalIgnoreCase);
            if (!componentNameToComponentDict.ContainsKey(fluidComponentName))
                throw new ArgumentException("Component not found", fluidComponentName);
            fluidTypeThermoProvider.ComponentIndex = componentNameToComponentDict[fluidComponentName];
            // The dictionary key is stored rather than the caller's text, so a request for "water"
            // records the stored casing, such as "Water".
            fluidTypeThermoProvider.ComponentName = componentNameToComponentDict.First(a => a.Value.Equals(fluidTypeThermoProvider.ComponentIndex)).Key;
        }

        public static void ValidateAttributesForFluidType(object param, out string[] array)
        {
            ApiValidator.ValidateForStringArray(param, out array);
            // Null or empty names are rejected before the lookup, because
            // OverrideAttributes.ContainsKey would throw on a null key.
            if (array.Any(string.IsNullOrEmpty))
            {
                throw new ArgumentException("Attribute names cannot be null or empty", "Attribute");
            }
            foreach (var item in array)
            {
                if (!OverrideAttributes.ContainsKey(item))
                {
                    throw new ArgumentException($"Attribute {item} not found");
                }
            }
        }

        /// <summary>
        /// Comparison ignores case using the current culture. Any occurrence of units, tc or coeffs
        /// rejects the whole request.
        /// </summary>
        public static void ValidateRestrictedAttributes(string[] attributes)
        {
            if (attributes.Any(a => a.Equals(units, StringComparison.CurrentCultureIgnoreCase) ||
                                    a.Equals(tc, StringComparison.CurrentCultureIgnoreCase) ||
                                    a.Equals(coeffs, StringComparison.CurrentCultureIgnoreCase)))
            {
                throw new ArgumentException("Units, Tc or Coeffs cannot be cleared/updated");
            }
        }

        /// <summary>
        /// The values arrive as a JArray and are matched to the attributes by position. The lists
        /// must be the same length and not empty. Apart from the correlation check, nothing is
        /// changed, and only types and allowed options are checked.
        /// </summary>
        public static void ValidateTypeAndRangeOfValueForAttributes(string[] attributes, object requestParameters, out object[] parameterValues, FluidTypeThermoProvider fluidTypeThermoProvider)
        {
            var jsonParams = (JArray)requestParameters;
            parameterValues = jsonParams.ToObject<object[]>();

            if (!parameterValues.Any())
            {
                throw new ArgumentException("At least one value must be passed");
            }

            if (attributes.Length != parameterValues.Length)
            {
                throw new ArgumentException("Number of attributes and values do not match");
            }

            var thermoData = fluidTypeThermoProvider.ThermoData;
            // The equation number defaults to the one currently stored for the selected property
            // and component. The log type check uses this number.
            var eqnNumber = fluidTypeThermoProvider.GetTemperatureDependentData().Equation.Value;
            // Correlation is handled before the loop so that a new equation number in the same
            // request applies to the log type check. For example, with attributes
            // ["logtype","correlation"], the log type is checked against the new correlation, not
            // the stored one.
            if (attributes.Any(a => a.Equals(correlation, StringComparison.OrdinalIgnoreCase)))
            {
                var value = parameterValues[attributes.GetIndexOf(correlation)];
                ApiValidator.ValidateForInt(value, out eqnNumber, correlation);
                var correlationNumbers = thermoData.GetTemperatureDependentPropertyCorrelationNumbers(fluidTypeThermoProvider.TemperatureDependentProperty);
                if (!correlationNumbers.Any(a => a.Equals(eqnNumber)))
                {
                    throw new ArgumentException($"Correlation {value} is invalid");
                }
            }

            for (var index = 0; index < attributes.Length; index++)
            {
                var attributeValue = attributes[index];
                var propertyValue = parameterValues[index];
                switch (attributeValue.ToLowerInvariant())
                {
                    // Already validated above the loop.
                    case correlation:
                        break;
                    case tmin:
                    case tmax:
                        // tmin and tmax only need to be doubles. The default branch performs the
                        // same check.
                        ApiValidator.ValidateForDouble(propertyValue, out var _, attributeValue);
                        break;
                    case logtype:
                        ApiValidator.ValidateForString(propertyValue, out var logTypeValue, attributeValue);
                        // Allowed log forms depend on the equation number, so a log type that is
                        // valid for one correlation can be rejected for another.
                        if (!thermoData.GetTemperatureDependentPropertyLogForms(eqnNumber).Any(a => a.Equals(logTypeValue, StringComparison.OrdinalIgnoreCase)))
                        {
                            throw new ArgumentException($"LogType {logTypeValue} is invalid");
                        }
                        break;
                    default:
                        // Any other attribute already passed the OverrideAttributes check and must
                        // be a double.
                        ApiValidator.ValidateForDouble(propertyValue, out var _, attributeValue);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Carries one fluid type, its thermo data and the caller's current choice of
    /// temperature-dependent property and component. Thermo data is loaded once, when the object is
    /// constructed.
    /// </summary>
    public class FluidTypeThermoProvider : IDisposable
    {
        public FluidTypeThermoProvider(IFluidType fluidType)
        {
            FluidType = fluidType;
            ThermoDataHelper = new LibraryManagement.Engineering.ThermoDataHelper();
            ThermoData = ThermoDataHelper.GetThermoData(fluidType);
        }

        public IThermoData ThermoData { get; set; }
        public CorrProperty TemperatureDependentProperty { get; set; }
        public TemperatureDependentData TemperatureDependentData { get; set; }
        public LibraryManagement.Engineering.IThermoDataHelper ThermoDataHelper { get; set; }
        public IFluidType FluidType { get; set; }
        /// <summary>
        /// Asks the fluid type's cache extension whether the fluid type has changed since its data
        /// was captured.
        /// </summary>
        public bool IsFluidTypeOutDated => FluidType.GetExtension<LibraryManagement.Engineering.ThermoDataHelper.FluidTypeCache>().IsOutDated(FluidType);
        public int ComponentIndex { get; set; }
        public string ComponentName { get; set; }

        /// <summary>
        /// Reads the thermo data for the selected component and property. Item1 of that result and
        /// the component name then go to the fluid type's override store, and whatever entry the
        /// store returns is used. The cast to the concrete FluidType means other IFluidType
        /// implementations throw here.
        /// </summary>
        public TemperatureDependentOverriddenData GetTemperatureDependentData()
        {
            var data = ThermoData.GetTemperatureDependentProperty(ComponentIndex, TemperatureDependentProperty);
            return ((FluidType)FluidType).OverriddenTempDepData.GetOrAdd(TemperatureDependentProperty, data.Item1, ComponentName);
        }

        /// <summary>
        /// Only the thermo data helper is disposed. The fluid type is left untouched.
        /// </summary>
        public void Dispose()
        {
            ThermoDataHelper.Dispose();
        }
    }
}
