/*
 * Converts a flowsheet's heat curves to XML and builds new heat curves back from that XML. On
 * export, AccessCollection supplies the flowsheet's heat curves, and AssembleObjectXmlMsg builds
 * one HeatCurve element per curve through the Assemble helpers. Most values are left out when they
 * equal the curve's default. On import, CreateHeatCurveFromXml adds a curve under a free name and
 * then runs the Load helpers. These leave a property untouched when its element is missing, so a
 * value left out on export keeps its default after a round trip. The fluid type is written as a
 * short model name and expanded again on load.
 */
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
	using SolutionEngine = global::SolutionEngine;

	/// <summary>
	/// Methods to import / Export specific xml for a HeatCurve.
	/// </summary>
	public class HeatCurveImportExportMethods : SimObjectImportExportCollection<IHeatCurve, IFlowsheet>
	{
		/// <summary>
		/// Access collection of objects to be serialized
		/// </summary>
		/// <param name="owner"></param>
		/// <returns></returns>
		public override IEnumerable<IHeatCurve> AccessCollection(IFlowsheet owner)
		{
			// The base collection class iterates this sequence to export each heat curve in the
			// flowsheet's own order.
			return owner.HeatCurves;
		}

		/// <summary>
		/// Gets the name of the XML collection element that will contain the thermodiagrams
		/// </summary>
		public override string XmlCollectionName => "ThermoDiagrams";

		/// <summary>
		/// Assemble xml from heatCurve to exported xml string
		/// </summary>
		/// <returns>XElement</returns>
		public override XElement AssembleObjectXmlMsg(IHeatCurve @object, XNamespace ns)
		{
			// Name is always written, because import uses it as the basis for the new curve's
			// name.
			var heatCurveXElement = new XElement(ns + "HeatCurve");

			// Add HeatCurve Name
			var nameXml = new XElement(ns + "Name", @object.Name);
			heatCurveXElement.Add(nameXml);

			// Add Title
			var titleXml = new XElement(ns + HeatCurveXmlTags.Title, @object.Title);

			// The title is left out when it is empty or identical to the name. LoadTitleFromXml
			// also ignores a title equal to the name, so the two sides agree on this rule.
			if (!string.IsNullOrEmpty(titleXml.Value) && @object.Title != @object.Name)
			{
				heatCurveXElement.Add(titleXml);
			}

			// The order of these Assemble calls fixes the order of the child elements in the
			// output.
			AssembleLegendXml(@object, ns, heatCurveXElement);

			// Add graphical data
			ThermoDiagramsImportExportMethods.AssembleThermoDiagramGraphicData(ns, @object, heatCurveXElement);

			// Now create the xml for the diagram specifications
			AssembleSpecificationsXml(@object, ns, heatCurveXElement);

			// Add fluidType
			AssembleFluidTypeXml(@object, ns, heatCurveXElement);

			// Report options are appended directly under HeatCurve, as a sibling of Specifications
			// rather than inside it.
			AssembleReportOption(@object, ns, heatCurveXElement);

			// And then send the XElement back
			return heatCurveXElement;
		}

		/// <summary>
		/// Writes the legend only when it differs from the outer-upper-center resource string. On
		/// import a missing Legend element leaves the curve's current legend in place.
		/// </summary>
		private static void AssembleLegendXml(IHeatCurve @object, XNamespace ns, XElement heatCurveXElement)
		{
			// An empty legend is also skipped, so both null and empty values produce no element.
			if (!string.IsNullOrEmpty(@object.Legend) && @object.Legend != StringResources.LegendOuterUpperCenter)
			{
				var legendXml = new XElement(ns + HeatCurveXmlTags.Legend, @object.Legend);
				heatCurveXElement.Add(legendXml);
			}
		}

		/// <summary>
		/// Creates GraphicData XML from a Heat Curve
		/// </summary>
		/// <param name="ns"></param>
		/// <param name="thermoDiagram"></param>
		/// <param name="thermoDiagramXElement"></param>
		public static void AssembleThermoDiagramGraphicData(XNamespace ns, ICanvasGraphicalObject thermoDiagram, XElement thermoDiagramXElement)
		{
			// Built detached first so it can be dropped when no property wrote any text into it.
			var thermoDiagramGraphicalDataXml = new XElement(ns + "GraphicData");

			// Assemble double properties
			AssembleGdDoubles(ns, thermoDiagram, thermoDiagramGraphicalDataXml);

			// Assemble flowsheetName property
			GraphicalDataImportExportMethods.AssembleOwnerFlowsheetNameElement(thermoDiagram, ns, thermoDiagramGraphicalDataXml);

			// XElement.Value concatenates all descendant text, so this is empty only when every
			// helper added nothing or only empty elements.
			if (!String.IsNullOrEmpty(thermoDiagramGraphicalDataXml.Value))
			{
				// At this point the label element has not been added yet, so only the double
				// properties and owner flowsheet name decide whether GraphicData is kept.
				thermoDiagramXElement.Add(thermoDiagramGraphicalDataXml);
			}

			// Assemble Alignment Members
			var labelGraphicalDataXml = new XElement(ns + GraphicalObjectXmlTags.Label);

			// Each of these four calls reads a string property of the graphical object and writes
			// it under the Label element, using the same tag for the property and the element.
			GraphicalDataImportExportMethods.AssembleGdStringProperties(thermoDiagram, ns, labelGraphicalDataXml, GraphicalObjectXmlTags.Margin, GraphicalObjectXmlTags.Margin);
			GraphicalDataImportExportMethods.AssembleGdStringProperties(thermoDiagram, ns, labelGraphicalDataXml, GraphicalObjectXmlTags.HorizontalAlignment, GraphicalObjectXmlTags.HorizontalAlignment);
			GraphicalDataImportExportMethods.AssembleGdStringProperties(thermoDiagram, ns, labelGraphicalDataXml, GraphicalObjectXmlTags.VerticalAlignment, GraphicalObjectXmlTags.VerticalAlignment);
			GraphicalDataImportExportMethods.AssembleGdStringProperties(thermoDiagram, ns, labelGraphicalDataXml, GraphicalObjectXmlTags.Offset, GraphicalObjectXmlTags.Offset);

			// The label is nested only when at least one alignment property produced text.
			if (!String.IsNullOrEmpty(labelGraphicalDataXml.Value))
			{
				// Label goes under GraphicData, not directly under the diagram element.
				thermoDiagramGraphicalDataXml.Add(labelGraphicalDataXml);
			}
		}

		private static void AssembleGdDoubles(XNamespace ns, ICanvasGraphicalObject graphicalObject, XElement graphicalDataElement)
		{
			// Delegates to the shared graphical helper with this diagram type's two fixed double
			// arguments.
			GraphicalDataImportExportMethods.AssembleGdDoubles(graphicalObject, ns, graphicalDataElement, 32d, 32d);
		}

		/// <summary>
		/// Create a heat curve from xml.
		/// </summary>
		/// <param name="mainFlowsheet">Flowsheet</param>
		/// <param name="ns">XML Namespace</param>
		/// <param name="heatCurveXElement">heatCurveXelement</param>
		public static void CreateHeatCurveFromXml(IFlowsheet mainFlowsheet, XNamespace ns, XElement heatCurveXElement)
		{
			// The manager is set up with the prefix x mapped to the schema namespace.
			var nsm = new XmlNamespaceManager(new NameTable());
			nsm.AddNamespace("x", "http://schemas.example/NextGenSim/Schema2.0.0");
			// A missing Name element yields null through the explicit string conversion.
			var nameOfHeatCurve = (string?)heatCurveXElement.Element(ns + "Name");
			var flowsheet = (NewCode.Flowsheet?)mainFlowsheet;

			// When the flowsheet already has a child with this name, a unique name derived from it
			// is used instead. For example, importing a curve named like an existing one creates a
			// second curve rather than failing.
			var newHeatCurveName =
				flowsheet.TryGetChildByName(nameOfHeatCurve, out _)
					? flowsheet.GetUniqueNameFromExistingName(nameOfHeatCurve)
					: nameOfHeatCurve;

			// The curve must exist before any Load helper runs, because every helper writes
			// straight into its properties.
			var heatCurve = mainFlowsheet.AddHeatCurve(newHeatCurveName, null);

			// The title is read after the curve is created so it can be compared with the final
			// name, which may be the de-duplicated one.
			LoadTitleFromXml(heatCurve, ns, heatCurveXElement);

			LoadLegendFromXml(ns, heatCurveXElement, heatCurve);

			ThermoDiagramsImportExportMethods.LoadGraphicalDataFromXml(heatCurve, ns, heatCurveXElement);

			// The fluid type is applied before the specifications, so LoadComposition passes the
			// component values to a curve whose fluid type is already set.
			LoadFluidTypeFromXml(heatCurve, ns, heatCurveXElement);

			LoadSpecificationsFromXml(heatCurve, ns, heatCurveXElement);

			LoadReportOptionsFromXml(heatCurve, ns, heatCurveXElement);
		}

		/// <summary>
		/// Sets the legend only for a non-empty element value. Otherwise the legend the curve was
		/// created with is kept.
		/// </summary>
		private static void LoadLegendFromXml(XNamespace ns, XElement heatCurveXElement, IHeatCurve heatCurve)
		{
			string legend = (string?)heatCurveXElement.Element(ns + XmlTagNames.Legend);
			if (!string.IsNullOrEmpty(legend))
			{
				heatCurve.Legend = legend;
			}
		}

		/// <summary>
		/// Adds flags to whatever ReportOption already holds, and never clears any. Each flag is
		/// signalled by the mere presence of an empty child element.
		/// </summary>
		private static void LoadReportOptionsFromXml(IHeatCurve heatCurve, XNamespace ns, XElement element)
		{
			var xmlSpecElement =
				element.Element(ns + HeatCurveXmlTags.ReportOptions);
			if (xmlSpecElement != null)
			{
				if (xmlSpecElement.Element(ns + HeatCurveXmlTags.Phase) != null)
				{
					// Bitwise OR keeps any other flags already set. For example, a file with both
					// Phase and Transport ends with both display flags set.
					heatCurve.ReportOption = heatCurve.ReportOption | SolutionEngine.SolutionEngine.ReportOptions.DisplayPhase;
				}
				if (xmlSpecElement.Element(ns + HeatCurveXmlTags.Transport) != null)
				{
					heatCurve.ReportOption = heatCurve.ReportOption | SolutionEngine.SolutionEngine.ReportOptions.DisplayTransport;
				}
			}
		}

		/// <summary>
		/// An empty title element gives an empty string, which is not null, so it is applied unless
		/// the name is also empty.
		/// </summary>
		private static void LoadTitleFromXml(IHeatCurve heatCurve, XNamespace ns, XElement element)
		{
			var title = (string?)element.Element(ns + HeatCurveXmlTags.Title);
			if (title != null && !title.Equals(heatCurve.Name, StringComparison.Ordinal))
			{
				heatCurve.Title = title;
			}
		}

		/// <summary>
		/// Undoes the shortening done in AssembleFluidTypeXml: a bare model name gets the curve's
		/// first key level and ".Models." in front of it.
		/// </summary>
		private static void LoadFluidTypeFromXml(IHeatCurve heatCurve, XNamespace ns, XElement element)
		{
			var fluidType = element.Element(ns + HeatCurveXmlTags.FluidType);
			if (fluidType != null)
			{
				var fluidTypeStr = (string?)fluidType;
				// A value that already contains a dot is treated as fully qualified and stored as
				// it is.
				if (!fluidTypeStr.Contains('.'))
				{
					// Example: with first key level L, a stored value "Water" becomes
					// "L.Models.Water".
					fluidTypeStr = ((NameKey)heatCurve.PrimaryKey).OriginalLevels[0]
					               + ".Models."
					               + fluidTypeStr;
				}
				heatCurve.FluidTypeStr = fluidTypeStr;
			}
		}

		/// <summary>
		/// Adds the fluid type of the heat curve to the given XElement.
		/// </summary>
		private static void AssembleFluidTypeXml(IHeatCurve heatCurve, XNamespace ns, XElement element)
		{
			// Nothing is written for a null or empty fluid type, so import leaves the curve's
			// default.
			if (string.IsNullOrEmpty(heatCurve.FluidTypeStr))
			{
				return;
			}

			var ownerLevels = heatCurve.OriginalSubmodelFullName.Split('.');
			var fluidTypeLevels = heatCurve.FluidTypeStr.Split('.');
			// For a qualified name with at least three levels, only the third level is exported,
			// and that is the short form LoadFluidTypeFromXml expands.
			if (fluidTypeLevels.Length > 2)
			{
				// The comparison ignores case. On a mismatch, the curve's own FluidTypeStr is
				// rewritten so its first level matches the owner submodel, as a side effect of
				// export.
				if (!ownerLevels[0].Equals(fluidTypeLevels[0], StringComparison.OrdinalIgnoreCase))
				{
					// Example: owner "A.Sub" and fluid "B.Models.Water" set FluidTypeStr to
					// "A.Models.Water", and "Water" is written.
					heatCurve.FluidTypeStr = ownerLevels[0] + "." + fluidTypeLevels[1] + "." + fluidTypeLevels[2];
				}

				element.Add(new XElement(ns + HeatCurveXmlTags.FluidType, fluidTypeLevels[2]));
				return;
			}

			// Names with one or two levels are written unchanged. A dotted two-level name is then
			// kept as is on import.
			element.Add(new XElement(ns + HeatCurveXmlTags.FluidType, heatCurve.FluidTypeStr));
		}

		/// <summary>
		/// Sets user-specified component values in the Specifications element in the given XElement.
		/// </summary>
		private static void AssembleUserSetCompositions(IHeatCurve heatCurve, XNamespace ns, XElement xmlSpecElement)
		{
			// Only entries whose second tuple item is true count as set by the user. Their first
			// item is the composition value written out.
			var setComponents = heatCurve.FluidComponentDictionary.Where(a => a.Value.Item2).ToArray();
			// The Components element is added only when at least one user-set entry exists, so an
			// empty list never appears.
			if (setComponents.Any())
			{
				var componentSpecList = new XElement(ns + HeatCurveXmlTags.Components);
				xmlSpecElement.Add(componentSpecList);

				foreach (var keyValuePair in setComponents)
				{
					var componenetElement = new XElement(ns + "Component");
					componenetElement.Add(new XElement(ns + XmlTagNames.Name, keyValuePair.Key));
					componenetElement.Add(new XElement(ns + XmlTagNames.Composition, keyValuePair.Value.Item1));
					componentSpecList.Add(componenetElement);
				}
			}
		}

		/// <summary>
		/// Create the XML for the specs for the diagram.
		/// </summary>
		/// <param name="heatCurve">heat curve</param>
		/// <param name="ns">xml name space</param>
		/// <param name="element">Parent element of XML</param>
		private static void AssembleSpecificationsXml(IHeatCurve heatCurve, XNamespace ns, XElement element)
		{
			// Children are added only when a value differs from its default, and the element
			// itself is dropped at the end if it stays empty.
			XElement xmlSpecElement = new XElement(ns + HeatCurveXmlTags.Specifications);

			// Num Points
			if (heatCurve.NumberOfEvaluationPoints != 20)
			{
				// 20 evaluation points is treated as the default and is left out.
				xmlSpecElement.Add(new XElement(ns + HeatCurveXmlTags.Points, heatCurve.NumberOfEvaluationPoints));
			}

			// Only isobaric curves write a Curves element. Its presence alone is what makes
			// LoadSpecificationsFromXml set the cardinality to Isobaric.
			if (heatCurve.Cardinality == CurveCardinality.Isobaric)
			{
				if (heatCurve.NumberOfIsobaricCurves != 5)
				{
					xmlSpecElement.Add(new XElement(ns + HeatCurveXmlTags.Curves, heatCurve.NumberOfIsobaricCurves));
				}
				else
				{
					// With the default of 5 curves, an empty Curves element still marks the curve
					// as isobaric, and the loader then keeps the default count.
					xmlSpecElement.Add(new XElement(ns + HeatCurveXmlTags.Curves));
				}
			}

			// Mole Basis
			if (heatCurve.CompositionBasis != SolutionEngine.SolutionEngine.Basis.NotSet)
			{
				xmlSpecElement.Add(new XElement(ns + "CompositionBasis",
					heatCurve.CompositionBasis.ToString()));
			}

			// Configuration Basis
			if (heatCurve.ConfigurationBasis != ConfigurationBasis.NotSet)
			{
				// Enum values are written by name so Enum.TryParse can read them back.
				xmlSpecElement.Add(new XElement(ns + "ConfigurationBasis",
					heatCurve.ConfigurationBasis.ToString()));

				// Connection names are written only inside this branch, so they are lost on export
				// when ConfigurationBasis is NotSet.
				if (!string.IsNullOrEmpty(heatCurve.StartingConnectionName))
				{
					xmlSpecElement.Add(new XElement(ns + HeatCurveXmlTags.StartingConnection,
						heatCurve.StartingConnectionName));
				}

				if (!string.IsNullOrEmpty(heatCurve.EndingConnectionName))
				{
					xmlSpecElement.Add(new XElement(ns + HeatCurveXmlTags.EndingConnection,
						heatCurve.EndingConnectionName));
				}
			}

			// Start/End Temperature
			if (heatCurve.StartingTemperatureIsSetByUser)
			{
				// Each bound is written only when its IsSetByUser flag is true, so computed bounds
				// are not saved.
				xmlSpecElement.Add(new XElement(ns + HeatCurveXmlTags.StartTemp, heatCurve.StartingTemperature));
			}

			if (heatCurve.EndingTemperatureIsSetByUser)
			{
				xmlSpecElement.Add(new XElement(ns + HeatCurveXmlTags.EndTemp, heatCurve.EndingTemperature));
			}

			// Start/End Pressure
			if (heatCurve.StartingPressureIsSetByUser)
			{
				xmlSpecElement.Add(new XElement(ns + HeatCurveXmlTags.StartPres, heatCurve.StartingPressure));
			}

			if (heatCurve.EndingPressureIsSetByUser)
			{
				xmlSpecElement.Add(new XElement(ns + HeatCurveXmlTags.EndPres, heatCurve.EndingPressure));
			}

			// FluidReportType
			if (heatCurve.FluidReportType != SolutionEngine.SolutionEngine.FluidReportType.NotSet)
			{
				xmlSpecElement.Add(new XElement(ns + HeatCurveXmlTags.FluidReportType,
					heatCurve.FluidReportType.ToString()));
			}

			//Interval Spacing
			if (heatCurve.IntervalSpacing != IntervalSpacingType.Linear)
			{
				// Linear is the default spacing and is left out.
				xmlSpecElement.Add(new XElement(ns + HeatCurveXmlTags.IntervalSpacing,
					heatCurve.IntervalSpacing.ToString()));
			}

			// Components
			AssembleUserSetCompositions(heatCurve, ns, xmlSpecElement);

			// Margin Percentage
			if (heatCurve.MarginPercentage != "0")
			{
				// The margin is held as a string and compared to the literal "0", so a value such
				// as "0.0" is still written.
				xmlSpecElement.Add(new XElement(ns + HeatCurveXmlTags.MarginPercentage,
					heatCurve.MarginPercentage));
			}

			// Only add Specifications to file if needed
			if (!xmlSpecElement.IsEmpty)
			{
				// IsEmpty is false as soon as any child was added, including the empty Curves
				// marker.
				element.Add(xmlSpecElement);
			}
		}

		/// <summary>
		/// Sets report options in the ReportOptions element in the given XElement.
		/// </summary>
		private static void AssembleReportOption(IHeatCurve heatCurve, XNamespace ns, XElement xmlSpecElement)
		{
			// ReportOptions
			if (heatCurve.ReportOption != SolutionEngine.SolutionEngine.ReportOptions.None)
			{
				// The element is written only when some option is set. Each recognised flag
				// becomes an empty marker child.
				var reportOptionsElement = new XElement(ns + HeatCurveXmlTags.ReportOptions);

				if (heatCurve.ReportOption.HasFlag(SolutionEngine.SolutionEngine.ReportOptions.DisplayPhase))
				{
					reportOptionsElement.Add(new XElement(ns + HeatCurveXmlTags.Phase));
				}

				if (heatCurve.ReportOption.HasFlag(SolutionEngine.SolutionEngine.ReportOptions.DisplayTransport))
				{
					reportOptionsElement.Add(new XElement(ns + HeatCurveXmlTags.Transport));
				}

				// The parameter here is the HeatCurve element, not Specifications, which matches
				// where LoadReportOptionsFromXml looks.
				xmlSpecElement.Add(reportOptionsElement);
			}
		}

		/// <summary>
		/// Using the heat curve object and xml, loads the specs on the heat curve that will create the heat curve diagram.
		/// </summary>
		private static void LoadSpecificationsFromXml(IHeatCurve heatCurve, XNamespace ns, XElement element)
		{
			// With no Specifications element, every specification keeps the value the new curve
			// was created with.
			var specElement = element.Element(ns + HeatCurveXmlTags.Specifications);
			if (specElement == null)
			{
				return;
			}

			var curves = (string?)specElement.Element(ns + HeatCurveXmlTags.Curves);
			if (curves != null)
			{
				heatCurve.Cardinality = CurveCardinality.Isobaric;
				// A non-empty Curves value must convert to an integer, or the explicit int cast
				// throws a FormatException.
				if (!string.Empty.Equals(curves, StringComparison.Ordinal))
				{
					heatCurve.NumberOfIsobaricCurves = (int)specElement.Element(ns + HeatCurveXmlTags.Curves);
				}
			}

			// The nullable int conversion gives null when Points is absent, but it throws when the
			// text is not an integer.
			var numPoints = (int?)specElement.Element(ns + HeatCurveXmlTags.Points);
			if (numPoints != null)
			{
				heatCurve.NumberOfEvaluationPoints = numPoints.Value;
			}

			var moleBasis = (string?)specElement.Element(ns + "CompositionBasis");
			// Unknown enum names make TryParse fail, and the property is then left unchanged with
			// no error.
			if (moleBasis != null && Enum.TryParse<SolutionEngine.SolutionEngine.Basis>(moleBasis, out var basis))
			{
				heatCurve.CompositionBasis = basis;
			}

			var configBasis = (string?)specElement.Element(ns + "ConfigurationBasis");
			if (configBasis != null && Enum.TryParse<ConfigurationBasis>(configBasis, out var tempConfigBasis))
			{
				heatCurve.ConfigurationBasis = tempConfigBasis;
			}

			var margin = (string?)specElement.Element(ns + HeatCurveXmlTags.MarginPercentage);
			if (margin != null)
			{
				// The margin is copied as raw text with no numeric check.
				heatCurve.MarginPercentage = margin;
			}

			var startingConnection =
				(string?)specElement.Element(ns + HeatCurveXmlTags.StartingConnection);
			// Empty connection names are ignored, just as they are never written on export.
			if (!string.IsNullOrEmpty(startingConnection))
			{
				heatCurve.StartingConnectionName = startingConnection;
			}

			var endingConnection = (string?)specElement.Element(ns + HeatCurveXmlTags.EndingConnection);
			if (!string.IsNullOrEmpty(endingConnection))
			{
				heatCurve.EndingConnectionName = endingConnection;
			}

			// The temperature and pressure bounds are loaded between the connections and the
			// interval spacing. They are assigned as strings straight from the XML text.
			LoadStartAndEndOfTemperatureAndPressure(heatCurve, ns, specElement);

			var intervalSpacing = (string?)specElement.Element(ns + HeatCurveXmlTags.IntervalSpacing);
			if (intervalSpacing != null
			    && Enum.TryParse<IntervalSpacingType>(intervalSpacing, out var spacing))
			{
				heatCurve.IntervalSpacing = spacing;
			}

			// The composition is loaded last, after the other specifications have been set.
			LoadComposition(heatCurve, ns, specElement);
		}

		/// <summary>
		/// Loads the composition, specified by the user, on the heat curve using its xml.
		/// </summary>
		private static void LoadComposition(IHeatCurve heatCurve, XNamespace ns, XElement xmlSpecElement)
		{
			// When no Components element exists, UpdateFluidComposition is not called at all.
			var componentSpec = xmlSpecElement.Element(ns + HeatCurveXmlTags.Components);
			if (componentSpec == null)
			{
				return;
			}

			var comps = componentSpec.Elements(ns + "Component");
			var userSetComps = new Dictionary<string, double>();
			foreach (var comp in comps)
			{
				var name = (string?)comp.Element(ns + XmlTagNames.Name);
				// A Component without a Composition is skipped. A repeated name, or a missing
				// name, makes Dictionary.Add throw.
				var composition = (double?)comp.Element(ns + XmlTagNames.Composition);
				if (composition != null)
				{
					userSetComps.Add(name, (double)composition);
				}
			}

			// Passes only the user-set values collected here, keyed by component name.
			heatCurve.UpdateFluidComposition(userSetComps);
		}

		/// <summary>
		/// Using the given xml element, set the starting/ending temperature and pressure.
		/// </summary>
		private static void LoadStartAndEndOfTemperatureAndPressure(IHeatCurve heatCurve, XNamespace ns, XElement xmlSpecElement)
		{
			// Each bound is applied only when its text is non-empty, leaving the curve's current
			// value otherwise.
			var startTemp = (string?)xmlSpecElement.Element(ns + HeatCurveXmlTags.StartTemp);
			if (!string.IsNullOrEmpty(startTemp))
			{
				heatCurve.StartingTemperature = startTemp;
			}

			var endTemp = (string?)xmlSpecElement.Element(ns + HeatCurveXmlTags.EndTemp);
			if (!string.IsNullOrEmpty(endTemp))
			{
				heatCurve.EndingTemperature = endTemp;
			}

			var startPres = (string?)xmlSpecElement.Element(ns + HeatCurveXmlTags.StartPres);
			if (!string.IsNullOrEmpty(startPres))
			{
				heatCurve.StartingPressure = startPres;
			}

			var endPres = (string?)xmlSpecElement.Element(ns + HeatCurveXmlTags.EndPres);
			if (!string.IsNullOrEmpty(endPres))
			{
				// Temperatures and pressures are passed as text, so any parsing or unit handling
				// happens in the curve's setters.
				heatCurve.EndingPressure = endPres;
			}
		}
	}
}
