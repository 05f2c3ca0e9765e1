/*
 * Reads one parameter element of the simulation XML and pushes its settings into a parameter
 * instance through an IParameterPropertySetter. Several setter methods act on the setter's
 * Parameter property rather than an argument. For that reason, each public method that needs them
 * assigns Parameter at the start and clears it at the end. LoadParameterProperties applies
 * description, favorite flag, global-tracking override and unit of measure first, and only then
 * the value, min and max. The setter converts real min and max values into the parameter's display
 * units, so the units must already be in place.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    /// <summary>
    /// Reads a csxml file and fills in all of the properties
    /// in a parameter
    /// </summary>
    public class ParameterReader : IParameterReader
    {
        #region Private Fields

        /// <summary>
        /// One static namespace manager serves every instance. All XPath constants use its x
        /// prefix.
        /// </summary>
        private static readonly XmlNamespaceManager Namespaces;

        #endregion

        #region  XPath constants

        private const string NamePath = "./x:Name";
        private const string FavoritePath = "./x:Favorite";
        private const string TrackingGlobalOffPath = "./x:IsTrackingGlobalOff";
        private const string TypePath = "./x:Type";
        private const string UnitOfMeasurementPath = "./x:UOM";
        private const string MinPath = "./x:Min";
        private const string MaxPath = "./x:Max";
        private const string ValuePath = "./x:Value";
        private const string DescriptionPath = "./x:Description";

        #endregion

        /// <summary>
        /// Holds the per-call Parameter as instance state, so calls made on one reader share that
        /// state.
        /// </summary>
        private readonly IParameterPropertySetter parameterPropertySetter;

        static ParameterReader()
        {

            Namespaces = new XmlNamespaceManager(new NameTable());
            Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
        }

        /// <summary>
        /// Reads a csxml file and fills in all of the properties
        /// in a parameter
        /// </summary>
        public ParameterReader() : this (new ParameterPropertySetter())
        {
        }

        /// <summary>
        /// Reads a csxml file and fills in all of the properties
        /// in a parameter
        /// </summary>
        public ParameterReader(IParameterPropertySetter parameterPropertySetter)
        {
            // The parameterless constructor passes a ParameterPropertySetter built with its
            // default VariableTypeFinder.
            this.parameterPropertySetter = parameterPropertySetter;
        }

        /// <summary>
        /// Add the type of the parameter
        /// </summary>
        public void AddTypeToParameter(IParameterInstance parameter, XElement parameterElement)
        {
            var typeElement = parameterElement.XPathSelectElement(TypePath, Namespaces);

            // With no Type element, the parameter's type is left unchanged. GetParameterType, in
            // contrast, assumes Real.
            if (typeElement == null)
            {
                return;
            }

            var typeElementVal = typeElement.Value;

            // The given parameter is assigned on the setter for this call; it is cleared afterwards
            // so a stale parameter is never reused.
            parameterPropertySetter.Parameter = (IInternalParameterInstance)parameter;
            // For a Real parameter, the setter maps a display name to its internal type name. A
            // blank type sets the data type to Real and flags the parameter as in error.
            parameterPropertySetter.SetParameterType(typeElementVal);
            parameterPropertySetter.Parameter = null;
        }

        /// <summary>
        /// Gets the parameter name
        /// </summary>
        public string GetParameterName(XElement parameterElement)
        {
            // Name is required: a missing element makes .Value throw NullReferenceException.
            return parameterElement.XPathSelectElement(NamePath, Namespaces).Value;
        }

        /// <summary>
        /// Gets the parameter type
        /// </summary>
        public string GetParameterType(XElement parameterElement)
        {
            // The default of "Real" applies only when the element is missing. An empty Type
            // element gives an empty string, which falls through to return null.
            string paramType = parameterElement.XPathSelectElement(TypePath, Namespaces)?.Value ?? "Real"; //Assume type Real if not defined.
            if (!string.IsNullOrEmpty(paramType))
            {
                VariableType vType = SystemVariableTypes.GetVariableTypeObjectByDisplayName(paramType);
                if (vType != null)
                {
                    return vType.VarType;   // for built-in types we always want the internal name
                }
                else
                {
                    return paramType;       // assume we can find this type in the future. e.g. Water2
                }
            }

            return null;
        }

        /// <summary>
        /// Loads the parameter properties for the given parameter
        /// </summary>
        public void LoadParameterProperties(IInternalParameterInstance parameter, XElement parameterElement
                                             , string arrayIndexName, ISimulationInternal sim, IModelInstance model)
        {
            // Assigned before the helpers run, because the unit and value steps below go through
            // the setter.
            parameterPropertySetter.Parameter = parameter;

            LoadDescriptionToParameter(parameter, parameterElement);

            LoadFavoriteToParameter(parameter, parameterElement);

            LoadTrackingGlobalOverriddenToParameter(parameter, (ISimulation)sim, parameterElement);

            // Must come before LoadFromXmlMinMaxValue, which converts real min and max from the
            // internal unit to the display units set here.
            AddUomToParameter(parameter, parameterElement);

            LoadFromXmlMinMaxValue(parameter, parameterElement, arrayIndexName, sim, model);

            parameterPropertySetter.Parameter = null;
        }

        private static void LoadFavoriteToParameter(IInternalParameterInstance parameter, XElement parameterElement)
        {
            var favoriteElement = parameterElement.XPathSelectElement(FavoritePath, Namespaces);
            if (favoriteElement != null)
            {
                // An empty Favorite element marks the parameter as a favorite. A Favorite element
                // with any text passes false.
                parameter.UpdateFavorite(string.IsNullOrEmpty(favoriteElement.Value), true);
            }
        }

        private void AddUomToParameter(IInternalParameterInstance parameter, XElement parameterElement)
        {
            var uomElement = parameterElement.XPathSelectElement(UnitOfMeasurementPath, Namespaces);

            // A missing UOM element becomes an empty string. The setter ignores empty or unknown
            // units, so the display units stay unchanged in those cases.
            var unitOfMeasurement = uomElement == null ? string.Empty : uomElement.Value;

            parameterPropertySetter.SetUnit(parameter, unitOfMeasurement);
        }

        internal static void LoadTrackingGlobalOverriddenToParameter(IParameterInstance parameter, ISimulation sim, XElement parameterElement)
        {
            var trackingGlobalOffElement = parameterElement.XPathSelectElement(TrackingGlobalOffPath, Namespaces);
            if (trackingGlobalOffElement != null)
            {
                // Only the element's presence matters; its content is never read, and the override
                // is always set to true.
                sim.GlobalsContainer.OverrideIsTrackingGlobalOff(parameter, true);
            }
        }

        private static void LoadDescriptionToParameter(IParameterInstance parameter, XElement parameterElement)
        {
            var descriptionElement = parameterElement.XPathSelectElement(DescriptionPath, Namespaces);
            // A blank or whitespace description does not overwrite one the parameter already has.
            if (descriptionElement != null && !string.IsNullOrWhiteSpace(descriptionElement.Value))
            {
                parameter.Description = descriptionElement.Value;
            }
        }

        private void LoadFromXmlMinMaxValue(IInternalParameterInstance parameter, XElement parameterElement,
                                        string arrayIndexName, ISimulationInternal sim, IModelInstance model)
        {
            var valueElement = parameterElement.XPathSelectElement(ValuePath, Namespaces);
            var minEditElement = parameterElement.XPathSelectElement(MinPath, Namespaces);
            var maxEditElement = parameterElement.XPathSelectElement(MaxPath, Namespaces);

            switch (parameter.LmParameterDataType)
            {
                // Text-like data types receive the raw element text, and only when a Value element
                // exists. Min and Max are ignored for these types.
                case LmParameterDataType.Boolean:
                case LmParameterDataType.Enum:
                case LmParameterDataType.FluidType:
                case LmParameterDataType.String:
                case LmParameterDataType.Object:
                    if (valueElement != null)
                        parameterPropertySetter.SetValue(parameter, valueElement.Value, arrayIndexName, sim, model);
                    return;
                case LmParameterDataType.Real:
                    // The setter takes its arguments in the order value, max, min. A missing or
                    // unparsable element arrives as null, and the setter then leaves that field
                    // unchanged.
                    parameterPropertySetter.LoadRealMinMaxValue(parameter,
                        GetDoubleValue(valueElement),
                        GetDoubleValue(maxEditElement),
                        GetDoubleValue(minEditElement),
                        arrayIndexName, sim, model);
                    return;
                case LmParameterDataType.Integer:
                    // The setter writes the value with bound checks turned off and sets max and
                    // min afterwards. A value outside the old limits is therefore accepted, for
                    // example 12 under an old max of 10.
                    parameterPropertySetter.LoadIntegerMinMaxValue(parameter,
                        GetIntValue(valueElement, "value", null),
                        GetIntValue(maxEditElement, "max", null),
                        GetIntValue(minEditElement, "min", null),
                        arrayIndexName, sim, model);
                    break;
                default:
                    break;
            }
        }

        private static double? GetDoubleValue(XElement valueElement)
        {
            // A missing element gives null rather than zero, so "no value" and "0" stay distinct.
            if (valueElement == null)
                return null;

            // Parsing uses the invariant culture, so the file's period decimal separator is read
            // the same on every server.
            if (double.TryParse(valueElement.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var doubleFromXml))
            {
                return doubleFromXml;
            }

            // Unparsable text also gives null. NumberStyles.Float accepts "1e3" as 1000 but
            // rejects a thousands separator, so "1,000" gives null.
            return null;
        }

        private static int? GetIntValue(XElement valueElement, string source, ISimObject owner)
        {
            // int.TryParse uses the current culture and integer style. "3.0" or "1e3" fails and
            // becomes null.
            var intFromXml = valueElement != null && int.TryParse(valueElement.Value, out var intVal) ? intVal : (int?)null;

            // The parameter must be an integer. Lets log a warning if it wasn't an integer
            if (!intFromXml.HasValue && valueElement != null)
            {
                LogUtilities.LogWarning("{0} of parameter {1} is not an integer ('{2}').", source, owner?.OriginalFullName ?? string.Empty, valueElement.Value);
            }

            // A non-integer value is only logged. The null result leaves that field of the
            // parameter unchanged.
            return intFromXml;
        }
    }
}
