/*
 * Converts a flowsheet's phase envelopes to XML elements and rebuilds them from XML.
 * AssembleObjectXmlMsg writes a PhaseEnvelope element with Name, then adds Title, Legend, graphic
 * data, Specifications and FluidType, leaving out several of these when they hold a particular
 * value. CreatePhaseEnvelopeFromXml reverses this. It adds a uniquely named envelope to the
 * flowsheet, then loads title, legend, graphics, fluid type and finally specifications. A part
 * left out on export is not set on import, so it keeps whatever value the new envelope starts
 * with; the skip conditions on both sides must stay matched.
 */
using Ixvoto.Utilities;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
  /// <summary>
  /// To import / export phase envelopes related info from/to a XML.
  /// </summary>
  public class PhaseEnvelopeImportExportMethods : SimObjectImportExportCollection<IPhaseEnvelope, IFlowsheet>
  {
    /// <inheritdoc />
    public override IEnumerable<IPhaseEnvelope> AccessCollection(IFlowsheet owner)
    {
      return owner.PhaseEnvelopes;
    }

    /// <inheritdoc />
    public override string XmlCollectionName => "ThermoDiagrams";

    /// <summary>
    /// Adds XML message for the specified phase envelope
    /// </summary>
    public override XElement AssembleObjectXmlMsg(IPhaseEnvelope @object, XNamespace ns)
    {
      var phaseEnvelopeXElement = new XElement(ns + "PhaseEnvelope");
      // xml tag objectname
      var nameXElement = new XElement(ns + "Name", @object.Name);
      phaseEnvelopeXElement.Add(nameXElement);
      // xml tag title
      var titleXElement = new XElement(ns + "Title", @object.Title);
      // Title is written only when it is non-empty and differs from Name. For example, name "PE1"
      // with title "PE1" produces no Title element, and on import an absent or equal title leaves
      // the title unset.
      if (!string.IsNullOrEmpty(titleXElement.Value) && @object.Title
        != @object.Name)
      {
        phaseEnvelopeXElement.Add(titleXElement);
      }

      // Add legend location and properties XML message
      AssembleLegendXml(@object, ns, phaseEnvelopeXElement);

      // Add graphical data XML message
      ThermoDiagramsImportExportMethods.AssembleThermoDiagramGraphicData(ns, @object, phaseEnvelopeXElement);

      // Add specifications XML message
      AssembleSpecificationsXml(@object, ns, phaseEnvelopeXElement);

      // add fluid type xml
      AssembleFluidTypeXml(@object, ns, phaseEnvelopeXElement);

      return phaseEnvelopeXElement;
    }

    private static void AssembleLegendXml(IPhaseEnvelope @object, XNamespace ns, XElement phaseEnvelopeXElement)
    {
      // Nothing is written when the legend is empty or equals the LegendOuterUpperCenter resource
      // string. On import an absent Legend leaves the new envelope's legend untouched.
      if (!string.IsNullOrEmpty(@object.Legend) && @object.Legend != Ixvoto.Utilities.Resources.StringResources.LegendOuterUpperCenter)
      {
        var legendXElement = new XElement(ns + "Legend", @object.Legend);
        phaseEnvelopeXElement.Add(legendXElement);
      }
    }

    /// <summary>
    /// Create a phase envelope from xml
    /// </summary>
    /// <param name="mainFlowsheet">The flowsheet the phaseEnvelope will belong to</param>
    /// <param name="ns">The xml namespace to use</param>
    /// <param name="phaseEnvelopeXElement">The xml element containing the phase envelope configuration details</param>
    public static void CreatePhaseEnvelopeFromXml(IFlowsheet mainFlowsheet, XNamespace ns, XElement phaseEnvelopeXElement)
    {
      // get the name of the phase envelope
      var name = (String)phaseEnvelopeXElement.Element(ns + "Name");

      // change the name of phase envelope to new unique name if required.
      var flowsheetEngineering = (NewCode.Flowsheet)mainFlowsheet;
      // If a child with this name already exists, a new name derived from it is used, so importing
      // the same envelope twice does not collide. The cast requires mainFlowsheet to be a
      // NewCode.Flowsheet; any other type throws InvalidCastException.
      var uniqueName = flowsheetEngineering.TryGetChildByName(name, out _) ? flowsheetEngineering.GetUniqueNameFromExistingName(name) : name;

      // add new phase envelope
      var phaseEnvelopeInterface = mainFlowsheet.AddPhaseEnvelope(uniqueName);

      LoadTitleFromXml(phaseEnvelopeInterface, ns, phaseEnvelopeXElement);
      LoadLegendFromXml(ns, phaseEnvelopeXElement, phaseEnvelopeInterface);

      // load graphical data
      ThermoDiagramsImportExportMethods.LoadGraphicalDataFromXml(phaseEnvelopeInterface, ns, phaseEnvelopeXElement);

      // load fluid type
      LoadFluidTypeFromXml(phaseEnvelopeInterface, ns, phaseEnvelopeXElement);

      // load specifications.
      LoadSpecificationsFromXml(phaseEnvelopeInterface, ns, phaseEnvelopeXElement);
    }

    private static void LoadLegendFromXml(XNamespace ns, XElement phaseEnvelopeXElement, IPhaseEnvelope phaseEnvelope)
    {
      var legend = (String)phaseEnvelopeXElement.Element(ns + "Legend");
      if (!string.IsNullOrEmpty(legend))
        {
          phaseEnvelope.Legend = legend;
        }
    }

    private static void LoadTitleFromXml(IPhaseEnvelope phaseEnvelope, XNamespace ns, XElement element)
    {
      var title = (string)element.Element(ns + "Title");
      // The ordinal comparison with Name mirrors the export rule, so a title equal to the name is
      // ignored.
      if (title != null && !title.Equals(phaseEnvelope.Name, StringComparison.Ordinal))
      {
        phaseEnvelope.Title = title;
      }
    }

    private static void LoadFluidTypeFromXml(IPhaseEnvelope phaseEnvelope, XNamespace ns, XElement element)
    {
      var xmlFluidTypeElement = element.Element(ns + "FluidType");

      if (xmlFluidTypeElement != null)
      {
        var fluidtypestr = (string) xmlFluidTypeElement;

        // Performing back-compat check on fluidtypestr to ensure it has scoping.
        // If we had access to the owning flowsheet, we could do a real search.
        // Currently, we're doing a hack to associate the original flowsheet name with the fluid type.

        if (!fluidtypestr.Contains('.'))
        {
          // Unscoped names get the first level of the envelope's key and ".Models." prepended. For
          // example, "Water" under a key whose first level is "Sim1" becomes "Sim1.Models.Water".
          // A value that already contains a dot is kept unchanged.
          fluidtypestr = ((NameKey)phaseEnvelope.PrimaryKey).OriginalLevels[0] + ".Models." + fluidtypestr;
        }

        phaseEnvelope.FluidTypeStr = fluidtypestr;
      }
    }

    private static void AssembleFluidTypeXml(IPhaseEnvelope phaseEnvelope, XNamespace ns, XElement element)
    {
      if (!string.IsNullOrEmpty(phaseEnvelope.FluidTypeStr))
      {
        // Export changes the live envelope as well as the XML. With FluidTypeStr
        // "Other.Models.Water" and OriginalSubmodelFullName "Sim1.X", the first parts differ, so
        // FluidTypeStr becomes "Sim1.Models.Water". Only "Water" is written, and import re-scopes
        // it. Any parts after the third are dropped.
        var sourceSubmodel = phaseEnvelope.OriginalSubmodelFullName.Split('.');
        var currentSubmodel = phaseEnvelope.FluidTypeStr.Split('.');
        if (currentSubmodel.Length > 2)
        {
          if (!sourceSubmodel[0].Equals(currentSubmodel[0], StringComparison.OrdinalIgnoreCase))
          {
            phaseEnvelope.FluidTypeStr = sourceSubmodel[0] + @"." + currentSubmodel[1] + @"." + currentSubmodel[2];
          }
          //save in local name
          element.Add(new XElement(ns + "FluidType", currentSubmodel[2]));
        }
        else
        {
          // Names with at most two dot-separated parts are written whole. On import, one
          // containing a dot is not re-scoped.
          element.Add(new XElement(ns + "FluidType", phaseEnvelope.FluidTypeStr));
        }
      }
    }

    private static void AssembleUserSetCompositions(IPhaseEnvelope phaseEnvelope, XNamespace ns, XElement xmlSpecElement)
    {
      // Only entries whose Item2 flag is true are written, with Item1 as the Composition value. If
      // no entry qualifies, no Components element is added.
      var compsKVP = phaseEnvelope.FluidComponentDictionary.Where(a => a.Value.Item2).ToArray();
      if (compsKVP.Any())
      {
        var comps = new XElement(ns + "Components");
        xmlSpecElement.Add(comps);
        foreach (var sii in compsKVP)
        {
          var comp = new XElement(ns + "Component");
          // xml tag Name
          var nameXElement = new XElement(ns + "Name", sii.Key);
          comp.Add(nameXElement);
          // xml tag Composition
          var compSpecXElement = new XElement(ns + "Composition", sii.Value.Item1);
          comp.Add(compSpecXElement);
          comps.Add(comp);
        }
      }
    }

    private static void AssembleSpecificationsXml(IPhaseEnvelope phaseEnvelope, XNamespace ns, XElement element)
    {
      var xmlSpecElement = new XElement(ns + "Specifications");
      // CompositionBasis is written only when it is not Molar. ConfigurationBasis and
      // StreamConnectionName are written only when the configuration is not
      // FluidTypeDefaultTemplate, so a stream connection name is dropped under that configuration.
      if (phaseEnvelope.CompositionBasis != SolutionEngine.SolutionEngine.Basis.Molar)
      {
        xmlSpecElement.Add(new XElement(ns + "CompositionBasis", phaseEnvelope.CompositionBasis.ToString()));
      }

      if (phaseEnvelope.ConfigurationBasis != ConfigurationBasis.FluidTypeDefaultTemplate)
      {
        xmlSpecElement.Add(new XElement(ns + "ConfigurationBasis", phaseEnvelope.ConfigurationBasis.ToString()));
        if (!string.IsNullOrEmpty(phaseEnvelope.StreamConnectionName))
        {
          xmlSpecElement.Add(new XElement(ns + "StreamConnectionName", phaseEnvelope.StreamConnectionName));
        }
      }

      // xml tag components
      AssembleUserSetCompositions(phaseEnvelope, ns, xmlSpecElement);

      // IsEmpty is true when no basis, configuration or components were added, so Specifications
      // is omitted entirely. LoadSpecificationsFromXml then returns without changing anything.
      if (!xmlSpecElement.IsEmpty)
      {
        element.Add(xmlSpecElement);
      }
    }

    private static void LoadSpecificationsFromXml(IPhaseEnvelope phaseEnvelope, XNamespace ns, XElement element)
    {
      var xmlSpecElement = element.Element(ns + "Specifications");
      if (xmlSpecElement == null) return;

      // load composition basis
      var basis = (string)xmlSpecElement.Element(ns + "CompositionBasis");
      // A missing or unparsable value leaves the basis unchanged. Enum.TryParse here is
      // case-sensitive and also accepts numeric strings.
      if (basis != null && Enum.TryParse<SolutionEngine.SolutionEngine.Basis>(basis, out var basisResult))
      {
        phaseEnvelope.CompositionBasis = basisResult;
      }

      // load configuration basis
      var config = (string) xmlSpecElement.Element(ns + "ConfigurationBasis");
      if (config != null && Enum.TryParse<ConfigurationBasis>(config, out var configResult))
      {
        phaseEnvelope.ConfigurationBasis = configResult;
      }
      var streamConnection = (string) xmlSpecElement.Element(ns + "StreamConnectionName");
      // The stream connection is applied whatever ConfigurationBasis was read.
      if (!string.IsNullOrEmpty(streamConnection))
      {
        phaseEnvelope.StreamConnectionName = streamConnection;
      }

      // load composition
      LoadComposition(phaseEnvelope, ns, xmlSpecElement);
    }

    private static void LoadComposition(IPhaseEnvelope phaseEnvelope, XNamespace ns, XElement xmlSpecElement)
    {
      var compsElement = xmlSpecElement.Element(ns + "Components");
      if (compsElement == null) return;

      var compElements = compsElement.Elements(ns + "Component");
      var dict = new Dictionary<string, double>();
      foreach (var composition in compElements)
      {
        var name = (String)composition.Element(ns + "Name");
        // A Component without a Composition element yields null and is skipped. Non-numeric
        // content throws FormatException, and a repeated Name makes Dictionary.Add throw
        // ArgumentException.
        var value = (double?) composition.Element(ns + "Composition");
        if (value.HasValue)
        {
          dict.Add(name, value.Value);
        }
      }

      // This is called even when the dictionary is empty, as long as a Components element exists.
      phaseEnvelope.UpdateFluidComposition(dict);
    }
  }
}
