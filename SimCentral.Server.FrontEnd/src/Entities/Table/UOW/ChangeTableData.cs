/*
 * Payload for changing an existing table, found by name. ChangeTableDataRunner treats each
 * nullable field as "leave unchanged" when null and picks one structural action from the fields
 * that are set.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Collections.Generic;

namespace SimCentral.Server.FrontEnd.Entities.Table.UOW
{
    public class ChangeTableData : BaseSimulationData
    {
        public string TableName { get; set; }
        public string Title { get; set; }
        public string ExcludedVariablesParametersForExcelReport { get; set; }
        public string TableRemovedRows { get; set; }
        public string AutoPopulateTypeName { get; set; }
        public string AddModelName { get; set; }
        public string AddItemAfterObjectId { get; set; }
        public string RemovedItemIds { get; set; }
        public TableItemType TableItemType { get; set; }
        public string VariableParamName { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// When true, and no earlier action field is set, the runner only regenerates the table
        /// JSON and raises the table revision.
        /// </summary>
        public bool RefreshTableJsonData { get; set; }

        /// <summary>
        /// Graphical string attributes sent by the client, compared against the table's current
        /// ones before they are applied.
        /// </summary>
        public Dictionary<string, string> StringProperties = new Dictionary<string, string>();
        public ChangeTableData(string simName, string tableName)
        {
            SimulationName = simName;
            TableName = tableName;
        }
    }
}
