/*
 * Shared base for unit-of-work providers of table items; subclasses supply only the item type. A
 * dirty unit becomes one ChangeTableItemData keyed by simulation name and table id. It is filled
 * with a rename of the first dirty item, with new sequence ids for all dirty items, or with both.
 * New and removed units give no data.
 */
using System.Collections.Generic;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Entities.Table.UOW
{
    /// <summary>
    /// A generic unit of work provider for both TableVariableParameter and TableInstance
    /// </summary>
    public abstract class TableItemUOWProvider : IUOWProvider
    {
        /// <inheritdoc />
        public abstract string ItemType { get; }

        /// <summary>
        /// Parse the dirty item to update a table item.
        /// </summary>
        /// <param name="work">The work.</param>
        /// <returns>A ChangeTableItemData object.</returns>
        public IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work)
        {
            // The simulation name is the NameKey text before the first dot, e.g. "Sim1.Table2"
            // gives "Sim1".
            string simulationName = work.NameKey.Split('.')[0];
            long tableObjectId = work.ObjectId;

            var parsed = new ChangeTableItemData(simulationName, tableObjectId);
            ProcessStringsFromDirtyItemsForTableItem(work, parsed);

            return parsed;
        }

        private static void ProcessStringsFromDirtyItemsForTableItem(UnitOfWorkMsg work, ChangeTableItemData parsed)
        {
            if (work.DirtyItems[0].Strings != null)
            {
                var infoDataDict = work.DirtyItems[0].Strings;

                if (infoDataDict.Count > 0)
                {
                    if (infoDataDict.TryGetValue("RenameTableItem", out string newName))
                    {
                        // The item type string must exactly match a TableItemType name, or
                        // Enum.Parse throws.
                        parsed.ItemType = (TableItemType) System.Enum.Parse(typeof(TableItemType), work.DirtyItems[0].ItemType);
                        parsed.ObjectId = work.DirtyItems[0].ObjectId;
                        parsed.ChangedName = newName;
                    }
                }
            }

            // Runs after the rename step, so when both are present this step's ItemType mapping
            // wins.
            if (work.DirtyItems[0].Ints != null && work.DirtyItems[0].Ints.Count > 0)
            {
                parsed.DataForSequenceIdUpdate = new Dictionary<long, int>();
                // "TableVarParam" maps to a variable parameter; any other item type string maps to
                // an instance report.
                parsed.ItemType = work.DirtyItems[0].ItemType == "TableVarParam" ? TableItemType.TableVariableParameter : TableItemType.TableInstanceReport;

                foreach (var d in work.DirtyItems)
                {
                    var objectId = d.ObjectId;
                    // Only the values are used, keyed by each item's object id, e.g. items 7 and 9
                    // with values 2 and 1 give {7:2, 9:1}; a second entry for the same id makes
                    // Add throw.
                    foreach (var keyVal in d.Ints)
                    {
                        parsed.DataForSequenceIdUpdate.Add(objectId, keyVal.Value);
                    }
                }
            }
        }

        /// <inheritdoc />
        public IBaseSimulationData ParseNewItem(UnitOfWorkMsg work)
        {
            return null;
        }

        /// <inheritdoc />
        public IBaseSimulationData ParseRemovedItem(UnitOfWorkMsg work)
        {
            return null;
        }
    }
}
