/*
 * Payload for changing one row or model inside a table, found by the table's object id. It carries
 * the item's id and kind, a new name for renames and, for reordering, a map from object id to new
 * sequence id.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Collections.Generic;

namespace SimCentral.Server.FrontEnd.Entities.Table.UOW
{    
    public class ChangeTableItemData : BaseSimulationData
    {
        public long TableId { get; set; }
        public long ObjectId { get; set; }
        public TableItemType ItemType { get; set; }
        public string ChangedName { get; set; }
        /// <summary>
        /// Used only when the dirty item carries a "SequenceId" int; the runner passes it to the
        /// table manager unchanged.
        /// </summary>
        public Dictionary<long, int> DataForSequenceIdUpdate { get; set; }

        public ChangeTableItemData(string simName, long tableId)
        {
            SimulationName = simName;
            TableId = tableId;
        }
    }
}
