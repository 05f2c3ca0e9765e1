/*
 * Rebuilds the simulation's external-data tag collections from XML. For each TagCollection under
 * ExternalData/TagCollections, CreateTagCollection constructs a TagCollection from the
 * simulation's ExternalDataManager and service provider. It then copies the optional settings and
 * calls AddTagMapping for each TagMapping child. UpdateAllTagMappingsIncluded runs once, after
 * every mapping has been added and has applied its own IsIncluded value. The simulation passed in
 * must also implement ISimulationInternal.
 */
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
  using Ixvoto.Utilities.Logging;
  using SimCentral.Server.SimulationBuilding.Engineering.Utilities;

  public class TagCollectionLoader : ITagCollectionLoader
  {
    private static readonly XmlNamespaceManager Namespaces;
    
    /// <summary>
    /// Rooted under ExternalData on the simulation element. This is a separate list from the
    /// per-snapshot TagCollections that SnapshotsLoader reads.
    /// </summary>
    private const string TagCollectionElementPath = "./x:ExternalData/x:TagCollections/x:TagCollection";
    private const string NameElementPath = "./x:Name";
    private const string DescriptionElementPath = "./x:Description";
    private const string ProviderElementPath = "./x:Provider";
    private const string ServerElementPath = "./x:Server";
    private const string AFRootElementPath = "./x:AFRoot";
    private const string StartDateTimePath = "./x:StartDateTime";
    private const string SpanPath = "./x:Span";
    private const string AlwaysUseCurrentDateTimePath = "./x:AlwaysUseCurrentDateTime";
    private const string TagMappingPath = "./x:TagMappings/x:TagMapping";
    private const string TagMappingTagName = "./x:TagName";
    private const string TagMappingTagFullName = "./x:TagFullName";
    private const string TagMappingIsIncluded = "./x:IsIncluded";
    private const string TagMappingUOM = "./x:UOM";
    private const string TagMappingVarName = "./x:VarName";    
    private const string TagMappingVarUOM = "./x:VarUOM";
    private const string TagMappingTagScreenedValue = "./x:TagScreenedValue";
    private const string TagMappingTagLastGoodValue = "./x:TagLastGoodValue";
    private const string TagMappingTagMinimumValue = "./x:TagMinimumValue";
    private const string TagMappingTagMaximumValue = "./x:TagMaximumValue";
    private const string TagMappingTagMinOutOfRange = "./x:TagMinOutOfRange";
    private const string TagMappingTagMaxOutOfRange = "./x:TagMaxOutOfRange";
    private const string TagMappingTagIfBadQuality = "./x:TagIfBadQuality";

    static TagCollectionLoader()
    {
      var nameTable = new NameTable();
      Namespaces = new XmlNamespaceManager(nameTable);
      Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
    }

    public void LoadTagCollections(ISimulation simulation, XElement simulationElement)
    {
      using (LogUtilities.DiagParsing.Measure.Block(simulation.Name, "TagCollectionLoader"))
      {
        var tagCollectionElements = simulationElement.XPathSelectElements(TagCollectionElementPath, Namespaces);

        foreach (XElement tagCollectionElement in tagCollectionElements)
        {
          CreateTagCollection(simulation, tagCollectionElement);
        }
      }
    }
    private static void CreateTagCollection(ISimulation simulation, XElement tagCollectionElement)
    {
      // The cast throws InvalidCastException if the simulation does not implement
      // ISimulationInternal. The Name child is required, because its Value is read without a null
      // check.
      var tagCollection = new TagCollection(((ISimulationInternal)simulation).ExternalDataManager, ServiceProvider.Instance, tagCollectionElement.XPathSelectElement(NameElementPath, Namespaces).Value);
      
      //description
      var element = tagCollectionElement.XPathSelectElement(DescriptionElementPath, Namespaces);
      if (element != null) { tagCollection.Description = element.Value; }

      //provider
      var providerElement = tagCollectionElement.XPathSelectElement(ProviderElementPath, Namespaces);
      if (providerElement != null)
      {
        // One literal provider string is mapped straight to NoProvider before enum parsing. Other
        // text is parsed by enum name, case-sensitively, and unrecognised text leaves the provider
        // as constructed.
        if (providerElement.Value == "OSIPI")
        {
          tagCollection.Provider = ExternalHistorianProviders.NoProvider;
        }
        else if (System.Enum.TryParse(providerElement.Value, out ExternalHistorianProviders provider))
        {
          tagCollection.Provider = provider;
        }
      }

      //server
      var serverElement = tagCollectionElement.XPathSelectElement(ServerElementPath, Namespaces);
      if (serverElement != null) { tagCollection.Server = serverElement.Value; }
      
      //AFRoot
      var afRootElement = tagCollectionElement.XPathSelectElement(AFRootElementPath, Namespaces);
      if (afRootElement != null) { tagCollection.AFRoot = afRootElement.Value; }

      //TimeHorizonStart
      var tagCollectionTimeHorizonStartElement = tagCollectionElement.XPathSelectElement(StartDateTimePath, Namespaces);
      if (tagCollectionTimeHorizonStartElement != null)
      {
        // StartDateTime and Span are assigned only when present. Otherwise the values set by the
        // TagCollection constructor remain.
        var timeHorizonStart = tagCollectionTimeHorizonStartElement.Value.ParseInvariant(TimePropertiesExtensions.DefaultDateTime);
        tagCollection.StartDateTime = timeHorizonStart;
      }
      
      //TimeHorizonDuration
      var tagCollectionTimeHorizonDurationElement = tagCollectionElement.XPathSelectElement(SpanPath, Namespaces);
      if (tagCollectionTimeHorizonDurationElement != null)
      {
        var timeHorizonDuration = tagCollectionTimeHorizonDurationElement.Value.ParseInvariant(TimePropertiesExtensions.DefaultTimeSpan);
        tagCollection.Span = timeHorizonDuration;
      }
       
      //AlwaysUseCurrentDateTime
      var tagCollectionAlwaysUseCurrentDateTimeElement = tagCollectionElement.XPathSelectElement(AlwaysUseCurrentDateTimePath, Namespaces);
      // bool.Parse throws on any text other than true or false (any case), which aborts the load.
      if (tagCollectionAlwaysUseCurrentDateTimeElement != null) { tagCollection.AlwaysUseCurrentDateTime = bool.Parse(tagCollectionAlwaysUseCurrentDateTimeElement.Value); }

      //TagMappings
      var tagMappingElements = tagCollectionElement.XPathSelectElements(TagMappingPath, Namespaces);
      foreach (XElement tagMappingElement in tagMappingElements)
      {
        AddTagMapping(simulation, tagCollection, tagMappingElement);
      }

      tagCollection.UpdateAllTagMappingsIncluded();
    }
    
    private static void AddTagMapping(ISimulation simulation, ITagCollection tagCollection, XElement tagMappingElement)
    {
      // The mapping gets a unique name generated from the "TM" prefix against the existing mapping
      // names. The mapping is added to the collection near the end of this method, so the next
      // call sees it among those names.
      var tagMapping = new TagMapping(tagCollection, tagCollection.GetUniqueName("TM", tagCollection.TagMappings.Values));

      var tagName = tagMappingElement.XPathSelectElement(TagMappingTagName, Namespaces);

      if (tagName != null)
      {
        tagMapping.Tag = new Tag { Name = tagName.Value };
      }

      // A Tag exists only when a TagName element was present. FullName and UOM are read only in
      // that case.
      if (tagMapping.Tag != null)
      {
        var tagFullname = tagMappingElement.XPathSelectElement(TagMappingTagFullName, Namespaces);

        // FullName falls back to the tag name when TagFullName is missing or empty and the name is
        // not empty. For example, TagName "T1" with no TagFullName gives FullName "T1". Otherwise
        // the TagFullName text is used, which is null when that element is absent.
        if (string.IsNullOrEmpty(tagFullname?.Value) && !string.IsNullOrEmpty(tagMapping.Tag.Name))
        {
          tagMapping.Tag.FullName = tagMapping.Tag.Name;
        }
        else
        { 
          tagMapping.Tag.FullName = tagFullname?.Value;
        }

        var tagUom = tagMappingElement.XPathSelectElement(TagMappingUOM, Namespaces);
        if (tagUom != null && tagMapping.Tag != null)
        {
          tagMapping.Tag.UOM = tagUom.Value;
        }
      }

      var varName = tagMappingElement.XPathSelectElement(TagMappingVarName, Namespaces);
      if (varName != null) { tagMapping.VariableReference = new GenericReference(simulation, varName.Value); }
      
      var varUOM = tagMappingElement.XPathSelectElement(TagMappingVarUOM, Namespaces);
      // An explicit VarUOM wins. Without one, and with a variable reference, the referenced
      // parameter's default unit is used. The result is null if the parameter cannot be resolved.
      if (varUOM != null) { tagMapping.VarUOM = varUOM.Value;  }
      else if(tagMapping.VariableReference != null)
      {
        var varParam = tagMapping.GetVariableParam(out _);
        tagMapping.VarUOM = varParam?.DefaultUnit;
      }

      var tagScreenedValue = tagMappingElement.XPathSelectElement(TagMappingTagScreenedValue, Namespaces);
      if (tagScreenedValue != null)
      {
        // Unparsable numbers load as 0 rather than failing, since TryParse sets the out value to
        // 0. Parsing uses the invariant culture, not the current one.
        double.TryParse(tagScreenedValue.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double scValue);
        tagMapping.TagScreenedValue = scValue;
      }

      var tagLastGoodValue = tagMappingElement.XPathSelectElement(TagMappingTagLastGoodValue, Namespaces);
      if (tagLastGoodValue != null)
      {
        double.TryParse(tagLastGoodValue.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double lgValue);
        tagMapping.TagLastGoodValue = lgValue;
      }
      
      var tagMinValue = tagMappingElement.XPathSelectElement(TagMappingTagMinimumValue, Namespaces);
      if (tagMinValue != null)
      {
        // With AllowThousands and the invariant culture, "1,250.5" parses as 1250.5. As with the
        // screened value, unparsable text stores 0.
        double.TryParse(tagMinValue.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double minValue);
        tagMapping.TagMinimumValue = minValue;
      }

      var tagMaxValue = tagMappingElement.XPathSelectElement(TagMappingTagMaximumValue, Namespaces);
      if (tagMaxValue != null)
      {
        double.TryParse(tagMaxValue.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double maxValue);
        tagMapping.TagMaximumValue = maxValue;
      }

      var tagMinOutOfRange = tagMappingElement.XPathSelectElement(TagMappingTagMinOutOfRange, Namespaces);
      // The three out-of-range and bad-quality settings are stored as raw text, with no parsing.
      if (tagMinOutOfRange != null) { tagMapping.TagMinOutOfRange = tagMinOutOfRange.Value; }

      var tagMaxOutOfRange = tagMappingElement.XPathSelectElement(TagMappingTagMaxOutOfRange, Namespaces);
      if (tagMaxOutOfRange != null) { tagMapping.TagMaxOutOfRange = tagMaxOutOfRange.Value; }

      var tagIfBadQuality = tagMappingElement.XPathSelectElement(TagMappingTagIfBadQuality, Namespaces);
      if (tagIfBadQuality != null) { tagMapping.TagIfBadQuality = tagIfBadQuality.Value; }

      // Status depends only on whether a Tag was created. A mapping without a TagName is still
      // added, but is marked ServiceError with an incomplete message.
      if (tagMapping.Tag != null)
      {
        tagMapping.Status = TagMappingStatus.NotChecked;
        tagMapping.ErrorMessage = "Tag is not checked";
      }
      else
      {
        tagMapping.Status = TagMappingStatus.ServiceError;
        tagMapping.ErrorMessage = "Tag mapping incomplete";
      }

      // The mapping is added before its IsIncluded value is applied. UpdateIsIncluded therefore
      // runs on a mapping that is already in the collection.
      tagCollection.AddTagMapping(tagMapping);

      var isIncludedElement = tagMappingElement?.XPathSelectElement(TagMappingIsIncluded, Namespaces);
      if (isIncludedElement != null)
      {
        // bool.Parse throws on text other than true or false. A missing IsIncluded element leaves
        // the mapping's inclusion as created.
        tagMapping.UpdateIsIncluded(bool.Parse(isIncludedElement.Value));
      }
    }
  }
}
