/*
 * Parses "Table" units of work into table requests and applies graphical double changes to tables.
 * A new table becomes AddTableData with its graphical properties and, at most, an auto-populate
 * type or a model instance to add. A changed table becomes ChangeTableData: parent-canvas layout
 * strings are always copied, and at most one other change is taken from a fixed order of keys.
 * Removals share one generic delete payload. Graphical doubles are written to a table found by
 * handle on the flowsheet only when they differ from its current ones.
 */
using System.Linq;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Entities.Table.UOW
{
    using System.ComponentModel.Composition;

    [Export(typeof(IUOWProvider)), PartCreationPolicy(CreationPolicy.Shared)]
    public class TableUOWProvider : IUOWProvider, IUOWChangeGraphicalAttributes
    {
        /// <inheritdoc />
        public string ItemType => "Table";

        /// <inheritdoc />
        public IBaseSimulationData ParseNewItem(UnitOfWorkMsg work)
        {
            // The simulation name is the NameKey prefix before the first dot; only the first new
            // item is read.
            string simulationName = work.NameKey.Split('.')[0];

            var addTableData = new AddTableData(simulationName);
            // Graphical properties are parsed before the content keys; both steps read the same
            // first new item.
            addTableData.ParseGraphicalProperties(work.NewItems[0]);
            ParseAddInstanceOrType(work, addTableData);

            return addTableData;
        }

        /// <inheritdoc />
        public IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work)
        {
            string simulationName = work.NameKey.Split('.')[0];
            // The table is named by the first dirty item, not by NameKey.
            string tableName = work.DirtyItems[0].Name;

            var parsed = new ChangeTableData(simulationName, tableName);

            if (!ProcessStringsFromDirtyItems(work, parsed))
            {
                return null;
            }

            return parsed;
        }

        public void ChangeGraphicalAttributes(IFlowsheet flowsheet, ChangeGraphicalAttributeData changeGraphicalAttributeData)
        {
            // An unknown handle is ignored; a known one must belong to an ITable, or the cast
            // throws.
            if (flowsheet.PrimaryKeyDictionary.ContainsHandle(changeGraphicalAttributeData.Handle))
            {
                var table = (ITable) flowsheet.GetChildByHandle(changeGraphicalAttributeData.Handle);
                var existingDict = table.GetGraphicalDoubles();
                // Writes only when IsChangedDoubles reports a difference from the table's current
                // graphical doubles.
                if (UpdateUoWProcessor.IsChangedDoubles(changeGraphicalAttributeData.DoubleProperties, existingDict))
                {
                    table.SetGraphicalDoubles(changeGraphicalAttributeData.DoubleProperties);
                }
            }
        }

        private static bool ProcessStringsFromDirtyItems(UnitOfWorkMsg work, ChangeTableData parsed)
        {
            // These four layout keys are copied whatever else the item holds, with the prefix
            // stripped, e.g. "GD:ParentCanvas:Margin" is stored as "Margin".
            string[] graphicalPropertyNames =
            {
                "GD:ParentCanvas:Margin",
                "GD:ParentCanvas:Offset",
                "GD:ParentCanvas:VerticalAlignment",
                "GD:ParentCanvas:HorizontalAlignment"
            };

            if (work.DirtyItems[0].Strings != null)
            {
                var infoDataDict = work.DirtyItems[0].Strings;

                if (infoDataDict.Count > 0)
                {
                    foreach (var kvPairs in infoDataDict)
                    {
                        string key = kvPairs.Key;
                        if (graphicalPropertyNames.Contains(key))
                        {
                            key = key.Replace("GD:ParentCanvas:", "");
                            string val = kvPairs.Value;
                            parsed.StringProperties.Add(key, val);
                        }
                    }

                    // From here only the first key found in this order is applied; an item with
                    // both Title and Rename sets only the title.
                    if (infoDataDict.TryGetValue("Title", out string newTitle))
                    {
                        parsed.Title = newTitle;
                    }
                    else if (infoDataDict.TryGetValue("ExcludedVariablesParametersForExcelReport",
                                 out string newExcludedVariablesParametersForExcelReport))
                    {
                        parsed.ExcludedVariablesParametersForExcelReport = newExcludedVariablesParametersForExcelReport;
                    }
                    else if (infoDataDict.TryGetValue("TableRemovedRows",
                                 out string tableRemovedRows))
                    {
                        parsed.TableRemovedRows = tableRemovedRows;
                    }
                    else if (infoDataDict.TryGetValue("AutoPopulate:ModelType", out string autoPopulateTypeName))
                    {
                        parsed.AutoPopulateTypeName = autoPopulateTypeName;
                    }
                    else if (infoDataDict.TryGetValue("AddModel:ModelInstance", out string addModelName))
                    {
                        parsed.AddModelName = addModelName;
                    }
                    else if (infoDataDict.TryGetValue("RemoveModel", out string removedItems))
                    {
                        // The removal and add-after keys also record which kind of table item the
                        // ids refer to.
                        parsed.RemovedItemIds = removedItems;
                        parsed.TableItemType = TableItemType.TableInstanceReport;
                    }
                    else if (infoDataDict.TryGetValue("RemoveVariableParameter", out string removedVariableParams))
                    {
                        parsed.RemovedItemIds = removedVariableParams;
                        parsed.TableItemType = TableItemType.TableVariableParameter;
                    }
                    else if (infoDataDict.TryGetValue("AddModelAfter", out string addModelAfter))
                    {
                        // An empty position is stored as "-".
                        parsed.AddItemAfterObjectId = string.IsNullOrEmpty(addModelAfter) ? "-" : addModelAfter;
                        parsed.TableItemType = TableItemType.TableInstanceReport;
                    }
                    else if (infoDataDict.TryGetValue("AddVariableParameterAfter", out string addVarParamAfter))
                    {
                        parsed.AddItemAfterObjectId = string.IsNullOrEmpty(addVarParamAfter) ? "-" : addVarParamAfter;
                        parsed.TableItemType = TableItemType.TableVariableParameter;
                    }
                    else if (infoDataDict.ContainsKey("TableJsonData"))
                    {
                        // Only the key's presence matters; its value is ignored.
                        parsed.RefreshTableJsonData = true;
                    }
                    else if (infoDataDict.TryGetValue("VariableParamName", out string variableParamName))
                    {
                        parsed.VariableParamName = variableParamName;
                        // The item must also carry Value, or the indexer throws
                        // KeyNotFoundException.
                        parsed.Value = infoDataDict["Value"];
                    }
                    else if((infoDataDict.TryGetValue("Rename", out string newName)))
                    {
                        // The new full name joins the table name and the new name with a dot, e.g.
                        // "Table1" and "Main" give "Table1.Main".
                        parsed.UserName = work.DirtyItems[0].Name + "." + newName;
                        return true;
                    }
                }
            }

            return true;
        }

        private static void ParseAddInstanceOrType(UnitOfWorkMsg work, AddTableData parsed)
        {
            var tableDataDict = work.NewItems[0].Strings;
            // Missing or empty strings leave the new table without content to add.
            if (tableDataDict != null && tableDataDict.Count > 0)
            {
                // When both keys are present, the auto-populate type wins and no model is added.
                if (tableDataDict.TryGetValue("AutoPopulate:ModelType", out string autoPopulateTypeName))
                {
                    parsed.AutoPopulateTypeName = autoPopulateTypeName;
                }
                else if (tableDataDict.TryGetValue("AddModel:ModelInstance", out string addModelName))
                {
                    parsed.AddModelName = addModelName;
                }
            }
        }

        /// <inheritdoc />
        public IBaseSimulationData ParseRemovedItem(UnitOfWorkMsg work)
        {
            // Every removal returns the same shared payload; nothing is read from the unit of
            // work.
            return GenericDeletePayload.Instance;
        }
    }
}
