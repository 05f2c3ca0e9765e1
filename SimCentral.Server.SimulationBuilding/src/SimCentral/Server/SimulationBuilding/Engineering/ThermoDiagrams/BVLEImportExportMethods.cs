/*
 * Writes the BVLE diagrams of a flowsheet to XML and rebuilds them from it. AccessCollection and
 * XmlCollectionName feed the base collection class, and AssembleObjectXmlMsg builds one "BVLE"
 * element per diagram holding its name, title, legend, graphic data, configuration and fluid type.
 * Most settings are left out when they match the assumed values, such as Mole basis, 20 intervals
 * or Pressure. CreateBVLEFromXml goes the other way: it picks a free name, adds the diagram to the
 * flowsheet, and then loads each part. A missing element leaves the new diagram's own setting in
 * place.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Resources;

    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    public class BVLEImportExportMethods : SimObjectImportExportCollection<IBVLEDiagram, IFlowsheet>
    {
        public override IEnumerable<IBVLEDiagram> AccessCollection(IFlowsheet owner)
        {
            return owner.BVLEDiagrams;
        }

        public override string XmlCollectionName
        {
            get { return "ThermoDiagrams"; }
        }

        public override XElement AssembleObjectXmlMsg(IBVLEDiagram @object, XNamespace ns)
        {
            var element = new XElement(ns + "BVLE");

            var nameElement = new XElement(ns + "Name", @object.Name);
            element.Add(nameElement);

            var titleElement = new XElement(ns + "Title", ((IInternalThermoDiagrams)@object).Title);
            // Title is written only when it is non-empty and differs from Name, so a diagram
            // titled after itself carries just Name; LoadTitleFromXml applies the same ordinal
            // comparison on import.
            if (!string.IsNullOrEmpty(titleElement.Value) && (((IInternalThermoDiagrams)@object).Title != @object.Name))
            {
                element.Add(titleElement);
            }

            AssembleLegendXml(@object, ns, element);
            ThermoDiagramsImportExportMethods.AssembleThermoDiagramGraphicData(ns, @object, element);
            AssembleConfigurationsXml(@object, ns, element);
            // AssembleFluidTypeXml can rewrite bvle.FluidTypeStr as a side effect, so exporting a
            // diagram may change its library prefix.
            AssembleFluidTypeXml(@object, ns, element);

            return element;
        }

        private static void AssembleLegendXml(IBVLEDiagram bvle, XNamespace ns, XElement bvleXElement)
        {
            // The legend is skipped when it is empty or equals the LegendOuterUpperCenter
            // resource, and LoadLegendFromXml then leaves the new diagram's legend as it is.
            if (!string.IsNullOrEmpty(((IInternalThermoDiagrams)bvle).Legend) && ((IInternalThermoDiagrams)bvle).Legend != StringResources.LegendOuterUpperCenter)
            {
                var legend = new XElement(ns + "Legend", ((IInternalThermoDiagrams)bvle).Legend);
                bvleXElement.Add(legend);
            }
        }

        public static void CreateBVLEFromXml(IFlowsheet mainFlowsheet, XNamespace ns, XElement bvleXElement)
        {
            var xnm = new XmlNamespaceManager(new NameTable());
            xnm.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");

            var name = (string)bvleXElement.Element(ns + "Name");
            var flowsheetNew = (NewCode.Flowsheet)mainFlowsheet;
            string uniqueName;

            // Select unique name in case of duplicate object name
            if (flowsheetNew.TryGetChildByName(name, out _))
            {
                uniqueName = flowsheetNew.GetUniqueNameFromExistingName(name);
            }
            else
            {
                uniqueName = name;
            }

            // The diagram must exist in the flowsheet before the loaders run, because each of them
            // sets properties on it. The fluid type is applied before the configuration.
            var bvle = mainFlowsheet.AddBVLE(uniqueName, null);

            LoadTitleFromXml(bvle, ns, bvleXElement);
            LoadLegendFromXml(ns, bvleXElement, bvle);
            ThermoDiagramsImportExportMethods.LoadGraphicalDataFromXml(bvle, ns, bvleXElement);
            LoadFluidTypeFromXml(bvle, ns, bvleXElement);
            LoadConfigurationFromXml(bvle, ns, bvleXElement);
        }

        private static void LoadLegendFromXml(XNamespace ns, XElement element, IBVLEDiagram bvle)
        {
            // A missing Legend element casts to null, and an empty one is ignored too, so neither
            // overwrites the current legend.
            var legendNameString = (string)element.Element(ns + "Legend");
            if (!string.IsNullOrEmpty(legendNameString))
            {
                ((IInternalThermoDiagrams)bvle).Legend = legendNameString;
            }
        }

        private static void LoadTitleFromXml(IBVLEDiagram bvle, XNamespace ns, XElement element)
        {
            var titleString = (string)element.Element(ns + "Title");
            // A title equal to the diagram's final, possibly renamed, Name is dropped, so such a
            // diagram keeps its default title.
            if (titleString != null && !titleString.Equals(bvle.Name, StringComparison.Ordinal))
            {
                ((IInternalThermoDiagrams)bvle).Title = titleString;
            }
        }

        private static void LoadFluidTypeFromXml(IBVLEDiagram bvle, XNamespace ns, XElement element)
        {
            var fluidTypeElement = element.Element(ns + "FluidType");
            if (fluidTypeElement != null)
            {
                var fluidTypeString = (string) fluidTypeElement;
                // A bare model name is qualified with the first level of the diagram's key; for
                // example, "PR" with first level "Lib" becomes "Lib.Models.PR". A value that
                // contains any dot is stored unchanged.
                if (!fluidTypeString.Contains('.'))
                {
                    // Just the name given; need to add in library
                    fluidTypeString = ((NameKey)bvle.PrimaryKey).OriginalLevels[0] + ".Models." + fluidTypeString;
                }

                bvle.FluidTypeStr = fluidTypeString;
            }
        }

        private static void AssembleFluidTypeXml(IBVLEDiagram bvle, XNamespace ns, XElement element)
        {
            if (!string.IsNullOrEmpty(bvle.FluidTypeStr))
            {
                // The export writes only the third segment, which is the form LoadFluidTypeFromXml
                // expands again. For example, "Lib.Models.PR" is written as "PR".
                string[] submodelSegments = bvle.OriginalSubmodelFullName.Split('.');
                string[] bvleSegments = bvle.FluidTypeStr.Split('.');
                if (bvleSegments.Length > 2)
                {
                    // If the library segment differs, ignoring case, from the submodel's first
                    // segment, the stored type is rebased onto the submodel's library. For
                    // example, "Other.Models.PR" under submodel "Lib.X" becomes "Lib.Models.PR",
                    // and any segments after the third are dropped. The written value still comes
                    // from the original split.
                    if (!submodelSegments[0].Equals(bvleSegments[0], StringComparison.OrdinalIgnoreCase))
                    {
                        bvle.FluidTypeStr = submodelSegments[0] + "." + bvleSegments[1] + "." + bvleSegments[2];
                    }

                    element.Add(new XElement(ns + "FluidType", bvleSegments[2]));
                }
                else
                {
                    // Values with one or two segments are written whole and reloaded as given if
                    // they contain a dot.
                    element.Add(new XElement(ns + "FluidType", bvle.FluidTypeStr));
                }
            }
        }

        private static void AssembleConfigurationsXml(IBVLEDiagram bvle, XNamespace ns, XElement element)
        {
            var configElement = new XElement(ns + "Configuration");

            var componentsElement = new XElement(ns + "Components");

            // Each setting is added only when it differs from its assumed value, and Components
            // only when at least one component name is set.
            if (bvle.CompositionBasis != SolutionEngine.SolutionEngine.Basis.Mole)
            {
                configElement.Add(new XElement(ns + "CompositionBasis", bvle.CompositionBasis.ToString()));
            }

            if (!string.IsNullOrEmpty(bvle.FirstComponentStr))
            {
                componentsElement.Add(new XElement(ns + "First", bvle.FirstComponentStr));
            }

            if (!string.IsNullOrEmpty(bvle.SecondComponentStr))
            {
                componentsElement.Add(new XElement(ns + "Second", bvle.SecondComponentStr));
            }

            if (componentsElement.HasElements)
            {
                configElement.Add(componentsElement);
            }
                
            if (bvle.NumberOfCompositionIntervals != 20)
            {
                configElement.Add(new XElement(ns + "Intervals", bvle.NumberOfCompositionIntervals));
            }

            if (bvle.CalculateAt != SolutionEngine.SolutionEngine.CalculateAtConstant.Pressure)
            {
                configElement.Add(new XElement(ns + "Fixed", bvle.CalculateAt.ToString()));
            }

            // Value holds the constant temperature or the constant pressure, but only when the
            // user set it for the active mode. Other CalculateAt modes write no Value.
            if (bvle.CalculateAt == SolutionEngine.SolutionEngine.CalculateAtConstant.Temperature && bvle.TemperatureIsSetByUser)
            {
                configElement.Add(new XElement(ns + "Value", bvle.ConstantTemperature));
            }

            if (bvle.CalculateAt == SolutionEngine.SolutionEngine.CalculateAtConstant.Pressure && bvle.PressureIsSetByUser)
            {
                configElement.Add(new XElement(ns + "Value", bvle.ConstantPressure));
            }

            // Value concatenates all descendant text, so the element is dropped when nothing was
            // added. For example, Mole basis, no components, 20 intervals and an unset pressure
            // produce no Configuration.
            if (!string.IsNullOrEmpty(configElement.Value))
            {
                element.Add(configElement);
            }
        }

        private static void LoadConfigurationFromXml(IBVLEDiagram bvle, XNamespace ns, XElement element)
        {
            var configElement = element.Element(ns + "Configuration");
            if (configElement == null)
            {
                return;
            }

            var basisString = (string)configElement.Element(ns + "CompositionBasis");
            // Unrecognised basis text is ignored and the current basis stays.
            if (basisString != null && Enum.TryParse(basisString, out SolutionEngine.SolutionEngine.Basis basis))
            {
                bvle.CompositionBasis = basis;
            }
                
            var componentNamesElement = configElement.Element(ns + "Components");
            if (componentNamesElement != null)
            {
                var componentString = (string)componentNamesElement.Element(ns + "First");
                if (componentString != null)
                {
                    bvle.FirstComponentStr = componentString;
                }

                componentString = (string)componentNamesElement.Element(ns + "Second");
                if (componentString != null)
                {
                    bvle.SecondComponentStr = componentString;
                }
            }

            // A missing element gives null. Text that is not an integer makes the int? conversion
            // throw a FormatException.
            var intervals = (int?)configElement.Element(ns + "Intervals");
            if (intervals != null)
            {
                bvle.NumberOfCompositionIntervals = intervals.Value;
            }
                
            var valueString = (string)configElement.Element(ns + "Value");
            var calculateAtString = (string)configElement.Element(ns + "Fixed");

            // The writer emits Fixed only for modes other than Pressure, so when Fixed parses, its
            // Value goes to ConstantTemperature. If Fixed does not parse, Value is ignored.
            if (calculateAtString != null)
            {
                if (Enum.TryParse(calculateAtString, out SolutionEngine.SolutionEngine.CalculateAtConstant fixType))
                {
                    bvle.CalculateAt = fixType;

                    if (valueString != null)
                    {
                        bvle.ConstantTemperature = valueString;
                    }
                }
            }
            else if (valueString != null)
            {
                // Without Fixed the mode is left as it is, and Value is read as the constant
                // pressure.
                bvle.ConstantPressure = valueString;
            }
        }
    }
}
