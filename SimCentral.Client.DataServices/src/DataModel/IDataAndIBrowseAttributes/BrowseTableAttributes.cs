/*
 * Keeps a flowsheet's tables in step with table records, and is exported as a shared MEF part. Add
 * and update both go through AddOrUpdate. It finds the table by ObjectKey or creates it, applies
 * the entity and graphical data, then syncs the table's variable-parameter and model lists from
 * JSON arrays. Each array is the full set: entries whose ObjectId is absent are removed, the rest
 * are added or updated by ObjectId, an empty array clears the list, and a missing array leaves it
 * untouched. Removal matches tables by exact, case-sensitive name.
 */
using System.ComponentModel.Composition;
using System.Linq;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Collections.Specialized;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    [ExportBrowseMonitorCollection(typeof(ITable))]
    [BrowseTypeAttributes("Table", typeof(IBrowseTypeAttributes<IFlowsheet>))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BrowseTableAttributes : SingleTypeIBrowseCollectionAttributes<IFlowsheet>, IBrowseTableAttributes
    {
        /// <summary>
        /// The MEF constructor passes the shared BrowseItemQueueManager instance to the one that
        /// takes a queue manager.
        /// </summary>
        [ImportingConstructor]
        public BrowseTableAttributes() : this(BrowseItemQueueManager.Instance.Value)
        {
        }

        public BrowseTableAttributes(IBrowseItemQueueManager browseItemQueueManager) : base(browseItemQueueManager)
        {
        }

        public override void AddObject(IFlowsheet parent, EntityParser entityParser)
        {
            AddOrUpdate(parent, entityParser);
        }

        public override void UpdateObject(IFlowsheet parent, EntityParser entityParser)
        {
            AddOrUpdate(parent, entityParser);
        }

        public override void RemoveObject(IFlowsheet parent, EntityParser entityParser)
        {
            var tableName = entityParser.GetPropertyValue<string>("Name");
            // Matching is ordinal, so "Table1" and "TABLE1" are different tables here, unlike the
            // ObjectKey matching used when adding.
            var tableToRemove = parent.GetTables().FirstOrDefault(a => a.Name.Equals(tableName, System.StringComparison.Ordinal));
            if (tableToRemove != null)
            {
                // Monitoring subscriptions are cleared before the table leaves the collection, and
                // cleanup runs last.
                tableToRemove.Monitoring.ClearAllSubscription(tableToRemove.Sim);
                parent.GetTables().Remove(tableToRemove);
                tableToRemove.OnCleanupCalled();
            }
        }

        private static void AddOrUpdate(IFlowsheet flowsheet, EntityParser entityParser)
        {
            var name = entityParser.GetPropertyValue<string>("Name");
            var objectid = entityParser.GetPropertyValue<long>("ObjectKey");

            // Lookup by ObjectKey lets a renamed table be updated in place; an empty Name on
            // update leaves the current name unchanged.
            var table = flowsheet.GetTables().FirstOrDefault(m => m.ObjectId == objectid);
            if (table == null)
            {
                table = new Table(flowsheet, name) { ObjectId = objectid };
            }
            else if (!string.IsNullOrEmpty(name))
            {
                table.Name = name;
            }

            table.ProcessEntity(entityParser);
            BrowseItemAttributes.UpdateGraphicalObject(entityParser, table);

            // Update table variable parameters
            AddUpdateTableVarsParamsModels(table, entityParser);

            // Add this table to the collection
            if (!flowsheet.GetTables().HaveSimObject(name))
            {
                // The presence check is by name, so a table renamed above is found again under its
                // new name and is not added twice.
                flowsheet.GetTables().Add(table);
            }
        }

        private static void AddUpdateTableVarsParamsModels(ITable table, EntityParser entityParser)
        {
            // Either array is null when the record lacks it, and that list is then left as it is.
            var tableVarParams = entityParser.GetRawPropertyValue<JArray>("TableVariableParameters");
            var tableModels = entityParser.GetRawPropertyValue<JArray>("TableModels");
            if (tableVarParams != null)
            {
                AddUpdateTableVariablesParameters(table, tableVarParams);
            }

            if (tableModels != null)
            {
                AddUpdateTableModels(table, tableModels);
            }
        }

        private static void AddUpdateTableVariablesParameters(ITable table, JArray tableVarParams)
        {
            // Example: current parameter ids {1,2,3} and array ids {2,4} mean 1 and 3 are removed,
            // 2 is updated and 4 is added.
            if (tableVarParams.Count > 0)
            {
                // Despite its name, GetListOfRemovedItems returns every ObjectId present in the
                // array, which is the set of ids to keep.
                var parsedList = GetListOfRemovedItems(tableVarParams);
                RemoveTableVarParams(table, parsedList);
                foreach (JToken var in tableVarParams)
                {
                    AddUpdateTableVariableParameter(table, var.Value<JObject>());
                }
            }
            else
            {
                // no more any tv params to show for this table
                table.TableVariableParameters.Clear();
            }
        }

        private static void AddUpdateTableModels(ITable table, JArray tableModels)
        {
            // Follows the same keep, remove, then add-or-update pattern as the variable
            // parameters, keyed by ObjectId.
            if (tableModels.Any())
            {
                var parsedList = GetListOfRemovedItems(tableModels);
                RemoveTableModels(table, parsedList);
                foreach (JToken model in tableModels)
                {
                    AddTableModel(table, model.Value<JObject>());
                }
            }
            else
            {
                // no more any models to show for this table
                table.TableModels.Clear();
            }
        }

        private static List<long> GetListOfRemovedItems(JArray tableItems)
        {
            var parsedList = new List<long>();
            // Each element is enumerated as a JObject and must carry an ObjectId.
            foreach (JObject item in tableItems)
            {
                parsedList.Add(item.Value<long>("ObjectId"));
            }
            return parsedList;
        }

        private static void RemoveTableModels(ITable table, ICollection<long> parsedList)
        {
            // Removals are gathered first and applied in one RemoveRange call with a Remove
            // action, which avoids changing TableModels while it is being enumerated.
            var removedModels = new List<ITableModel>();
            foreach (var currentModel in table.TableModels)
            {
                if (!parsedList.Contains((currentModel).ObjectId))
                {
                    removedModels.Add(currentModel);
                }
            }
            table.TableModels.RemoveRange(removedModels, NotifyCollectionChangedAction.Remove);
        }

        private static void RemoveTableVarParams(ITable table, ICollection<long> parsedList)
        {
            // Same two-step removal as for table models, applied to TableVariableParameters.
            var removedItems = new List<ITableVariableParameter>();
            foreach (var currentItem in table.TableVariableParameters)
            {
                if (!parsedList.Contains((currentItem).ObjectId))
                {
                    removedItems.Add(currentItem);
                }
            }
            table.TableVariableParameters.RemoveRange(removedItems, NotifyCollectionChangedAction.Remove);
        }

        private static void AddTableModel(ITable table, JObject model)
        {
            // A null entry is skipped. Otherwise a new TableModel is added when no ObjectId
            // matches, and an existing one gets its name and sequence updated.
            if (model != null)
            {
                var name = model.Value<string>("Name");
                var modelObjectIdValue = model.Value<long>("ObjectId");
                var sequenceId = model.Value<int>("SequenceId");
                var tableModel = table.TableModels.FirstOrDefault(m => m.ObjectId == modelObjectIdValue);
                if (tableModel == null)
                {
                    tableModel = new TableModel(modelObjectIdValue, name) { SequenceId = sequenceId };
                    table.TableModels.Add(tableModel);
                }
                else
                {
                    tableModel.Name = name;
                    tableModel.SequenceId = sequenceId;
                }
            }
        }

        private static void AddUpdateTableVariableParameter(ITable table, JObject varParamXElement)
        {
            var varParamObjectIdValue = varParamXElement.Value<long>("ObjectId");
            var name = varParamXElement.Value<string>("Name");
            var dataType = varParamXElement.Value<string>("DataType");
            var sequenceId = varParamXElement.Value<int>("SequenceId");
            // An entry missing Name or DataType is skipped. Its id was still in the keep list, so
            // an existing parameter with that id stays, unchanged.
            if (name != null && dataType != null)
            {
                var tvparam = table.TableVariableParameters.FirstOrDefault(a => a.ObjectId.Equals(varParamObjectIdValue));
                if (tvparam == null)
                {
                    table.TableVariableParameters.Add(new TableVariableParameter(varParamObjectIdValue, name, dataType) { SequenceId = sequenceId });
                }
                else
                {
                    tvparam.DataType = dataType;
                    tvparam.Name = name;
                    tvparam.SequenceId = sequenceId;
                }
            }
        }
    }
}
