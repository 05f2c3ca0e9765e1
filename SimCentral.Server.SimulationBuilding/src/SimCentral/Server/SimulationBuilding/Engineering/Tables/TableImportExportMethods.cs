using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Tables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Tables
{
  /// <summary>
  /// Writes a flowsheet's tables to XML under the Tables collection, and reads a table's on-screen
  /// layout back from its GraphicData element.
  /// </summary>
  public class TableImportExportMethods : SimObjectImportExportCollection<ITable, IFlowsheet>
  {
    #region Private Constants

    /// <summary>
    /// Table title property
    /// </summary>
    private const string TableTitle = "Title";

    /// <summary>
    /// Configurations of the tables should be nested within this element
    /// </summary>
    private const string TableConfigurations = "Configurations";

    /// <summary>
    /// To export config to excel
    /// </summary>
    private const string ExcludedVariablesParametersForExcelReport = "ExcludedVariablesParametersForExcelReport";

    /// <summary>
    /// Table Removed rows
    /// </summary>
    private const string TableRemovedRows = "TableRemovedRows";

    #endregion

    #region Public methods

    /// <inheritdoc/>
    public override IEnumerable<ITable> AccessCollection(IFlowsheet owner) => owner.Tables;

    /// <inheritdoc/>
    public override string XmlCollectionName => "Tables";

    /// <inheritdoc/>
    public override XElement AssembleObjectXmlMsg(ITable @object, XNamespace ns)
    {
      // The element is named after the table's item type string, so the name of the root element
      // depends on the type.
      XElement element = new XElement(ns + @object.ItemTypeString);

      // A table with no name writes none of the named settings: name, title, row layout,
      // exclusions and removed rows. Graphic data, models and variables are still written.
      if (!string.IsNullOrEmpty(@object.Name))
      {
        XElement name = new XElement(ns + "Name", @object.Name);
        element.Add(name);

        // This must stay right after Name so Configurations appears in the same place as before.
        // The whole element is left out when the title is empty.
        AddConfiguration(@object, ns, element);

        // This is always written for a named table, even when false, unlike the optional elements
        // around it.
        XElement layVariablesParametersAsRows = new XElement(ns + "LayVariablesParametersAsRows", @object.LayVariablesParametersAsRows);
        element.Add(layVariablesParametersAsRows);

        AddExcludedVarParsForExcelReport(@object, ns, element);

        AddTableRemovedRows(@object, ns, element);
      }

      // This assumes every table also implements ICanvasGraphicalObject. A table that does not
      // makes the cast throw.
      AssembleGraphicData(ns, (ICanvasGraphicalObject)@object, element);
      AssembleTableVarsParamsModels(ns, @object, element);

      return element;
    }

    /// <summary>
    /// Add Configuration
    /// </summary>
    /// <param name="table">table</param>
    /// <param name="ns">to get the right namespace</param>
    /// <param name="tableXElement">the table element</param>
    private static void AddConfiguration(ITable table, XNamespace ns, XElement tableXElement)
    {
      // When the title is null or empty, no Configurations element is written at all. A reader
      // must treat a missing element as no title.
      if (!string.IsNullOrEmpty(table.Title))
      {
        var parentConfig = new XElement(ns + TableConfigurations);
        var title = new XElement(ns + TableTitle, table.Title);
        parentConfig.Add(title);
        tableXElement.Add(parentConfig);
      }
    }

    /// <summary>
    /// Add ExcludedVariablesParametersForExcelReport
    /// </summary>
    /// <param name="table">table</param>
    /// <param name="ns">to get the right namespace</param>
    /// <param name="tableXElement">the table element</param>
    private static void AddExcludedVarParsForExcelReport(ITable table, XNamespace ns, XElement tableXElement)
    {
      // A null or empty exclusion list writes no element, so a missing element means nothing is
      // excluded.
      if (!string.IsNullOrEmpty(table.ExcludedVariablesParametersForExcelReport))
      {
        var excludedVarsPars = new XElement(ns + ExcludedVariablesParametersForExcelReport, table.ExcludedVariablesParametersForExcelReport);
        tableXElement.Add(excludedVarsPars);
      }
    }

    /// <summary>
    /// Add TableRemovedRows
    /// </summary>
    /// <param name="table">table</param>
    /// <param name="ns">to get the right namespace</param>
    /// <param name="tableXElement">table xml</param>
    private static void AddTableRemovedRows(ITable table, XNamespace ns, XElement tableXElement)
    {
      // A null or empty value writes no element. A missing element means no rows were removed.
      if (!string.IsNullOrEmpty(table.TableRemovedRows))
      {
        var tableRemovedRows = new XElement(ns + TableRemovedRows, table.TableRemovedRows);
        tableXElement.Add(tableRemovedRows);
      }
    }

    /// <summary>
    /// Assemble Vars, Params and Models
    /// </summary>
    /// <param name="ns">to get the right namespace</param>
    /// <param name="table">the table</param>
    /// <param name="tableXElement">the table element</param>
    private static void AssembleTableVarsParamsModels(XNamespace ns, ITable table, XElement tableXElement)
    {
      // Empty lists are left out rather than written as empty Instances or VariablesParameters
      // elements.
      if (table.TableModels.Count > 0)
      {
        AssembleTableModels(ns, table, tableXElement);
      }

      if (table.TableVariableParameters.Count > 0)
      {
        AssembleTableVariablesParameters(ns, table, tableXElement);
      }
    }

    /// <summary>
    /// Assemble Table Variables And Parameters
    /// </summary>
    /// <param name="ns">to get the right namespace</param>
    /// <param name="table">the table</param>
    /// <param name="tableXElement">the table element</param>
    private static void AssembleTableVariablesParameters(XNamespace ns, ITable table, XElement tableXElement)
    {
      var variableParameters = new XElement(ns + "VariablesParameters");
      // Sorting by SequenceId writes the variables in table order, whatever order the collection
      // holds them in.
      foreach (ITableVariableParameter tableVariableParameters in table.TableVariableParameters.OrderBy(a => a.SequenceId))
      {
        var variableParameter = new XElement(ns + "VariableParameter");

        var name = new XElement(ns + "Name", tableVariableParameters.Name);
        var dataType = new XElement(ns + "DataType", tableVariableParameters.DataType);
        variableParameter.Add(name);
        variableParameter.Add(dataType);
        variableParameters.Add(variableParameter);
      }

      tableXElement.Add(variableParameters);
    }

    /// <summary>
    /// Assemble Table Models
    /// </summary>
    /// <param name="ns">to get the right namespace</param>
    /// <param name="table">the table</param>
    /// <param name="tableXElement">the table element</param>
    private static void AssembleTableModels(XNamespace ns, ITable table, XElement tableXElement)
    {
      var instances = new XElement(ns + "Instances");
      // Sorting by SequenceId makes the order of the Instance elements follow table order.
      foreach (ITableModel tableModel in table.TableModels.OrderBy(a => a.SequenceId))
      {
        var instance = new XElement(ns + "Instance");

        var name = new XElement(ns + "Name", tableModel.Name);
        instance.Add(name);
        instances.Add(instance);
      }

      tableXElement.Add(instances);
    }

    /// <summary>
    /// Assembles all the graphical data part of this table into XML.
    /// </summary>
    /// <param name="ns">The server XML namespace.</param>
    /// <param name="graphicalObject">Instance of the table with information to be assembled.</param>
    /// <param name="tableXElement">The XElement representing the item.</param>
    private static void AssembleGraphicData(XNamespace ns, ICanvasGraphicalObject graphicalObject, XElement tableXElement)
    {
      XElement graphicalDataElement = new XElement(ns + "GraphicData");

      AssembleGdDoubles(ns, graphicalObject, graphicalDataElement);

      GraphicalDataImportExportMethods.AssembleOwnerFlowsheetNameElement(graphicalObject, ns, graphicalDataElement);
      AssembleGraphicalDataStrings(ns, graphicalObject, graphicalDataElement);

      // XElement.Value joins all descendant text. GraphicData is kept only if at least one child
      // holds text, so a table with no layout values writes no GraphicData.
      if (!string.IsNullOrEmpty(graphicalDataElement.Value))
      {
        tableXElement.Add(graphicalDataElement);
      }
    }

    /// <summary>
    /// Assembles the string properties of a graphical data's label.
    /// </summary>
    /// <param name="ns">XML namespace for the data</param>
    /// <param name="graphicalObject">The graphical data label to assemble</param>
    /// <param name="graphicalDataElement">The XElement representing the graphical item.</param>
    private static void AssembleGraphicalDataStrings(XNamespace ns, ICanvasGraphicalObject graphicalObject, XElement graphicalDataElement)
    {
      XElement stringsGraphicalDataElement = new XElement(ns + "Label");

      const string Margin = "Margin";
      const string HorizontalAlignment = "HorizontalAlignment";
      const string VerticalAlignment = "VerticalAlignment";
      const string Offset = "Offset";

      GraphicalDataImportExportMethods.AssembleGdStringProperties(graphicalObject, ns, stringsGraphicalDataElement, Margin, Margin);
      GraphicalDataImportExportMethods.AssembleGdStringProperties(graphicalObject, ns, stringsGraphicalDataElement, HorizontalAlignment, HorizontalAlignment);
      GraphicalDataImportExportMethods.AssembleGdStringProperties(graphicalObject, ns, stringsGraphicalDataElement, VerticalAlignment, VerticalAlignment);
      GraphicalDataImportExportMethods.AssembleGdStringProperties(graphicalObject, ns, stringsGraphicalDataElement, Offset, Offset);

      // The Label group is dropped when all four string properties produced no text.
      if (!string.IsNullOrEmpty(stringsGraphicalDataElement.Value))
      {
        graphicalDataElement.Add(stringsGraphicalDataElement);
      }
    }

    /// <summary>
    /// Assembles the double graphic properties of the table.
    /// </summary>
    /// <param name="graphicalObject">The graphical object to persists.</param>
    /// <param name="ns">The XML namespace.</param>
    /// <param name="graphicalDataElement">The element where the persisted properties will be stored.</param>
    private static void AssembleGdDoubles(XNamespace ns, ICanvasGraphicalObject graphicalObject, XElement graphicalDataElement)
    {
      // The two 32s match the 32 used as the Height and Width default when loading.
      GraphicalDataImportExportMethods.AssembleGdDoubles(graphicalObject, ns, graphicalDataElement, 32, 32);
    }

    /// <summary>
    /// Loads the given graphic data element for the table
    /// </summary>
    /// <param name="table">The symbol which should get the imported graphical data.</param>
    /// <param name="ns">The XML namespace for the data.</param>
    /// <param name="tableGraphicalDataElement">The XML element where the graphical data is found.</param>
    public static void LoadGraphicalDataFromXml(ICanvasGraphicalObject table, XNamespace ns, XElement tableGraphicalDataElement)
    {
      ICanvasGraphicalObject graphicalObject = table;

      Dictionary<string, double> doubles = new Dictionary<string, double>();
      // X, Y and Rotation default to 0 when missing. Height and Width default to 32.
      const int DefaultValue = 0;
      GraphicalDataImportExportMethods.LoadGraphicDoubles(ns, tableGraphicalDataElement, "X", doubles, DefaultValue, true);
      GraphicalDataImportExportMethods.LoadGraphicDoubles(ns, tableGraphicalDataElement, "Y", doubles, DefaultValue, true);
      GraphicalDataImportExportMethods.LoadGraphicDoubles(ns, tableGraphicalDataElement, "Rotation", doubles, DefaultValue, true);
      GraphicalDataImportExportMethods.LoadGraphicDoubles(ns, tableGraphicalDataElement, "Height", doubles, 32, true);
      GraphicalDataImportExportMethods.LoadGraphicDoubles(ns, tableGraphicalDataElement, "Width", doubles, 32, true);

      // The doubles are always applied, so a missing value is set to its default rather than left
      // as it was.
      graphicalObject.UpdateDoubles(doubles);

      Dictionary<string, string> strings = new Dictionary<string, string>();

      XElement stringGroup = tableGraphicalDataElement.Element(ns + "Label");

      // Without a Label element the string properties are not updated at all, so their current
      // values stay.
      if (stringGroup != null)
      {
        // Load the label layout strings.
        GraphicalDataImportExportMethods.LoadGraphicStrings(ns, stringGroup, "Margin", strings, string.Empty, "Margin");
        // Vertical alignment is read before horizontal, the reverse of the write order. Each one
        // goes to its own key, so the order has no effect.
        GraphicalDataImportExportMethods.LoadGraphicStrings(ns, stringGroup, "VerticalAlignment", strings, string.Empty, "VerticalAlignment");
        GraphicalDataImportExportMethods.LoadGraphicStrings(ns, stringGroup, "HorizontalAlignment", strings, string.Empty, "HorizontalAlignment");
        GraphicalDataImportExportMethods.LoadGraphicStrings(ns, stringGroup, "Offset", strings, string.Empty, "Offset");

        graphicalObject.UpdateStrings(strings);
      }

      // The owner flowsheet name is read last, after the doubles and strings have been applied.
      GraphicalDataImportExportMethods.LoadOwnerFlowSheetName(graphicalObject, ns, tableGraphicalDataElement);
    }

    #endregion Public methods
  }
}
