using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using NewCode;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Tables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using static SimCentral.Server.Shared.SimObject;

namespace NewCode
{


  /// <summary>
  /// A flowsheet table listing variables, parameters and models, with graphical key/value data and
  /// Excel/JSON export.
  /// </summary>
  [DebuggerDisplay("{Name} Table")]
  public partial class Table : ICanvasGraphicalObject, ISimObject, ITable
  {
    protected readonly ISimObject owner; //owner is Flowsheet
    public Dictionary<string, double> DoublesDictionary { get; } = new Dictionary<string, double>();
    public Dictionary<string, string> StringsDictionary { get; } = new Dictionary<string, string>();

    private Stream cachedExcelFileStream;

    /// <summary> Initializes a new instance of the <see cref="Table"/> class. </summary>
    /// <param name="owner">The owner flowsheet.</param>
    /// <param name="name">The name of a table.</param>
    public Table(IFlowsheet owner, string name)
    {
      // Runs before the rest of the constructor so the lists and the row layout default exist
      // first.
      Initialize();
      this.owner = owner;
      // The owner must be a Flowsheet; any other IFlowsheet throws an invalid cast.
      Simulation = ((Flowsheet)owner).Simulation;
      Name = name;
      // The id comes from the simulation counter, so each table built takes a new one.
      ObjectId = Simulation.GetNextObjectCount();
      ((ISimObject)Simulation).PrimaryKeyDictionary.AddWithoutCheckingTopObject(this);
    }

    /// <summary>
    /// Initialize some default values for this table.
    /// </summary>
    private void Initialize()
    {
      LayVariablesParametersAsRows = true;
      TableVariableParameters = new List<ITableVariableParameter>();
      TableModels = new List<ITableModel>();
    }

    public bool LayVariablesParametersAsRows { get; set; }

    public string Title { get; set; }

    public string ExcludedVariablesParametersForExcelReport { get; set; }

    public string TableRemovedRows { get; set; }

    public IList<ITableVariableParameter> TableVariableParameters { get; private set; }
    public IList<ITableModel> TableModels { get; private set; }

    public string TableDataJsonString { get; set; }

    public string Name { get; set; }
    public ISimulation Simulation { get; set; }

    public int SequenceId { get; set; }

    public ISimObject Owner => owner;

    public int Revision { get; set; }

    public long ObjectId { get; }

    public ItemTypes ItemType
    {
      get
      {
        return ItemTypes.ltTable;
      }
    }

    public string ItemTypeString
    {
      get
      {
        return "Table";
      }
    }

    public bool SystemGenerated { get; }

    /// <summary>
    /// Get table items for the table.
    /// </summary>
    /// <param name="itemType">The table item type.</param>
    public IList<ITableItem> GetTableItems(TableItemType itemType)
    {
      IList<ITableItem> tableItems;
      switch (itemType)
      {
        case TableItemType.TableModel:
          // Returns a copy, so adding to or removing from it leaves the table unchanged.
          tableItems = TableModels.ToList<ITableItem>();
          break;
        // Every item type other than TableModel refers to the variable and parameter list.
        default:
          tableItems = TableVariableParameters.ToList<ITableItem>();
          break;
      }

      return tableItems;
    }

    /// <summary>
    /// Remove the table item of type variable, parameter, or an integer parameter.
    /// </summary>
    /// <param name="tableItem">The table item (variable, parameter, or an integer parameter).</param>
    /// <param name="itemType">The table item type.</param>
    public void RemoveItem(ITableItem tableItem, TableItemType itemType)
    {
      switch (itemType)
      {
        case TableItemType.TableModel:
          TableModels.Remove((ITableModel)tableItem);
          break;
        default:
          TableVariableParameters.Remove((ITableVariableParameter)tableItem);
          break;
      }
    }

    public Dictionary<string, double> GetGraphicalDoubles()
    {
      return DoublesDictionary;
    }

    public Dictionary<string, string> GetGraphicalStrings()
    {
      return StringsDictionary;
    }

    public void SetGraphicalDoubles(Dictionary<string, double> graphicalDoubles)
    {
      // Only a non-empty update raises the revision; keys already present are overwritten and the
      // rest are kept.
      if (graphicalDoubles.Count > 0)
      {
        foreach (var doublePair in graphicalDoubles)
        {
          DoublesDictionary[doublePair.Key] = doublePair.Value;
        }

        Revision++;
      }
    }

    public void SetGraphicalStrings(Dictionary<string, string> graphicalStrings)
    {
      if (graphicalStrings.Count > 0)
      {
        foreach (var stringPair in graphicalStrings)
        {
          StringsDictionary[stringPair.Key] = stringPair.Value;
        }

        Revision++;
      }
    }
    /// <summary>
    /// Generates a Excel file for the current table.
    /// </summary>
    /// <returns>A Stream object containing the Excel workbook.</returns>
    public Stream GenerateExcelFile()
    {
      // clear out the old one if it already exists
      if (cachedExcelFileStream != null)
      {
        cachedExcelFileStream.Dispose();
        cachedExcelFileStream = null;
      }

      using (TableExcelGenerator generator = new TableExcelGenerator(this))
      {
        // The stream outlives the generator and stays cached on the table until the next call.
        cachedExcelFileStream = generator.GenerateTableExcel();
      }

      return cachedExcelFileStream;
    }

    /// <summary>
    /// Add a variable or parameter for the table.
    /// </summary>
    /// <param name="varParam">A string for variable or parameter name.</param>
    public void AddVariableParameter(string varParam)
    {
      TableManager.GetVariableParameter(this, varParam);
    }

    /// <summary>
    /// Remove the item if it is already in the removed rows property.
    /// </summary>
    /// <param name="varParamToBeRemoved">The variable or parameter to be removed.</param>
    public void RemoveItemFromTableRemovedRows(string varParamToBeRemoved)
    {
      if(!string.IsNullOrEmpty(TableRemovedRows))
      { 
        // Parse the variable or parameter from the removed rows.
        var removedVarParams = TableRemovedRows.Split(',').Select(p => p.Trim()).ToList();
        var removedvarParam = removedVarParams.FirstOrDefault(a => a.Equals(varParamToBeRemoved, StringComparison.OrdinalIgnoreCase));
        if (removedvarParam != null)
        {
          removedVarParams.Remove(removedvarParam);
          TableRemovedRows = string.Join(",", removedVarParams);
        }
      }
    }

    /// <summary>
    /// Generates a Json string for the Excel file.
    /// </summary>
    public void GenerateTableJsonString()
    {
      TableManager.GenerateTableJsonString(this);
    }

    /// <summary>
    /// Adds a new table to a flowsheet.
    /// </summary>
    /// <param name="fs">The flowsheet to contain the new table.</param>
    /// <param name="tableName">Name of the table.</param>
    /// <param name="position">The position on the flowsheet.</param>
    /// <returns></returns>
    public static ITable AddTable(IFlowsheet fs, string tableName, GraphicalProperties position)
    {
      // Null or empty names get a unique "Table"-based name from the flowsheet.
      if (string.IsNullOrEmpty(tableName))
      {
        tableName = fs.UniqueName("Table");
      }

      var newTable = new Table(fs, tableName);

      if (position != null)
      {
        GraphicalObject.SetGraphicalObjectData(position, newTable, 32, 32);
      }

      // Dictionary.Add throws when the name is already in use, and that happens after the table is
      // already registered in the simulation.
      fs.GraphicalObjectsDictionary.Add(newTable.Name, newTable);
      newTable.Revision++;
      return newTable;
    }

    public string GetName()
    {
      return Name;
    }

    /// <summary>
    /// Replaces every value, unlike SetGraphicalDoubles which merges, and leaves the revision
    /// unchanged.
    /// </summary>
    public void UpdateDoubles(Dictionary<string, double> dictionary)
    {
      DoublesDictionary.Clear();
      foreach (var value in dictionary)
      {
        DoublesDictionary[value.Key] = value.Value;
      }
    }

    public void UpdateStrings(Dictionary<string, string> dictionary)
    {
      StringsDictionary.Clear();
      foreach (var value in dictionary)
      {
        StringsDictionary[value.Key] = value.Value;
      }
    }

    public string GetSValue(string key)
    {
      // A missing key gives null here and 0 in GetDValue; ContainsDouble tells a real 0 from an
      // absent one.
      StringsDictionary.TryGetValue(key, out var value);
      return value;
    }

    public double GetDValue(string key)
    {
      DoublesDictionary.TryGetValue(key, out var value);
      return value;
    }

    public bool ContainsDouble(string key)
    {
      return DoublesDictionary.ContainsKey(key);
    }

    public void SetDValue(string key, double value)
    {
      DoublesDictionary[key] = value;
    }

    public void SetSValue(string key, string value)
    {
      StringsDictionary[key] = value;
    }

    public bool TryGetDoubleValue(string key, out double value)
    {
      return DoublesDictionary.TryGetValue(key, out value);
    }

          /// <summary> A table keeps no separate raw geometry: its doubles are the raw values. </summary>
          public Dictionary<string, double> DoublesDictionaryRaw => DoublesDictionary;

          public Point StartPoint { get; set; }

          public Point EndPoint { get; set; }

          public void SetGraphicalPositionSize(Dictionary<string, double> doubles, Dictionary<string, string> strings)
          {
            if (doubles != null)
            {
              foreach (var pair in doubles)
              {
                SetDValue(pair.Key, pair.Value);
              }
            }

            if (strings != null)
            {
              foreach (var pair in strings)
              {
                SetSValue(pair.Key, pair.Value);
              }
            }
          }

          public void UpdateStartAndEndPoints(IReadOnlyDictionary<string, double> myDoubles)
          {
            if (myDoubles.TryGetValue("StartPointPositionX", out var startX) |
                myDoubles.TryGetValue("StartPointPositionY", out var startY))
            {
              StartPoint = new Point { X = startX, Y = startY };
            }

            if (myDoubles.TryGetValue("EndPointPositionX", out var endX) |
                myDoubles.TryGetValue("EndPointPositionY", out var endY))
            {
              EndPoint = new Point { X = endX, Y = endY };
            }
          }
  }

}
