/*
 * Maintains a table that lists model instances of a flowsheet as columns and their variables and
 * parameters as rows, and renders it as a JSON grid of cells. Columns and rows are ordered by
 * SequenceId, and every insert, remove, move or auto-populate step keeps those ids renumbered
 * around the change. Row data types start as "-" and are resolved against the table's models; rows
 * that are still "-" are retried each time a model is added or renamed. Public mutators bump the
 * table's Revision after editing. GenerateTableJsonString reads the owning flowsheet to produce
 * values in display units and tooltips.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Tables
{
  using Ixvoto.Utilities;
  using Ixvoto.Utilities.Utilities;

  using Newtonsoft.Json;

  using NewCode;
  using SimCentral.Server.LibraryManagement.Interfaces;
  using SimCentral.Server.Shared;
  using SimCentral.Server.SimulationBuilding.Engineering.Models;
  using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
  using SimCentral.Server.SimulationBuilding.Engineering.Variables;
  using SimCentral.Server.SimulationBuilding.Interfaces;

  using System;
  using System.Collections.Generic;
  using System.ComponentModel.Composition;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Linq;
  using System.Text.RegularExpressions;
  using VariableData = NewCode.VariableData;
  using Flowsheet = NewCode.Flowsheet;

  /// <summary>The Table manager class.</summary>
  [Export(typeof(ITableManager))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class TableManager : ITableManager
  {
    /// <summary>
    /// Splits a dotted full name such as "FS.Pump1.Speed" into its path segments in GetName.
    /// </summary>
    private const Char Separator = '.';
    /// <summary>
    /// Matches names made only of word characters, so "Flow" matches and "Flow[In]" or "Sub.Flow"
    /// does not; exclusion lists use it to choose between exact matching and the subscript regex.
    /// </summary>
    private static readonly Regex RegexName = new Regex(@"^\w+$");
    /// <summary>
    /// Placeholder used both as the data type of a row whose type is not yet resolved and as the
    /// cell value when no value can be read.
    /// </summary>
    private const string DefaultCellValue = "-";

    /// <summary>
    /// Applies a map of object id to new SequenceId for one kind of item. Other items are not
    /// renumbered, so the caller must supply a consistent set of ids.
    /// </summary>
    public void UpdateTableItemSequenceId(ITable table, TableItemType itemType, Dictionary<long, Int32> dataForSequenceIdUpdate)
    {
      // Both arguments must be non-null, but an empty map is allowed and only bumps Revision.
      table.ThrowIfNullArgument(nameof(table), string.Empty);
      dataForSequenceIdUpdate.ThrowIfNullArgument(nameof(dataForSequenceIdUpdate), string.Empty);
      // Ids that match no item of the given type are skipped silently by the helper.
      UpdateTableItemsSequenceId(table, itemType, dataForSequenceIdUpdate);
      ((ISimObject)table).Revision++;
    }

    /// <summary>
    /// Renames a column or a row, chosen by tableItemType. First throws if tableItemId is not
    /// present.
    /// </summary>
    public void UpdateTableItem(ITable table, Int64 tableItemId, TableItemType tableItemType, string name)
    {
      table.ThrowIfNullArgument(nameof(table), string.Empty);

      if (tableItemType.Equals(TableItemType.TableModel))
      {
        // A renamed column may now resolve rows whose type is still "-", so they are patched
        // against this model right after the rename.
        ITableModel currentEditTableModel = table.TableModels.First(model => model.ObjectId.Equals(tableItemId));

        currentEditTableModel.Name = name;
        PatchDataTypeFromUpdatedModel(table, currentEditTableModel);
      }
      else
      {
        // A renamed row gets its type looked up from the new name across all named columns, and
        // falls back to "-" when nothing matches.
        ITableVariableParameter currentEditTableVariableParameter = table.TableVariableParameters.First(varParam => varParam.ObjectId.Equals(tableItemId));

        currentEditTableVariableParameter.DataType = GetDataType(table, name);
        currentEditTableVariableParameter.Name = name;
      }

      ((ISimObject)table).Revision++;
    }

    /// <summary>Updates the item sequence ids.</summary>
    /// <param name="table">The table.</param>
    /// <param name="itemType">Type of the table item.</param>
    /// <param name="dataForSequenceIdUpdate">The new sequence ids by object identifier.</param>
    private static void UpdateTableItemsSequenceId(ITable table, TableItemType itemType, Dictionary<long, Int32> dataForSequenceIdUpdate)
    {
      // Scans the current items once for each dictionary entry, so the cost grows with map size
      // times item count.
      foreach (KeyValuePair<long, Int32> item in dataForSequenceIdUpdate)
      {
        ITableItem modelItem = table.GetTableItems(itemType).FirstOrDefault(v => v.ObjectId.Equals(item.Key));
        if (modelItem != null)
        {
          modelItem.SequenceId = item.Value;
        }
      }
    }

    /// <summary>
    /// Fills the table with every instance of the given type from the owning flowsheet, sorted by
    /// name with an alphanumeric comparer, plus their favourite variables and parameters.
    /// </summary>
    public void AutoPopulateTable(ITable table, string typeName)
    {
      table.ThrowIfNullArgument(nameof(table), string.Empty);
      typeName.ThrowIfNullArgument(nameof(typeName), string.Empty);

      // GetInstances falls back to connectors of the type when no model instances exist.
      List<IModelBase> modelInstances = GetInstances(typeName, (IInternalFlowsheet)table.Owner);
      // When the instance list is null, the null-conditional leaves both this list and the
      // favourites null, and the Add helpers then do nothing.
      List<IModelBase> sortedModelInstances = modelInstances?.OrderBy(a => a.Name, new AlphaNumericStringComparer()).ToList();
      List<TableVariableParameter> favourites = GetFavorites(sortedModelInstances);

      // Remembers where the new columns start so that only the freshly added models are used to
      // resolve "-" row types.
      int lastIndex = table.TableModels.Count;

      AddInstances(table, sortedModelInstances);
      AddFavorites(table, favourites);

      bool varParamFixed = true;
      // The patch helper returns true while at least one row is still "-". The loop therefore
      // continues only while unresolved rows remain, and stops at the first new model after which
      // all rows have a type.
      for (int i = lastIndex; i < table.TableModels.Count && varParamFixed; i++)
      {
        varParamFixed = PatchDataTypeFromUpdatedModel(table, table.TableModels[i]);
      }

      ((ISimObject)table).Revision++;
    }

    /// <summary>
    /// Returns model instances of the type. If there are none, it returns the flowsheet's
    /// connectors of that type instead, so a connector type name also populates the table.
    /// </summary>
    private static List<IModelBase> GetInstances(string typeName, IInternalFlowsheet flowsheet)
    {
      List<IModelBase> result = flowsheet.GetInstancesOfType(typeName);

      if (result.Count == 0)
      {
        result = flowsheet.GetConnectors(typeName);
      }

      return result;
    }

    /// <summary>
    /// Adds one named child of the owning flowsheet as a column with its favourites. An unknown
    /// name returns before any change, including the Revision bump.
    /// </summary>
    public void AddInstance(ITable table, string instanceName)
    {
      table.ThrowIfNullArgument(nameof(table), string.Empty);
      instanceName.ThrowIfNullArgument(nameof(instanceName), string.Empty);

      ISimObject instance = ((IInternalFlowsheet)table.Owner).GetChildByName(instanceName);
      if (instance == null)
      {
        return;
      }

      List<TableVariableParameter> favourites = new List<TableVariableParameter>();

      // The child is cast to IModelBase without a check, so the name must refer to a model or
      // connector.
      IModelBase sortedModelInstances = (IModelBase)instance;
      GetFavorites(favourites, sortedModelInstances);

      AddInstances(table, new List<IModelBase> { sortedModelInstances });
      AddFavorites(table, favourites);

      // Uses the last column as the one to resolve "-" rows against, which is the column
      // AddInstances appends when the name is new.
      ITableModel tableModel = table.TableModels[^1];
      PatchDataTypeFromUpdatedModel(table, tableModel);
      ((ISimObject)table).Revision++;
    }

    /// <summary>
    /// Inserts an empty placeholder column or row directly after the item whose object id is given
    /// as a string.
    /// </summary>
    public void InsertTableItem(ITable table, string insertAfterObjectId, TableItemType tableItemType)
    {
      table.ThrowIfNullArgument(nameof(table), string.Empty);
      insertAfterObjectId.ThrowIfNullArgument(nameof(insertAfterObjectId), string.Empty);

      IList<ITableItem> tableItems = table.GetTableItems(tableItemType);
      // An id that does not parse or is not found yields 0, so the new item is placed at
      // SequenceId 1.
      int currentSequenceId = GetCurrentSequenceId(insertAfterObjectId, tableItems);

      // Selects the items whose SequenceId is greater than the anchor's so that they move down by
      // one. For example, with ids 1,2,3 and an anchor at 2, the new item takes 3 and the old 3
      // becomes 4.
      IEnumerable<ITableItem> tableItemsForSequenceUpdate = tableItems.Where(a => a.SequenceId > currentSequenceId);

      // Adding new table item
      InsertItem(table, currentSequenceId + 1, tableItemType);

      // Updating sequenceId of the other table items
      foreach (ITableItem item in tableItemsForSequenceUpdate)
      {
        item.SequenceId++;
      }

      ((ISimObject)table).Revision++;
    }

    /// <summary>Inserts an item to the table.</summary>
    /// <param name="table">The table.</param>
    /// <param name="insertAt">The sequence id of the new item.</param>
    /// <param name="tableItemType">Type of the table item.</param>
    private static void InsertItem(ITable table, int insertAt, TableItemType tableItemType)
    {
      // The new column has an empty name, and the filter used for type lookups skips empty-named
      // columns. The new row has an empty name and so gets the "-" type.
      if (tableItemType == TableItemType.TableModel)
      {
        table.TableModels.Add(new TableModel(string.Empty) { SequenceId = insertAt });
      }
      else
      {
        table.TableVariableParameters.Add(
          new TableVariableParameter(string.Empty, GetDataType(table, string.Empty))
          { SequenceId = insertAt });
      }
    }

    /// <summary>Gets the current sequence identifier.</summary>
    /// <param name="insertAfterObjectId">The insert after object identifier.</param>
    /// <param name="tableItems">The table items.</param>
    /// <returns>Returns current sequence id of table item.</returns>
    private static int GetCurrentSequenceId(string insertAfterObjectId, IList<ITableItem> tableItems)
    {
      // Resolves the anchor's SequenceId, and returns 0 when the string is not a number or matches
      // no item of the given type.
      long currentObjectId;
      int currentSequenceId = 0;
      if (long.TryParse(insertAfterObjectId, out currentObjectId))
      {
        ITableItem currentModelItem = tableItems.FirstOrDefault(a => a.ObjectId == currentObjectId);
        if (currentModelItem != null)
        {
          currentSequenceId = currentModelItem.SequenceId;
        }
      }

      return currentSequenceId;
    }

    /// <summary> Removes the instance. </summary>
    /// <param name="table">The table.</param>
    /// <param name="removeModelObjectIds">List of item object ids.</param>
    /// <param name="tableItemType">The table item type.</param>
    public void RemoveInstance(ITable table, string removeModelObjectIds, TableItemType tableItemType)
    {
      // Accepts a comma-separated list such as "12,15". Tokens that do not parse as long are
      // ignored.
      table.ThrowIfNullArgument(nameof(table), string.Empty);
      removeModelObjectIds.ThrowIfNullArgument(nameof(removeModelObjectIds), string.Empty);

      foreach (string modelObjId in removeModelObjectIds.Split(','))
      {
        if (long.TryParse(modelObjId, out long parseObjId))
        {
          ITableItem tableItem = RemoveTableItem(table, parseObjId, tableItemType);
          if (tableItem != null && tableItemType == TableItemType.TableVariableParameter)
          {
            // Names of removed rows are appended to the comma-separated TableRemovedRows, for
            // example "Flow" then "Flow,Temp", which later drives row removal during JSON
            // generation.
            table.TableRemovedRows = string.IsNullOrEmpty(table.TableRemovedRows) ? tableItem.Name : $"{table.TableRemovedRows},{tableItem.Name}";
          }
        }
      }

      ((ISimObject)table).Revision++;
    }

    /// <summary>Removes the model instance.</summary>
    /// <param name="table">The table.</param>
    /// <param name="removeModelObjectId">The remove model object id.</param>
    /// <param name="tableItemType">Type of the table item.</param>
    /// <returns>ModelItem to be removed.</returns>
    private static ITableItem RemoveTableItem(ITable table, Int64 removeModelObjectId, TableItemType tableItemType)
    {
      // Removes the item and closes the gap it leaves. With ids 1,2,3,4, removing 2 turns the
      // items that had 3 and 4 into 2 and 3. Returns null when no item of that type has the id.
      IList<ITableItem> tableItems = table.GetTableItems(tableItemType);
      ITableItem tableItem = tableItems.FirstOrDefault(a => a.ObjectId == removeModelObjectId);

      if (tableItem != null)
      {
        table.RemoveItem(tableItem, tableItemType);

        // update the sequence id for all the items after to removeModelObjectId
        foreach (var model in tableItems.Where(model => model.SequenceId > tableItem.SequenceId))
        {
          model.SequenceId--;
        }
      }

      return tableItem;
    }

    // Update SequenceId of favorites
    private static void AddFavorites(ITable table, List<TableVariableParameter> favorites)
    {
      // Null or empty favourites are a no-op, which covers GetFavorites returning null for an
      // empty instance list.
      if (favorites == null || favorites.Count <= 0)
      {
        return;
      }

      // Skips favourites that already exist as rows. Each remaining one is placed next to related
      // rows before being added, so related entries stay grouped.
      foreach (TableVariableParameter tableVariableParameter in GetUniqueVarParamList(table, favorites))
      {
        string elementName = string.Empty;

        // When the parser reports no element part, the name is treated as a scalar. Otherwise the
        // ref output elementName serves as the base name for matching existing array rows.
        if (string.IsNullOrEmpty(SimObjectNameParser.GetElementName(tableVariableParameter.Name, ref elementName)))
        {
          UpdateSequenceIdForScalar(table, tableVariableParameter);
        }
        else
        {
          UpdateTheSequenceIdForVector(table, tableVariableParameter, elementName);
        }

        // Added after its SequenceId is computed, so the new row is never among the rows shifted
        // by the placement helpers.
        table.TableVariableParameters.Add(tableVariableParameter);
      }
    }

    /// <summary>
    /// Appends at the end: one past the highest row SequenceId, or 1 for an empty row list.
    /// </summary>
    private static void UpdateSequenceId(ITable table, ITableVariableParameter item)
    {
      item.SequenceId = table.TableVariableParameters.Any()
          ? table.TableVariableParameters.Max(a => a.SequenceId) + 1 : 1;
    }

    /// <summary>
    /// Finds the latest row with the same name, case-insensitive, to place the new row right after
    /// it.
    /// </summary>
    private static void UpdateSequenceIdForScalar(ITable table, ITableVariableParameter tableVariableParameter)
    {
      var lastMatchingItem = table.TableVariableParameters.OrderByDescending(a => a.SequenceId)
        .FirstOrDefault(a => a.Name.Equals(tableVariableParameter.Name, StringComparison.OrdinalIgnoreCase));
      UpdateTheSequenceIdForNewTableItem(table, tableVariableParameter, lastMatchingItem);
    }

    private static void UpdateTheSequenceIdForVector(ITable table, ITableVariableParameter tableVariableParameter, string name)
    {
      // Finds the latest row whose name starts with the base name followed by "[", so a new
      // element such as "Flow[B]" lands after an existing "Flow[A]".
      ITableVariableParameter lastMatchingItem = table.TableVariableParameters.OrderByDescending(a => a.SequenceId).FirstOrDefault(a => a.Name.StartsWith(name + "[", StringComparison.OrdinalIgnoreCase));
      UpdateTheSequenceIdForNewTableItem(table, tableVariableParameter, lastMatchingItem);
    }

    /// <summary>
    /// With a match, the new row takes the match's id + 1 and every later row shifts by one. For
    /// example, rows A=1, Flow[A]=2, C=3 plus a new Flow[B] give Flow[B]=3 and C=4. Without a
    /// match, the row is appended at the end.
    /// </summary>
    private static void UpdateTheSequenceIdForNewTableItem(ITable table, ITableVariableParameter tableVariableParameter, ITableVariableParameter lastMatchingItem)
    {
      if (lastMatchingItem != null)
      {
        tableVariableParameter.SequenceId = lastMatchingItem.SequenceId + 1;
        IEnumerable<ITableVariableParameter> tableVariableParametersToUpdate = table.TableVariableParameters.Where(a => a.SequenceId > lastMatchingItem.SequenceId);
        UpdateSequenceIdsForRemainingVariableParameterItems(tableVariableParametersToUpdate);
      }
      else
      {
        UpdateSequenceId(table, tableVariableParameter);
      }
    }

    private static void UpdateSequenceIdsForRemainingVariableParameterItems(IEnumerable<ITableVariableParameter> tableVariableParameters)
    {
      foreach (ITableVariableParameter tableVariableParameter in tableVariableParameters)
      {
        tableVariableParameter.SequenceId++;
      }
    }

    private static IEnumerable<TableVariableParameter> GetUniqueVarParamList(ITable table, List<TableVariableParameter> favorites)
    {
      // Keeps only favourites that do not already match an existing row, by name and compatible
      // type.
      return from newVarParam in favorites let match = TableVarParametersNewName(table, newVarParam) where !match select newVarParam;
    }

    private static bool TableVarParametersNewName(ITable table, TableVariableParameter newVarParam)
    {
      return table.TableVariableParameters.Any(existingVarParam => IsMatchingTableVariableParameter(existingVarParam, newVarParam));
    }

    private static bool IsMatchingTableVariableParameter(ITableVariableParameter existingVarParam, TableVariableParameter newVarParam)
    {
      // Names compare case-insensitively. A type matches when equal, ignoring case, or when the
      // existing row is still "-", so an unresolved row blocks a favourite of the same name.
      return existingVarParam.Name.Equals(newVarParam.Name, StringComparison.OrdinalIgnoreCase)
             && (existingVarParam.DataType.Equals(newVarParam.DataType, StringComparison.OrdinalIgnoreCase)
                 || existingVarParam.DataType.Equals(DefaultCellValue, StringComparison.Ordinal));
    }

    /// <summary>
    /// Appends one column per instance whose name is not already a column, keeping the order of the
    /// given list.
    /// </summary>
    private static void AddInstances(ITable table, IList<IModelBase> instances)
    {
      if (instances == null || instances.Count <= 0)
      {
        return;
      }

      foreach (IModelBase model in GetUniqueModelsList(table, instances))
      {
        TableAdd(table, model);
      }
    }

    private static void TableAdd(ITable table, IModelBase model)
    {
      // Uses count + 1 as the new SequenceId, which assumes column ids run 1..n without gaps.
      table.TableModels.Add(new TableModel(model.Name) { SequenceId = table.TableModels.Count + 1 });
    }

    private static IEnumerable<IModelBase> GetUniqueModelsList(ITable table, IList<IModelBase> instances)
    {
      // Filters out instances whose name equals an existing column name, ignoring case.
      return from newModel in instances select new { newModel, match = AnyNewModel(table, newModel) } into a where !a.match select a.newModel;
    }

    private static bool AnyNewModel(ITable table, IModelBase newModel)
    {
      return table.TableModels.Any(a => a.Name.Equals(newModel.Name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary> Gets the favorites. </summary>
    /// <param name="instances">The instances.</param>
    /// <returns>The favorites table variable parameter.</returns>
    private static List<TableVariableParameter> GetFavorites(IList<IModelBase> instances)
    {

      // Returns null rather than an empty list for no instances. Callers pass the null on to
      // AddFavorites, which treats it as empty.
      if (instances == null || instances.Count == 0)
      {
        return null;
      }

      List<TableVariableParameter> favorites = [];

      foreach (IModelBase instance in instances)
      {
        GetFavorites(favorites, instance);
      }

      return favorites;
    }

    /// <summary>
    /// Collects parameters before variables for one instance, each walking the instance and then
    /// its visible submodels recursively, so all parameters of a subtree precede its variables.
    /// </summary>
    private static void GetFavorites(List<TableVariableParameter> favorites, IModelBase instance)
    {
      AddFavoriteParameters(ref favorites, instance);
      AddFavoriteVariables(ref favorites, instance);
    }

    private static void AddFavoriteParameters(ref List<TableVariableParameter> favorites, IModelBase model)
    {
      AddFavoriteParametersFromModel(favorites, model);
      AddFavoriteParametersModel(ref favorites, GetTableSubmodels(model));
    }

    /// <summary>
    /// Lists the non-hidden array elements of each submodel slot, with slots ordered by type
    /// SequenceId. A model with no kernel yields an empty sequence.
    /// </summary>
    private static IEnumerable<IModelBase> GetTableSubmodels(IModelBase model)
    {
      ModelKernel modelKernel = model.GetModelKernel();
      return modelKernel == null
        ? []
        : modelKernel.Models.OrderBy(a => a.Type.SequenceId).Where(m => m.Arr.Element != null)
        .SelectMany(m => m.Arr.Element.Where(m2 => m2?.IsHiddenModel == false));
    }

    private static void AddFavoriteParametersModel(ref List<TableVariableParameter> favorites, IEnumerable<IModelBase> models)
    {
      foreach (IModelBase model in models)
      {
        AddFavoriteParameters(ref favorites, model);
      }
    }

    private static void AddFavoriteParametersFromModel(List<TableVariableParameter> favorites, IModelBase instance)
    {
      ModelKernel modelKernel = instance.GetModelKernel();
      if (modelKernel == null)
      {
        return;
      }

      string modelFullName = modelKernel.GetSubmodelFullName();

      // Favourite parameters only. OrderByDescending on a bool puts scalars (true) before arrays.
      foreach (IInternalParameterInstance favoriteParameter in modelKernel.Parameters.Where(a => a.IsFavorite).OrderByDescending(a => a.IsScalar))
      {
        if (favoriteParameter.IsScalar)
        {
          // The first path segment of the full name is dropped by GetName, so rows are named
          // relative to the instance's container.
          string name = GetName($"{modelFullName}.{favoriteParameter.Name}", instance);
          if (!IsVariableParameterAlreadyExist(favorites, name, favoriteParameter.ParameterType))
          {
            favorites.Add(new TableVariableParameter(name, favoriteParameter.ParameterType));
          }
        }
        else if (!favoriteParameter.IsArrayParameterWithNoElements)
        {
          FavoritesAdd(favorites, modelKernel, favoriteParameter, modelFullName);
        }
      }
    }

    /// <summary>
    /// Adds one row per array element, named "Param[component]". ArraySize elements are enumerated,
    /// and duplicates by name and type are skipped.
    /// </summary>
    private static void FavoritesAdd(List<TableVariableParameter> favorites, ModelKernel instance, IParameterInstance parameter, string modelFullName)
    {
      int totalArraySize = parameter.ArraySize; // For 2nd dimensional (totalArraySize * totalArraySize) array of parameter
      for (int j = 0; j < totalArraySize; j++)
      {
        string arrayParaName = parameter.Name + "[" + parameter.GetElementComponentName(j) + "]";
        string p = GetName($"{modelFullName}.{arrayParaName}", instance);
        if (!IsVariableParameterAlreadyExist(favorites, p, parameter.ParameterType))
        {
          favorites.Add(new TableVariableParameter(p, parameter.ParameterType));
        }
      }
    }

    private static void AddFavoriteVariables(ref List<TableVariableParameter> favorites, IModelBase model)
    {
      AddVariablesForModel(ref favorites, model);
      AddFavoriteVariablesModel(ref favorites, GetTableSubmodels(model));
    }

    private static void AddFavoriteVariablesModel(ref List<TableVariableParameter> favorites, IEnumerable<IModelBase> models)
    {
      foreach (IModelBase model in models)
      {
        AddFavoriteVariables(ref favorites, model);
      }
    }

    private static void AddVariablesForModel(ref List<TableVariableParameter> favorites, IModelBase instance)
    {
      ModelKernel modelKernel = instance.GetModelKernel();
      if (modelKernel == null)
      {
        return;
      }

      string modelFullName = modelKernel.GetSubmodelFullName();
      // Only variables with type metadata are used, ordered by that type's SequenceId. A null
      // variable array gives length 0 below.
      Variable[] variables = modelKernel.Variables.A?.Where(v => v.LmVariableType is not null).OrderBy(v => v.LmVariableType.SequenceId).ToArray();

      // Indexing is bounded by the filtered array length.
      for (int i = 0; i < (variables?.Length ?? 0); i++)
      {
        // Taken by ref so the array-element helper works on the same Variable value without a
        // copy.
        ref Variable variable = ref variables[i];
        if (variable.IsFavorite)
        {
          // A variable counts as scalar here only when it is scalar and its type has no Dimension.
          // Otherwise it is expanded into element rows unless it has no elements.
          if (variable.IsScalar && string.IsNullOrEmpty(variable.LmVariableType.Dimension))
          {
            string name = GetName($"{modelFullName}.{variable.Name}", instance);
            if (!IsVariableParameterAlreadyExist(favorites, name, variable.VarType))
            {
              favorites.Add(new TableVariableParameter(name, variable.VarType));
            }
          }
          else if (!variable.IsArrayVariableWithNoElements)
          {
            AddFavoriteVariables(favorites, modelKernel, ref variable, modelFullName);
          }
        }
      }
    }

    /// <summary>
    /// For a port connector it keeps only the last segment, so "FS.Conn.Flow" gives "Flow".
    /// Otherwise it drops the first segment and its dot, so "FS.Pump1.Speed" gives "Pump1.Speed".
    /// </summary>
    private static string GetName(string fullName, IModelBase instance)
    {
      string[] strArr = fullName.Split(Separator);
      return instance is IPortConnector ? strArr[^1] : fullName[(strArr[0].Length + 1)..];
    }

    /// <summary>
    /// Adds one row per entry of the variable's data array, using the element names produced by
    /// VariableSvc.
    /// </summary>
    private static void AddFavoriteVariables(List<TableVariableParameter> favorites, ModelKernel m, ref Variable variable, string modelFullName)
    {
      VariableData[] variableDataArray = variable.GetVariableDataArray();

      for (int i = 0; i < variableDataArray.Length; i++)
      {
        string varArrElementName = VariableSvc.GetElementName(ref variable, m, i);
        string name = GetName($"{modelFullName}.{varArrElementName}", m);
        if (!IsVariableParameterAlreadyExist(favorites, name, variable.VarType))
        {
          favorites.Add(new TableVariableParameter(name, variable.VarType));
        }
      }
    }

    private static bool IsVariableParameterAlreadyExist(List<TableVariableParameter> favorites, string varParamName, string varParamType)
    {
      // Prevents duplicate favourites: the name and type must both match, ignoring case.
      return favorites.Exists(a => a.Name.Equals(varParamName, StringComparison.OrdinalIgnoreCase) && a.DataType.Equals(varParamType, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Writes values typed in the grid back to the simulation. Names and values are both
    /// comma-separated and paired by position, so "A,B" with "1,2" sets A to 1 and B to 2; the
    /// value list needs at least as many entries as the name list.
    /// </summary>
    public void UpdateTableModelVariableOrParameter(ITable table, string VariableParamName, string value, ISimulationInternal simulation)
    {
      table.ThrowIfNullArgument(nameof(table), string.Empty);

      IEnumerable<string> variables = VariableParamName.SplitComma();
      IEnumerable<string> values = value.SplitComma();
      int valueIndex = 0;
      foreach (string simObjectName in variables)
      {
        ProcessValueUpdate(simObjectName, values.ElementAt(valueIndex), simulation, table);
        valueIndex++;
      }
    }

    /// <summary>
    /// Builds the grid: a header row 0 with "Name", "Units" and one column per model, then one row
    /// per remaining variable or parameter. The result is serialised into TableDataJsonString.
    /// </summary>
    public static void GenerateTableJsonString(ITable table)
    {
      JsonUtil json = new JsonUtil();

      // Both lists are ordered by SequenceId, so position i in the instance list corresponds to
      // column i in the table models. A missing instance stays as a null entry.
      IList<IModelBase> modelInstances = GetTableModelInstances(table);
      IList<ITableModel> tableModels = GetOrderedTableModels(table).ToList();

      // Deletes the rows named in TableRemovedRows from the table itself, then returns the
      // remaining rows in sequence order.
      IList<ITableVariableParameter> variableParameters = RemoveTableVariableParameters(table, table.TableRemovedRows);

      TableAggregateData tableAggregateData = new()
      {
        Rows = { AddColumnHeaders(new Row { RowIndex = 0 }, tableModels, modelInstances) }
      };

      tableAggregateData = PopulateTableData(tableAggregateData, tableModels, modelInstances, variableParameters);

      table.TableDataJsonString = json.GetJsonString(tableAggregateData);

      // Local methods
      Row AddColumnHeaders(Row row, IList<ITableModel> tableModels, IList<IModelBase> modelInstances)
      {
        // Starts at 0 on the fresh row. After the two fixed headers nextIndex is 2, so nextIndex -
        // 2 maps each model to its table model: the first model reads tableModels[0].
        int nextIndex = row.Cells.Count;
        row.Cells.Add(new Cell { ColumnIndex = nextIndex++, Value = "Name", IsReadOnly = true });
        row.Cells.Add(new Cell { ColumnIndex = nextIndex++, Value = "Units", IsReadOnly = true });

        // The Select runs lazily inside AddRange, which lets the lambda advance the captured
        // nextIndex cell by cell.
        row.Cells.AddRange(modelInstances.Select(modelInstance => new Cell
        {
          CellId = tableModels[nextIndex - 2].ObjectId,
          Value = tableModels[nextIndex - 2].Name,
          ColumnIndex = nextIndex++,
          IsReadOnly = false,
          Tooltip = GetModelDescriptionWithType(modelInstance)
        }));

        return row;
      }

      TableAggregateData PopulateTableData(TableAggregateData tableAggregateData, IList<ITableModel> tableModels, IList<IModelBase> modelInstances, IList<ITableVariableParameter> variableParameters)
      {
        for (int variableParameterIndex = 0; variableParameterIndex < variableParameters.Count; variableParameterIndex++)
        {
          // Row index continues after the header, so the first data row is 1.
          Row tableRow = new()
          {
            RowIndex = tableAggregateData.Rows.Count,
            Cells = new List<Cell>(modelInstances.Count + 2)
          };

          int nextColumnIndex = 0;
          tableRow.Cells.Add(new Cell { CellId = variableParameters[variableParameterIndex].ObjectId, ColumnIndex = nextColumnIndex++, Value = variableParameters[variableParameterIndex].Name, IsReadOnly = false }); // Name Column
          // Casts the table to NewCode.Table to reach its Simulation, so this path requires that
          // concrete type.
          tableRow.Cells.Add(new Cell { ColumnIndex = nextColumnIndex++, Value = GetDisplayUnits(variableParameters[variableParameterIndex], ((NewCode.Table)table).Simulation), IsReadOnly = true }); // Variable/Parameter Units

          for (int modelIndex = 0; modelIndex < tableModels.Count; modelIndex++)
          {
            string tableModelName = tableModels[modelIndex].Name;
            // Reads the value from the instance at the same position. A null instance yields "-"
            // and an empty tooltip.
            object currentValue = GetVariableParameterValue(table, modelInstances[modelIndex], variableParameters[variableParameterIndex].Name, variableParameters[variableParameterIndex].DataType, modelIndex, tableModelName, out string description);

            Cell valueCell = new()
            {
              CellId = $"{((Flowsheet)table.Owner).Model.OriginalFullName}.{tableModelName}.{variableParameters[variableParameterIndex].Name}",
              ColumnIndex = nextColumnIndex++,
              IsNumericType = IsNumericType(variableParameters[variableParameterIndex]),
              IsReadOnly = false,
              Value = currentValue.ToString(),
              Tooltip = description
            };

            tableRow.Cells.Add(valueCell);
          }

          tableAggregateData.Rows.Add(tableRow);
        }

        return tableAggregateData;
      }
    }

    private static string GetDisplayUnits(ITableVariableParameter variableParameter, Engineering.Simulations.ISimulation simulation)
    {
      // Unresolved rows show "-" as units instead of asking the unit system about the placeholder
      // type.
      return variableParameter.DataType.Equals(DefaultCellValue, StringComparison.Ordinal) ? DefaultCellValue : GetDisplayUnits(variableParameter.DataType, simulation);
    }

    private static string GetDisplayUnits(string varType, Engineering.Simulations.ISimulation simulation)
    {
      // Under the slate named "No Slate" the type's internal units are shown; otherwise the units
      // come from the current slate.
      return simulation.CurrentSlateName == "No Slate" ? SystemVariableTypes.GetInternalUnits(varType) : simulation.GetDisplayUnitsFromSlate(varType);
    }

    // Only certain types of variable/parameters are numeric
    private static bool IsNumericType(ITableVariableParameter variableParameter)
    {
      // Any type other than these five names, compared case-sensitively, is flagged numeric,
      // including "-".
      return !variableParameter.DataType.Equals("String", StringComparison.Ordinal)
        && !variableParameter.DataType.Equals("Fluid Type", StringComparison.Ordinal)
        && !variableParameter.DataType.Equals("Enumeration", StringComparison.Ordinal)
        && !variableParameter.DataType.Equals("Curve Type", StringComparison.Ordinal)
        && !variableParameter.DataType.Equals("Model Type", StringComparison.Ordinal);
    }

    private static void ProcessValueUpdate(string simObjectName, string value, ISimulationInternal simulation, ITable table)
    {
      // Getting the required data to fetch the details from simulation
      IInternalFlowsheet mainFlowsheet = simulation.MainFlowsheet();
      string elementName;
      // Strips the simulation and main flowsheet names to get a name relative to the main
      // flowsheet, and returns any array subscript through elementName.
      string relativeVarParName = simObjectName.GetArrayElementAndVarParamName(simulation.Name, mainFlowsheet.Name, out elementName);

      // 1. Check if the named object exists from simulation
      IParameterInstance param = mainFlowsheet.FindParameter(relativeVarParName);
      if (param != null)
      {
        // An empty entry resets the parameter to its default value.
        if (string.IsNullOrEmpty(value))
        {
          value = param.DefaultValue.ToString();
        }

        // Convert value to internal unit
        if (param.LmParameterDataType == LmParameterDataType.Double
          && !string.IsNullOrEmpty(param.DisplayUnits)
          && !string.IsNullOrEmpty(param.InternalUnit))
        {
          double convertedResult = UomConverter.Convert(param.DisplayUnits, param.InternalUnit, value.ConvertType<double>(), param.ParameterType);
          value = convertedResult.ToString(CultureInfo.InvariantCulture);
        }

        // Set the value for the matching parameter
        ParameterHelpers.UpdateParameterValue(value, param, elementName, simulation, false);
      }
      else
      {
        // 2. Check if it is a variable in the simulation
        IVariableInstance variable = mainFlowsheet.FindVariable(relativeVarParName);
        if (variable != null)
        {
          if (string.IsNullOrEmpty(value))
          {
            value = variable.DefaultValue.ConvertType<string>();
          }

          // The table's display units for the variable type decide whether a conversion happens.
          string displayUnits = table.GetDisplayUnits(variable.VarType);

          // Convert value to internal unit
          if (!string.IsNullOrEmpty(displayUnits) && !string.IsNullOrEmpty(variable.InternalUnit))
          {
            double convertedResult = UomConverter.Convert(variable.DisplayUnits, displayUnits, value.ConvertType<double>(), variable.VarType);
            value = convertedResult.ToString(CultureInfo.InvariantCulture);
          }

          VariableHelpers.UpdateVariableValue(relativeVarParName, value, elementName, simulation);
        }
      }
    }

    /// <summary>Gets the type of the dat.</summary>
    /// <param name="table">The table.</param>
    /// <param name="variableName">Name of the variable.</param>
    /// <returns>Returns the default cell value if there is no variable name or no matching type.</returns>
    private static string GetDataType(ITable table, string variableName)
    {
      // An empty name stays "-", which is how placeholder rows from InsertItem get their type.
      if (string.IsNullOrEmpty(variableName))
      {
        return DefaultCellValue;
      }

      GetValidTableModels(table, out IInternalFlowsheet flowsheet, out IEnumerable<ITableModel> tableModels);
      // Tries each named column in the order returned by TableModels. The first non-empty type
      // wins, and "-" is returned when no column resolves the name.
      foreach (ITableModel tableModel in tableModels)
      {
        string dataType = GetDataTypeForModel(variableName, tableModel, flowsheet);
        if (dataType.Length > 0)
        {
          return dataType;
        }
      }

      return DefaultCellValue;
    }

    // Add VariableParameter rows to table
    public static void GetVariableParameter(ITable table, string variableName)
    {
      GetValidTableModels(table, out IInternalFlowsheet flowsheet, out IEnumerable<ITableModel> tableModels);

      foreach (ITableModel tableModel in tableModels)
      {
        List<string> elementsList = new();
        IModelBase modelInstance = GetModelInstance(flowsheet, tableModel.Name) as IModelBase; // Particular modeltag instance from tabe
        if (modelInstance != null && CheckExistanceOfChildAndReturnDataType(variableName, flowsheet, modelInstance.GetSubmodelFullName(), out string type, elementsList))
        {
          // An array that has the name but no resolved element type gets "-".
          string dType = type.Length > 0 ? type : DefaultCellValue;
          if (elementsList.Count > 0)
          {
            foreach (string varParName in elementsList)
            {
              AddNewTableVariableParameter(table, varParName, dType);
            }
          }
          else
          {
            AddNewTableVariableParameter(table, variableName, dType);
          }
        }
      }
    }

    /// <summary>
    /// Appends at max SequenceId + 1, or 1 for an empty list, unless a row with the same name
    /// (ignoring case) exists.
    /// </summary>
    private static void AddNewTableVariableParameter(ITable table, string variableName, string dType)
    {
      if (table.TableVariableParameters.Any(a => a.Name.Equals(variableName, StringComparison.OrdinalIgnoreCase)))
      {
        return;
      }

      TableVariableParameter tableVariableParameter = new(variableName, dType);
      int sequenceId = table.TableVariableParameters.Any() ? table.TableVariableParameters.Max(a => a.SequenceId) : 0;
      tableVariableParameter.SequenceId = sequenceId + 1;
      table.TableVariableParameters.Add(tableVariableParameter);
    }

    private static void GetValidTableModels(ITable table, out IInternalFlowsheet flowsheet, out IEnumerable<ITableModel> tableModels)
    {
      flowsheet = (IInternalFlowsheet)table.Owner;
      // Columns with empty names are placeholders from InsertTableItem and are excluded from every
      // type lookup.
      tableModels = table.TableModels.Where(model => !string.IsNullOrEmpty(model.Name));
    }

    /// <summary>Gets the type of the dat.</summary>
    /// <param name="variableName">Name of the variable.</param>
    /// <param name="tableModel">The table model.</param>
    /// <param name="flowsheet">The flow sheet.</param>
    /// <returns>Returns string.empty if the type is not Valid.</returns>
    private static string GetDataTypeForModel(string variableName, ITableModel tableModel, IInternalFlowsheet flowsheet)
    {
      string modelName = tableModel.Name;

      // Moves a dotted prefix of the row name into the model path. Column "P1" with row "Sub.Flow"
      // gives model "P1.Sub" and name "Flow", and the lookup is on "P1.Sub.Flow".
      int lastIndex = variableName.LastIndexOf('.');
      if (lastIndex != -1)
      {
        modelName = $"{modelName}.{variableName.Substring(0, lastIndex)}";
        variableName = variableName.Substring(lastIndex + 1);
      }

      // 1. Check if the variable start with the combination of table model and any child in the simulation
      if (!CheckExistanceOfChildAndReturnDataType(variableName, flowsheet, modelName, out string dataType))
      {
        return string.Empty;
      }

      return dataType;
    }

    /// <summary>To check existance of child and return type.</summary>
    /// <param name="variableName">The variable name.</param>
    /// <param name="flowsheet">The flowsheet.</param>
    /// <param name="modelName">The model name.</param>
    /// <param name="dataType">The type.</param>
    /// <returns>Returns true if the child exist.</returns>
    private static bool CheckExistanceOfChildAndReturnDataType(
      string variableName,
      IInternalFlowsheet flowsheet,
      string modelName,
      out string dataType,
      List<string> elementsList = null)
    {
      // Resolution order: a parameter by full name first, then a variable. Returns true when the
      // object exists, even if dataType stays empty.
      dataType = string.Empty;
      bool valid = false;

      // Check if the variable start with the combination of table model and any child in the simulation
      string varFullName = string.Join(".", modelName, variableName);

      // Check if the named variable in the table row is the parameter
      IParameterInstance param = flowsheet.FindParameter(varFullName);
      if (param != null)
      {
        // A scalar parameter resolves directly to its ParameterType.
        if (param.IsScalar)
        {
          valid = true;
          dataType = param.ParameterType;
        }
        else
        {
          valid = true;
          string arrParamName = param.Name;
          // For an array parameter, every "Name[component]" is listed when the caller asked for
          // elements. The type is set only when variableName itself equals one of those element
          // names.
          int totalArraySize = param.ArraySize; // For 2nd dimensional (totalArraySize * totalArraySize) array of variable

          // Generating all the parameters from an array
          for (int j = 0; j < totalArraySize; j++)
          {
            string arrayParaName = $"{arrParamName}[{param.GetElementComponentName(j)}]";
            elementsList?.Add(arrayParaName);

            if (arrayParaName.Equals(variableName, StringComparison.OrdinalIgnoreCase))
            {
              dataType = param.ParameterType;
            }
          }
        }
      }
      else
      {
        // Check if the named variable in the table row is the variable
        IVariableInstance variable = flowsheet.FindVariable(varFullName);
        if (variable is not null)
        {
          // Assumes every variable returned here is a VariableWrapper, so it can reach the
          // underlying Variable by ref.
          ref Variable varRef = ref (variable as VariableWrapper).VariableRef;
          // Same scalar rule as favourites: scalar with no Dimension. Arrays without elements are
          // neither scalar nor expanded, so they return false.
          if (varRef.IsScalar && string.IsNullOrEmpty(varRef.LmVariableType.Dimension))
          {
            valid = true;
            dataType = varRef.VarType;
          }
          else if (!varRef.IsScalar && !varRef.IsArrayVariableWithNoElements)
          {
            valid = true;

            ModelKernel varOwner = variable.Owner as ModelKernel;
            int totalArraySize = varRef.ArraySize; // For 2nd dimensional (totalArraySize * totalArraySize) array of variable
                                                   // Generating all the parameters from an array
            for (int j = 0; j < totalArraySize; j++)
            {
              string arrayVarName = VariableSvc.GetElementName(ref varRef, varOwner, j);
              elementsList?.Add(arrayVarName);
              if (arrayVarName.Equals(variableName, StringComparison.OrdinalIgnoreCase))
              {
                dataType = varRef.VarType;
              }
            }
          }
        }
      }

      return valid;
    }

    private static bool PatchDataTypeFromUpdatedModel(ITable table, ITableModel tableModel)
    {
      bool varParamNotFixed = false;
      IInternalFlowsheet flowsheet = (IInternalFlowsheet)table.Owner;
      // Only rows still typed "-" are re-resolved against this model. A failed lookup rewrites "-"
      // back.
      foreach (ITableVariableParameter tableVariableParameter in table.TableVariableParameters.Where(a => a.DataType == DefaultCellValue))
      {
        string dataType = GetDataTypeForModel(tableVariableParameter.Name, tableModel, flowsheet);
        tableVariableParameter.DataType = dataType.Length > 0 ? dataType : DefaultCellValue;
        // Accumulates whether any row is still unresolved. The callers read true as "keep trying
        // other models".
        varParamNotFixed |= tableVariableParameter.DataType == DefaultCellValue;
      }

      return varParamNotFixed;
    }

    internal static IList<ITableVariableParameter> RemoveTableVariableParameters(ITable table, string excludeVarParString)
    {
      // Works on a sequence-ordered copy, so removing items from the table does not disturb this
      // enumeration.
      var filteredTableVariableParameters = table.TableVariableParameters.OrderBy(a => a.SequenceId).ToList();

      if (!string.IsNullOrWhiteSpace(excludeVarParString))
      {
        // Splits the exclusion string on commas, dropping empty entries and trimming each name.
        List<string> excludeVarParParamNameList = excludeVarParString
          .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
          .Select(p => p.Trim()).ToList();

        (List<string> varParArrayList, List<string> nonArrayList) = excludeVarParParamNameList
          .ToList()
          .Split(x => x.Contains('[') || x.Contains(']') || !RegexName.IsMatch(x));

        List<ITableVariableParameter> matchingTableVariableParameters = filteredTableVariableParameters
          .Where(tableVarPar => varParArrayList.Contains(tableVarPar.Name.Trim(), StringComparer.OrdinalIgnoreCase)).ToList();

        if (nonArrayList.Count > 0)
        {
          // Each plain name N becomes "(^N)\b" followed by optional subscript characters and "]".
          // So "Flow" matches "Flow" and "Flow[In]", while the word boundary keeps "FlowRate" from
          // matching.
          Regex arrayRegex = new(
            string.Join("|", nonArrayList.Select(l => $@"(^{l})\b[*[A-Z a-z 0-9]*\]*$")),
            RegexOptions.IgnoreCase);

          List<ITableVariableParameter> nonMatchingTableVariableParameters = filteredTableVariableParameters.Where(
            l => arrayRegex.IsMatch(l.Name))
            .ToList();

          // Removal goes through RemoveTableItem, so the sequence ids of later rows are closed up
          // after each removal.
          RemoveItemFromCollection(table, nonMatchingTableVariableParameters);
        }

        RemoveItemFromCollection(table, matchingTableVariableParameters);

        // Re-reads the table after removal so the returned list reflects the renumbered ids.
        return table.TableVariableParameters.OrderBy(a => a.SequenceId).ToList();
      }

      return filteredTableVariableParameters.ToList();
    }

    private static void RemoveItemFromCollection(ITable table, IList<ITableVariableParameter> filteredTableVariableParameters)
    {
      foreach (ITableVariableParameter tableVariableParameter in filteredTableVariableParameters)
      {
        RemoveTableItem(table, tableVariableParameter.ObjectId, TableItemType.TableVariableParameter);
      }
    }

    /// <summary>
    /// Applies the same exclusion rules as RemoveTableVariableParameters but only filters a list,
    /// leaving the table unchanged. The result keeps the rows that match neither an exact excluded
    /// name nor a plain-name pattern.
    /// </summary>
    internal static IList<ITableVariableParameter> GetFilteredTableVariableParameters(ITable table, string excludeVarParString)
    {
      var tableVariableParameters = table.TableVariableParameters.OrderBy(a => a.SequenceId);
      IList<ITableVariableParameter> filteredTableVariableParameters;

      if (!string.IsNullOrWhiteSpace(excludeVarParString))
      {
        List<string> excludeVarParParamNameList = excludeVarParString
          .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
          .Select(p => p.Trim()).ToList();

        (List<string> varParArrayList, List<string> nonArrayList) = excludeVarParParamNameList
          .ToList()
          .Split(x => x.Contains('[') || x.Contains(']') || !RegexName.IsMatch(x));

        List<ITableVariableParameter> nonMatchingTableVariableParameters = tableVariableParameters
          .Where(tableVarPar => !varParArrayList.Contains(tableVarPar.Name.Trim(), StringComparer.OrdinalIgnoreCase)).ToList();

        if (nonArrayList.Count > 0)
        {
          Regex arrayRegex = new(
            string.Join("|", nonArrayList.Select(l => $@"(^{l})\b[*[A-Z a-z 0-9]*\]*$")),
            RegexOptions.IgnoreCase);

          nonMatchingTableVariableParameters = nonMatchingTableVariableParameters.Where(
            l => !arrayRegex.IsMatch(l.Name))
            .ToList();
        }

        filteredTableVariableParameters = nonMatchingTableVariableParameters;
      }
      else
      {
        filteredTableVariableParameters = tableVariableParameters.ToList();
      }

      return filteredTableVariableParameters;
    }

    public static IOrderedEnumerable<ITableModel> GetOrderedTableModels(ITable table)
    {
      return table.TableModels.OrderBy(a => a.SequenceId);
    }

    /// <summary>
    /// Returns one entry per column in SequenceId order. A column whose path no longer resolves
    /// contributes null, which keeps positions aligned with GetOrderedTableModels.
    /// </summary>
    internal static IList<IModelBase> GetTableModelInstances(ITable table)
    {
      List<IModelBase> instances = new();
      IInternalFlowsheet flowsheet = (IInternalFlowsheet)table.Owner;

      foreach (ITableModel tableModel in table.TableModels.OrderBy(a => a.SequenceId).ToList())
      {
        ISimObject instance = GetModelInstance(flowsheet, tableModel.Name);
        instances.Add((IModelBase)instance);
      }

      return instances;
    }

    internal static ISimObject GetModelInstance(IFlowsheet fs, string modelName)
    {
      // Resolves one path segment as a submodel first and then as a connector. For a connection
      // model the referenced model instance is preferred, and the connector itself is returned
      // when there is none.
      static IModelBase findChildren(ModelKernel modelKernel, string childName)
      {
        IModelBase childInstance = modelKernel.GetModelKernelByName(childName);
        if (childInstance == null)
        {
          IPortConnector connector = modelKernel.FindConnectorByName(childName);

          if (connector is IConnectionModel cm)
          {
            childInstance = cm?.ReferencedModelInstance as ModelKernel;
          }

          if (childInstance == null)
          {
            childInstance = (IModelBase)connector;
          }
        }

        return childInstance;
      }

      // Get required fs,fs instance and model instance names
      string[] modelInstanceNames = modelName.Split('.');

      // Get target
      IModelBase target = ((Flowsheet)fs).Model;
      foreach (string modelInstanceName in modelInstanceNames)
      {
        target = findChildren(target as ModelKernel, modelInstanceName);
        if (target == null)
        {
          return null;
        }
      }

      return target;
    }

    internal static object GetVariableParameterValue(ITable table, IModelBase modelInstance, string variableOrParameterName, string variableParamDataType, int modelIndex, string tableModelName, out string cellDescription)
    {
      // Starts from "-" so a null instance, or a name that matches neither a variable nor a
      // parameter, renders as "-".
      object cellValue = DefaultCellValue;
      cellDescription = string.Empty;
      if (modelInstance != null)
      {
        string modelFullName = modelInstance is Connector ? ((ISimObject)modelInstance).Name : modelInstance.GetSubmodelFullName();
        // Subscripted names are built from the column name, while plain names use the instance's
        // full name; for a Connector the plain name uses the connector's own Name.
        string varParName = variableOrParameterName.Contains('[') ? $"{tableModelName}.{variableOrParameterName}" : $"{modelFullName}.{variableOrParameterName}";
        IInternalFlowsheet flowsheet = table.MainFlowsheet();

        string elementName = null;              // To identify the particular var or par is from the array
        bool isVariableParameterElement = false; // To identify the variable parameter passed in the array
        if (variableOrParameterName.Contains('['))
        {
          isVariableParameterElement = true;
          // Splits "P1.Flow[In]" into the lookup name and the subscript held in elementName, which
          // marks the value as one element of an array.
          varParName.ExtractNameAndSubscript(out varParName, ref elementName);
        }

        // A variable with the name takes precedence over a parameter of the same name.
        IVariableInstance varInstance = flowsheet.FindVariable(varParName);
        if (varInstance != null)
        {
          GetVariableValueAndDescription(table, variableOrParameterName, variableParamDataType, tableModelName, out cellDescription, out cellValue, elementName, isVariableParameterElement, varInstance);
        }
        else
        {
          GetParameterValueAndDescription(table, modelInstance, variableOrParameterName, variableParamDataType, tableModelName, modelIndex, ref cellDescription, varParName, ref cellValue, flowsheet, elementName, isVariableParameterElement);
        }
      }

      return cellValue;
    }

    private static void GetVariableValueAndDescription(ITable table, string variableOrParameterName, string variableParamDataType,
      string tableModelName, out string cellDescription, out object cellValue, string possibleElementName, bool isVariableParameterElement, IVariableInstance variableInstance)
    {
      cellValue = GetVariableDataValue(table, possibleElementName, variableInstance, variableParamDataType);
      string name = isVariableParameterElement ? variableOrParameterName : variableInstance.Name;
      // The tooltip is "column.name" followed by the variable's description, prefixed with
      // "Specified" when the variable is specified in the current simulation mode.
      cellDescription = $"{tableModelName}.{name}\n{variableInstance.Description}";

      if (variableInstance.IsSpecifiedInMode(((NewCode.Table)table).Simulation.CurrentSimulationMode))
      {
        cellDescription = $"Specified\n{cellDescription}";
      }
    }

    private static void GetParameterValueAndDescription(ITable table, IModelBase modelInstance, string variableOrParameterName, string variableParamDataType, string tableModelName, int modelIndex, ref string cellDescription, string targetName, ref object cellValue, IInternalFlowsheet flowsheet, string possibleElementName, bool isVariableParameterElement)
    {
      IParameterInstance param = flowsheet.FindParameter(targetName);
      if (param != null)
      {
        cellValue = GetParameterDataValue(table, possibleElementName, param, variableParamDataType);
        string name = isVariableParameterElement ? variableOrParameterName : param.Name;
        cellDescription = $"{tableModelName}.{name}\n{param.Description}";
      }
    }

    internal static object GetParameterDataValue(ITable table, string possibleElementName, IParameterInstance parameter, string parameterDataType)
    {
      object currentValue = DefaultCellValue;
      // A row whose type differs from the parameter's own type, ignoring case, shows "-".
      if (string.Equals(parameter.ParameterType, parameterDataType, StringComparison.OrdinalIgnoreCase))
      {
        if (possibleElementName != null && !parameter.IsArrayParameterWithNoElements)
        {
          int totalArraySize = parameter.ArraySize; // For 2nd dimensional (totalArraySize * totalArraySize) array of variable
          // Scans the element component names for the subscript and reads the first match. An
          // unknown subscript keeps "-".
          for (int j = 0; j < totalArraySize; j++)
          {
            string arrayParName = parameter.GetElementComponentName(j);
            if (possibleElementName.Equals(arrayParName, StringComparison.OrdinalIgnoreCase))
            {
              currentValue = parameter.GetElementValue(j);
              break;
            }
          }
        }
        else
        {
          // scalar parameter
          currentValue = parameter.InstanceValue;
        }
      }

      return ConvertValueToDisplayUnits(table, parameterDataType, currentValue);
    }

    internal static object GetVariableDataValue(ITable table, string possibleElementName, IVariableInstance variableInstance, string varDataType)
    {
      object currentValue = DefaultCellValue;
      // Same type guard as for parameters: a mismatch keeps "-".
      if (string.Equals(variableInstance.VarType, varDataType, StringComparison.OrdinalIgnoreCase))
      {
        if (variableInstance.IsScalar && string.IsNullOrEmpty(possibleElementName))
        {
          // scalar variable
          currentValue = variableInstance.Value;
        }
        else if (possibleElementName != null && !variableInstance.IsArrayVariableWithNoElements)
        {
          // Element values are located by comparing the requested subscript with the subscript
          // parsed from each generated element name.
          ModelKernel varOwner = (ModelKernel)variableInstance.Owner;
          ref Variable varRef = ref (variableInstance as VariableWrapper).VariableRef;

          VariableData[] vda = varRef.GetVariableDataArray();
          Simulations.ISimulation simulation = (table as NewCode.Table).Simulation;
          for (int j = 0; j < vda.Length; j++)
          {
            string varParElementName = null;
            string varParName = VariableSvc.GetElementName(ref varRef, varOwner, j);
            SimObjectNameParser.ExtractNameAndSubscript(varParName, out varParName, ref varParElementName);

            if (possibleElementName.Equals(varParElementName, StringComparison.OrdinalIgnoreCase))
            {
              // An element specified in the current mode shows the user's value if one was set and
              // the default otherwise. An unspecified element shows its current value.
              currentValue = vda[j].IsSpecifiedInMode(simulation.CurrentSimulationMode, in varRef) ?
                  (vda[j].IsSetByUser ? vda[j].Value : vda[j].DefaultValue) : vda[j].Value;
              break;
            }
          }
        }
      }

      return ConvertValueToDisplayUnits(table, varDataType, currentValue);
    }

    private static object ConvertValueToDisplayUnits(ITable table, string varDataType, object currentValue)
    {
      // Placeholders and empty types pass through unchanged. Only real values with a type are
      // converted.
      if (!string.IsNullOrEmpty(varDataType) && !DefaultCellValue.Equals(currentValue))
      {
        // Convert valueToConvert into the display unit of the parameter.
        Simulations.ISimulation simulation = (table as NewCode.Table).Simulation;

        string displayUnits = table.GetDisplayUnits(varDataType);
        string internalUnits = SystemVariableTypes.GetInternalUnits(varDataType);

        if (!string.IsNullOrEmpty(displayUnits) && !string.IsNullOrEmpty(internalUnits))
        {
          // A value that does not parse as a double is passed to the converter as 0.
          double.TryParse(currentValue.ToString(), out double value);
          // Converts between the table's display units and the type's internal units using the
          // current slate. Unit names missing on either side leave the value untouched.
          double convertedValue = UomConverter.Convert(
                displayUnits,
                internalUnits,
                value,
                varDataType,
                true,
                simulation.CurrentSlateName,
                simulation.Slates);
          return convertedValue;
        }
      }

      return currentValue;
    }

    internal static string GetModelDescriptionWithType(IModelBase modelInstance)
    {
      if (modelInstance == null)
      {
        return string.Empty;
      }

      // The tooltip is the model type's original key and the description on separate lines; a
      // missing type key leaves the first line empty.
      string tooltip = modelInstance.ModelTypePrimaryKey?.OriginalKey + "\n" + modelInstance.Description;
      return tooltip;
    }
  }
}
