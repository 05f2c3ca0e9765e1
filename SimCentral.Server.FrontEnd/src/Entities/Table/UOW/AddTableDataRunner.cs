/*
 * Runs the add-table unit of work. It finds the simulation by name and adds the table to its main
 * flowsheet using the payload's graphical properties. It then optionally fills the table, saves
 * the simulation and raises its revision.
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
    [ExportUOWPayloadRunner(typeof(AddTableData))]
    public class AddTableDataRunner : UOWPayloadRunner<AddTableData>
    {
        /// <summary>
        /// Lazy delays resolving the table manager until a payload first needs it.
        /// </summary>
        private readonly Lazy<ITableManager> tableManager;

        [ImportingConstructor]
        public AddTableDataRunner(Lazy<ITableManager> tableManager)
        {
            this.tableManager = tableManager;
        }

        public ITableManager TableManager => tableManager.Value;

        protected override Task<global::Ixvoto.Utilities.Saving.Saved> ProcessUnitOfWork(
            UnitOfWorkMsg work, int sessionId,
            SimCentral.Server.SimulationBuilding.Managers.ISimulationManager simulationManager, AddTableData parseData, bool canTrackUndoRedo = false)
        {
            var simulation = simulationManager.FindSimulation(parseData.SimulationName);
            // The table always goes on the main flowsheet, whatever flowsheet the client is
            // viewing.
            var table = ((IFlowsheet)simulation.MainFlowsheet).AddTable(parseData.TableName, parseData.GraphicalProperties);
            ProcessAddInstanceOrType(parseData, table);
            // Save starts before the simulation revision is raised, and the caller receives the
            // task from this save.
            var saving = ((ISimulationInternal)simulation).Save();
            simulation.Revision++;
            return saving;
        }


        #region Private Methods

        /// <summary>
        /// Process to add Live Model/User Model or Auto populate with instances
        /// </summary>
        /// <param name="addTableData">Add instance/type data.</param>
        /// <param name="table">Table to be populated with Instance or Type Data.</param>
        private void ProcessAddInstanceOrType(AddTableData addTableData, ITable table)
        {
            // Auto-populate takes precedence: when both names are set, only AutoPopulateTypeName
            // is used, and when both are empty the new table stays empty.
            if (!string.IsNullOrEmpty(addTableData.AutoPopulateTypeName))
            {
                TableManager.AutoPopulateTable(table, addTableData.AutoPopulateTypeName);
            }
            else if (!string.IsNullOrEmpty(addTableData.AddModelName))
            {
                TableManager.AddInstance(table, addTableData.AddModelName);
            }
        }

        #endregion

    }
}
