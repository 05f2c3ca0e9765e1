/*
 * Applies a ChangeTableItemData payload. Keys on the first dirty item of the message decide what
 * happens: a "RenameTableItem" string renames the item, and a "SequenceId" int reorders items.
 * Both can run for the same message. The simulation is always saved and its revision raised, even
 * when neither key is present.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SimCentral.Server.FrontEnd.Entities.Table.UOW
{
    [ExportUOWPayloadRunner(typeof(ChangeTableItemData))]
    public class ChangeTableItemDataRunner : UOWPayloadRunner<ChangeTableItemData>
    {
        private readonly Lazy<ITableManager> tableManager;

        [ImportingConstructor]
        public ChangeTableItemDataRunner(Lazy<ITableManager> tableManager)
        {
            this.tableManager = tableManager;
        }

        public ITableManager TableManager => tableManager.Value;

        protected override Task<global::Ixvoto.Utilities.Saving.Saved> ProcessUnitOfWork(
            UnitOfWorkMsg work, int sessionId,
            SimCentral.Server.SimulationBuilding.Managers.ISimulationManager simulationManager, ChangeTableItemData changeTableItemData, bool canTrackUndoRedo = false)
        {
            
            var simulation = simulationManager.FindSimulation(changeTableItemData.SimulationName);
            // The table is found by object id, not by name as in ChangeTableDataRunner.
            var table = simulation.MainFlowsheet.GetTableByObjectId(changeTableItemData.TableId);

            // Only DirtyItems[0] is read; an empty DirtyItems list throws here.
            if (work.DirtyItems[0].Strings != null)
            {
                if (work.DirtyItems[0].Strings.ContainsKey("RenameTableItem"))
                {
                    TableManager.UpdateTableItem(table, changeTableItemData.ObjectId, changeTableItemData.ItemType, changeTableItemData.ChangedName);
                    // A renamed item is taken out of the table's removed-rows list under its new
                    // name, so it shows as a row again.
                    table.RemoveItemFromTableRemovedRows(changeTableItemData.ChangedName);
                    table.GenerateTableJsonString();
                    table.Revision++;
                }
            }
            if (work.DirtyItems[0].Ints != null)
            {
                if (work.DirtyItems[0].Ints.ContainsKey("SequenceId"))
                {
                    // Unlike a rename, reordering regenerates the JSON without raising the table
                    // revision.
                    TableManager.UpdateTableItemSequenceId(table, changeTableItemData.ItemType, changeTableItemData.DataForSequenceIdUpdate);
                    table.GenerateTableJsonString();
                }
            }
            var saving = ((ISimulationInternal)simulation).Save();
            simulation.Revision++;
            return saving;
        }    

    }
}
