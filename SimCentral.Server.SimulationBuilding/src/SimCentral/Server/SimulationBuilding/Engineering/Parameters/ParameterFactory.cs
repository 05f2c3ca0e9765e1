using System;
using System.Xml.Linq;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    using System.Linq;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Visitors;

    [Obsolete("Should not be used in Perf anymore")]
    /// <summary>
    /// Creates IParameterInstance Objects.
    /// </summary>
    public static class ParameterFactory
    {
        /// <summary>
        /// Creates a parameter and loads from XML.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="element">The XElement represents the XML content to be load.</param>
        /// <returns>An IParameterInstance representing the parameter.</returns>
        public static IParameterInstance CreateFromXml(ISimObject owner, XElement element)
        {
            // Child element names are read only in this namespace; elements in another namespace
            // give a null name.
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            var name = (string)element.Element(ns + "Name");

            IParameterInstance parameter;
            if (owner is ModelBase ownerModel)
            {
                // A missing or empty Name gets a generated unique name based on "Param".
                name = string.IsNullOrEmpty(name) ? ownerModel.UniqueName("Param") : name;
                try
                {
                    ModelBase.ValidateNameRuleByType(name, typeof(Parameter));
                }
                catch (Ixvoto.RuleEngine.RulesValidationException)
                {
                    // A name rejected by the rule engine is replaced by a generated name rather
                    // than failing the load.
                    name = ownerModel.UniqueName("Param");
                }

                // The name here is to be used in ParameterInstance constructor. If a parameter with such name already
                // exists, load the data to this existing parameter.
                ownerModel.TryGetParameter(name, out parameter);
                // An existing parameter with this name is reused, so its data is overwritten by
                // the XML load below.
                if (parameter == null)
                {
                    try
                    {
                        parameter = ownerModel.AddParameter(name);
                    }
                    catch (ArgumentException)
                    {
                        // Likely this is due to the name of the parameter being greater than the maximum number of characters
                        // allowed in VARCHAR for the name column of OPT_Property using a UniqueName method.
                        name = ownerModel.UniqueName("Param");
                        // Retried once with a generated name; an exception from this second
                        // attempt is not caught.
                        parameter = ownerModel.AddParameter(name);
                    }
                }
            }
            else
            {
                // Owners that are not models get a standalone parameter, with no name validation
                // or duplicate check, and the name may be null.
                parameter = new Parameter(owner, name);
            }

            if (parameter != null)
            {
                // Load parameter values.
                LoadFromXmlVisitor.LoadFrom(parameter, element);
            }

            return parameter;
        }

        /// <summary>
        /// Creates the empty mode parameter.
        /// </summary>
        /// <returns>The model mode parameter.</returns>
        public static Parameter CreateEmptyModeParameter()
        {
            // No owner; the value must be one of the three listed modes, and the default is empty.
            return new Parameter(null, "MODE")
            {
                ParameterDataType = ParameterDataType.String,
                ParameterEnumValues = "Process,FluidFlow,Dynamics",
                DefaultValue = string.Empty
            };
        }
    }
}
