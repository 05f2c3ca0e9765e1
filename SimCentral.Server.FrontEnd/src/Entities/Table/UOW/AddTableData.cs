/*
 * Payload for adding a table to a named simulation: it carries the table name plus an optional
 * type to auto-populate from or a model to add, and AddTableDataRunner consumes it.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;

namespace SimCentral.Server.FrontEnd.Entities.Table.UOW
{

    public class AddTableData : AddItemPayload
    {
        public string TableName { get; set; }
        public string AutoPopulateTypeName { get; set; }
        public string AddModelName { get; set; }

        public AddTableData(string simulationName)
        {
            SimulationName = simulationName;
        }
    }
}
