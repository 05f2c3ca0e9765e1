/*
 * Creates a table on a flowsheet from a table XML element. LoadTable derives a unique table name
 * and adds the table to the flowsheet. It then copies the optional text settings, the required
 * row-layout flag and the graphic data. Finally it fills the model and variable-parameter lists in
 * document order. Each list entry's SequenceId is its one-based position at the time it is added.
 */
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Tables;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
  public class TableLoader : ITableLoader
  {
    private const string NamePath = "./x:Name";
    private const string GraphicDataPath = "./x:GraphicData";
    private const string LayRowFormatPath = "./x:LayVariablesParametersAsRows";
    private const string ModelInstancesPath = "./x:Instances/x:Instance";
    private const string VariablesParametersPath = "./x:VariablesParameters/x:VariableParameter";
    private const string VariableParameterDataTypePath = "./x:DataType";
    /// <summary>
    /// This path reaches two levels down, to Title under Configurations, rather than a direct
    /// child.
    /// </summary>
    private const string TableTitle = "./x:Configurations/x:Title";
    private const string ExcludedVariablesParametersForExcelReport = "./x:ExcludedVariablesParametersForExcelReport";
    private const string TableRemovedRows = "./x:TableRemovedRows";
    private const string IconPath = "./x:Icon";
    
    private static readonly XmlNamespaceManager Namespaces;
    static TableLoader()
    {
      var nameTable = new NameTable();
      Namespaces = new XmlNamespaceManager(nameTable);
      Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
    }

    public void LoadTable(IFlowsheet flowsheet, XElement tableElement)
    {
       
      // The string cast of XElement yields null when Name is missing, instead of throwing.
      var name = (string)tableElement.XPathSelectElement(NamePath, Namespaces);
      // The name from the XML is only a starting point. GetUniqueName chooses the name actually
      // used for the table on this flowsheet.
      var tableName = ModelImportExportMethods.GetUniqueName(flowsheet.Owner as ISimulation, flowsheet, name, 1);

      var table = flowsheet.AddTable(tableName, null);

      //Load Title
      var titleElement = tableElement.XPathSelectElement(TableTitle, Namespaces);
      if (titleElement != null)
      {
        table.Title = (string)titleElement;
      }

      //Load ExcludedVariablesParametersForExcelReport
      var excludedExportParametersElement = tableElement.XPathSelectElement(ExcludedVariablesParametersForExcelReport, Namespaces);
      if (excludedExportParametersElement != null)
      {
        table.ExcludedVariablesParametersForExcelReport = (string)excludedExportParametersElement;
      }

      //Load TableRemovedRows
      var tableRemovedRowsElement = tableElement.XPathSelectElement(TableRemovedRows, Namespaces);
      if (tableRemovedRowsElement != null)
      {
        table.TableRemovedRows = (string)tableRemovedRowsElement;
      }

      //Load LayRowFormat
      table.LayVariablesParametersAsRows = (bool)tableElement.XPathSelectElement(LayRowFormatPath, Namespaces);
      
      //Load GraphicData
      TableImportExportMethods.LoadGraphicalDataFromXml(table as ICanvasGraphicalObject, "http://ZaldeLin.Com/NextGenSim/Schema2.0.0", tableElement.XPathSelectElement(GraphicDataPath, Namespaces));

      //Load ModelInstances List
      LoadModelConnectorInstances(table, tableElement);
      //Load VariablesParameters List
      LoadVariablesParameters(table, tableElement);
    }
    
    /// <summary>
    /// Entries lacking either Name or DataType are skipped without error. Because SequenceId is
    /// taken from the count just before the add, skipped entries leave no gaps: the first kept
    /// entry gets 1, the next gets 2.
    /// </summary>
    private static void LoadVariablesParameters(ITable table, XElement tableElement)
    {
      var variableParameterElements = tableElement.XPathSelectElements(VariablesParametersPath, Namespaces);

      foreach (var variableParameterElement in variableParameterElements)
      {
        var varParameterName = variableParameterElement.XPathSelectElement(NamePath, Namespaces);
        var dataType = variableParameterElement.XPathSelectElement(VariableParameterDataTypePath, Namespaces);
        if (varParameterName != null && dataType != null)
        {
          table.TableVariableParameters.Add(new TableVariableParameter(varParameterName.Value, dataType.Value) { SequenceId = +table.TableVariableParameters.Count + 1 });
        }
      }
    }

    /// <summary>
    /// Instances without a Name are skipped. The others are numbered 1, 2, 3 in document order, the
    /// same way as the variable parameters.
    /// </summary>
    private static void LoadModelConnectorInstances(ITable table, XElement tableElement)
    {
      var modelElements = tableElement.XPathSelectElements(ModelInstancesPath, Namespaces);

      foreach (var modelElement in modelElements)
      {
        var name = modelElement.XPathSelectElement(NamePath, Namespaces);
        if (name != null)
        {
          table.TableModels.Add(new TableModel(name.Value) { SequenceId = + table.TableModels.Count + 1 });
        }
      }
    }
  }
}
