/*
 * Rebuilds a simulation's snapshots from its XML element. Load visits each Snapshot under
 * Snapshots. CreateSnapshot builds a Snapshot by running a fixed series of setters over its mostly
 * optional child elements. Any existing snapshot with the same name is deleted before the new one
 * is added. SetDefaultSnapshot is separate: it reads a single Snapshot child directly under the
 * simulation element and passes its text, or an empty string, to the simulation. Every XPath query
 * shares one static namespace manager that binds the "x" prefix to the schema namespace.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
  using System.Globalization;

  using Ixvoto.Utilities.Logging;
  using Ixvoto.Utilities.Utilities;

  public class SnapshotsLoader : ISnapshotsLoader, ILoader
  {
    /// <summary>
    /// Each path starts with "./", so it is evaluated relative to the element it is called on. Each
    /// step carries the x prefix, so it matches only elements in the registered schema namespace.
    /// </summary>
    private const string SnapshotElementPath = "./x:Snapshots/x:Snapshot";
    private const string NameElementPath = "./x:Name";
    private const string VersionElementPath = "./x:Version";
    private const string DescriptionElementPath = "./x:Description";
    /// <summary>
    /// Hidden and IsAutoSnapshot are plain attribute names, not XPath. They are read with Attribute
    /// on the snapshot element, with no namespace.
    /// </summary>
    private const string Hidden = "Hidden";
    private const string DateElementPath = "./x:Date";
    private const string SolvedElementPath = "./x:Solved";
    private const string OpenSpecSetElementPath = "./x:OpenSpecSet";
    private const string ModeElementPath = "./x:Mode";
    /// <summary>
    /// Compared with ordinal, case-sensitive equality, so only the exact text Yes counts as solved.
    /// </summary>
    private const string Yes = "Yes";
    private const string DataElementPath = "./x:Data";
    private const string HistoryElementPath = "./x:History";
    /// <summary>
    /// This path is queried against the simulation element, not inside Snapshots. It finds the
    /// element that names the default snapshot, not a snapshot definition.
    /// </summary>
    private const string DefaultSnapshotNameElementPath = "./x:Snapshot";
    private const string IsAutoSnapshot = "IsAutoSnapshot";
    private const string SnapshotActionsElementPath = "./x:Action";
    private const string TagCollectionElementPath = "./x:TagCollections/x:TagCollection";
    private const string StartDateTimeElementPath = "./x:StartDateTime";
    private const string SpanElementPath = "./x:Span";

    /// <summary>
    /// Built once by the static constructor and shared by every query in this class. It is also
    /// passed on to DataHistoryLoader.
    /// </summary>
    private static readonly XmlNamespaceManager Namespaces;

    static SnapshotsLoader()
    {
      var nameTable = new NameTable();
      Namespaces = new XmlNamespaceManager(nameTable);
      Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
    }

    public void Load(ISimulation simulation, XElement simulationElement)
    {
      using (LogUtilities.DiagParsing.Measure.Block(simulation.Name, "SnapshotsLoader"))
      {
        var snapshotElements = simulationElement.XPathSelectElements(SnapshotElementPath, Namespaces);

        foreach (XElement snapshotElement in snapshotElements)
        {
          var snapshot = CreateSnapshot(simulation, snapshotElement);
          // Deleting by name first means a loaded snapshot replaces an existing one instead of
          // sitting beside it. If two Snapshot elements share a name, the later one wins.
          simulation.DeleteSnapshots(snapshot.Name, true, true);

          simulation.Snapshots.Add(snapshot);
        }
      }
    }

    public void SetDefaultSnapshot(ISimulation simulation, XElement simulationElement)
    {
      XElement snapshotElement = GetSnapshotElement(simulationElement);
      // A missing element gives an empty string rather than null, so SetDefaultSnapshot always
      // receives a string.
      string defaultSnapshot = snapshotElement == null ? string.Empty : snapshotElement.Value;
      simulation.SetDefaultSnapshot(defaultSnapshot);
    }

    /// <summary>
    /// SetDefaultSnapshot calls this with the simulation element, whatever the parameter name says.
    /// It returns the first matching child, or null when there is none.
    /// </summary>
    public XElement GetSnapshotElement(XElement snapshotElement)
    {
      return snapshotElement.XPathSelectElement(DefaultSnapshotNameElementPath, Namespaces);
    }

    private static Snapshot CreateSnapshot(ISimulation simulation, XElement snapshotElement)
    {
      // The Name child is required. XPathSelectElement returns null when it is absent, and reading
      // Value then throws, which aborts the load.
      var name = snapshotElement.XPathSelectElement(NameElementPath, Namespaces).Value;
      // These flags are only defaults. SetSnapshotAction runs last and replaces them as a whole
      // when an Action element parses.
      var snapshot = new Snapshot(simulation, name, SnapshotActions.CauseSolverUpdate | SnapshotActions.RefreshUtilities | SnapshotActions.RefreshPopUpBlocks | SnapshotActions.RefreshUtilitiesInPID | SnapshotActions.SaveCacheValuesBackToModels);

      SetSimCentralVersion(snapshotElement, snapshot);

      SetSnapshotAttributes(snapshotElement, snapshot);

      SetCreatedDateAndDescription(snapshotElement, snapshot);

      SetSolvedStatus(snapshotElement, snapshot);

      SetOpenSpecSet(snapshotElement, snapshot);

      CreateData(snapshotElement, snapshot);

      CreateSnapshotTagCollections(snapshotElement, snapshot); 

      SetSnapshotAction(snapshotElement, snapshot);

      return snapshot;
    }

    private static void CreateSnapshotTagCollections(XElement snapshotElement, Snapshot snapshot)
    {
      DateTime GetStartDate(XElement tagCollectionElement)
      {
        return tagCollectionElement.XPathSelectElement(StartDateTimeElementPath, Namespaces).Value.ParseInvariant(TimePropertiesExtensions.DefaultDateTime);
      }

      TimeSpan GetTimeSpan(XElement tagCollectionElement)
      {
        return tagCollectionElement.XPathSelectElement(SpanElementPath, Namespaces).Value.ParseInvariant(TimePropertiesExtensions.DefaultTimeSpan);
      }

      // Existing tag collections are cleared first, so the snapshot holds exactly the collections
      // listed in this element.
      snapshot.ResetTagCollections();
      var tagCollectionElements = snapshotElement.XPathSelectElements(TagCollectionElementPath, Namespaces);

      foreach (XElement tagCollectionElement in tagCollectionElements)
      {
        // Name, StartDateTime, Span and Data are each dereferenced without a null check. Each
        // TagCollection entry must contain all four, or the load throws.
        var name = tagCollectionElement.XPathSelectElement(NameElementPath, Namespaces);
        var startDate = GetStartDate(tagCollectionElement);
        var timeSpan = GetTimeSpan(tagCollectionElement);
        XElement dataElement = tagCollectionElement.XPathSelectElement(DataElementPath, Namespaces);

        snapshot.AddNewTagCollection(name.Value, startDate, timeSpan, dataElement.Value);
      }
    }

    private static void SetSnapshotAction(XElement snapshotElement, Snapshot snapshot)
    {
      var actionsElement = snapshotElement.XPathSelectElement(SnapshotActionsElementPath, Namespaces);

      if (actionsElement != null)
      {
        // Enum.TryParse accepts a single flag name, comma-separated names, or a number,
        // case-sensitively. For example, "CauseSolverUpdate, RefreshUtilities" yields both flags.
        // Text that does not parse leaves the constructor defaults in place.
        if (Enum.TryParse(actionsElement.Value, out SnapshotActions action))
        {
          snapshot.SnapshotActions = action;
        }
      }
    }

    private static void SetSimCentralVersion(XElement snapshotElement, Snapshot snapshot)
    {
      XElement versionElement = snapshotElement.XPathSelectElement(VersionElementPath, Namespaces);
      if (versionElement != null)
      {
        // When Version is absent, the snapshot keeps whatever version its constructor gave it.
        snapshot.Version = versionElement.Value;
      }
    }

    private static void SetSnapshotAttributes(XElement snapshotElement, Snapshot snapshot)
    {
      XAttribute hiddenAttribute = snapshotElement.Attribute(Hidden);
      if (hiddenAttribute != null)
      {
        // bool.Parse accepts True or False in any case, with surrounding whitespace. Any other
        // text throws FormatException. The same rule applies to IsAutoSnapshot below.
        snapshot.Hidden = bool.Parse(hiddenAttribute.Value);
      }

      XAttribute isAutoSnapshotAttribute = snapshotElement.Attribute(IsAutoSnapshot);
      if (isAutoSnapshotAttribute != null)
      {
        snapshot.IsAutoSnapshot = bool.Parse(isAutoSnapshotAttribute.Value);
      }
    }

    private static void CreateData(XElement snapshotElement, Snapshot snapshot)
    {
      // Load unit cache data
      XElement dataElement = snapshotElement.XPathSelectElement(DataElementPath, Namespaces);
      if (dataElement != null)
      {
        string dataXML = dataElement.Value;
        // The raw text of Data, not its child nodes, is handed to the snapshot to be written out.
        snapshot.WriteCacheDataToTempFile(dataXML);
      }

      // Load unit data history
      XElement historyElement = snapshotElement.XPathSelectElement(HistoryElementPath, Namespaces);
      if (historyElement != null)
      {
        // The shared namespace manager is passed along so the history loader can resolve the same
        // x prefix.
        DataHistoryLoader.CreateData(historyElement, snapshot, Namespaces);
      }
    }

    private static void SetSolvedStatus(XElement snapshotElement, Snapshot snapshot)
    {
      XElement modeElement = snapshotElement.XPathSelectElement(ModeElementPath, Namespaces);

      if (modeElement != null)
      {
        // An unrecognised or case-mismatched Mode leaves SimulationMode unchanged rather than
        // throwing.
        if (Enum.TryParse(modeElement.Value, out SimulationMode mode))
        {
          snapshot.SimulationMode = mode;
        }
      }

      XElement solvedElement = snapshotElement.XPathSelectElement(SolvedElementPath, Namespaces);
      if (solvedElement != null)
      {
        // Only the exact text Yes sets IsSolved to true. Text such as "yes" or "True" sets it to
        // false.
        snapshot.IsSolved = solvedElement.Value.Equals(Yes, StringComparison.Ordinal);
      }
    }

    private static void SetOpenSpecSet(XElement snapshotElement, Snapshot snapshot)
    {
      XElement specSetElement = snapshotElement.XPathSelectElement(OpenSpecSetElementPath, Namespaces);
      if (specSetElement != null)
      {
        // The explicit int conversion of XElement parses with XmlConvert. Non-integer text such as
        // "2.5" throws FormatException.
        snapshot.OpenSpecSet = (int)specSetElement;
      }
    }

    private static void SetCreatedDateAndDescription(XElement snapshotElement, Snapshot snapshot)
    {
      XElement createdDateElement = snapshotElement.XPathSelectElement(DateElementPath, Namespaces);
      // The date is parsed with the invariant culture. AdjustToUniversal converts offset or local
      // times to UTC; for example, a time with offset +02:00 moves back two hours. A missing or
      // unparsable Date falls back to the current UTC time, so CreatedDate is always set.
      if (createdDateElement != null && DateTime.TryParse(createdDateElement.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime createdDate))
      {
        snapshot.CreatedDate = createdDate;
      }
      else
      {
        snapshot.CreatedDate = DateTime.UtcNow;
      }

      XElement descriptionElement = snapshotElement.XPathSelectElement(DescriptionElementPath, Namespaces);
      if (descriptionElement != null)
      {
        snapshot.Description = descriptionElement.Value;
      }
    }
  }
}
