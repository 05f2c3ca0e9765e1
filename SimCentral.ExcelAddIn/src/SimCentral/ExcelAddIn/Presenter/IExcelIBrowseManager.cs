/*
 * Declares a single call that sets up a simulation's monitoring in Excel.
 */
using SimCentral.ExcelAddIn.SharedData.DataModel;

namespace SimCentral.ExcelAddIn.Presenter
{
    public interface IExcelIBrowseManager
    {
        void SetupMonitorForSimulationInExcel(Simulation simulation);
    }
}
