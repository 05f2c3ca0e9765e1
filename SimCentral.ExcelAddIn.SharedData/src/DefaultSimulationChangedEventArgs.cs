/*
 * Event data naming the simulation that became a workbook's default and the workbook itself; both
 * values are set in the constructor and cannot change afterwards.
 */
using System;

namespace SimCentral.ExcelAddIn.SharedData
{
    /// <summary>
    /// A workbook's default simulation has changed.
    /// </summary>
    public class DefaultSimulationChangedEventArgs : EventArgs
    {
        public DefaultSimulationChangedEventArgs(string simulationName, string workbookName)
        {
            SimulationName = simulationName;
            WorkbookName = workbookName;
        }

        public string SimulationName { get; }

        public string WorkbookName { get; }
    }
}
