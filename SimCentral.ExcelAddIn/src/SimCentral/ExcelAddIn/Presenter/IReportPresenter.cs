using SimCentral.ExcelAddIn.SharedData;

namespace SimCentral.ExcelAddIn.Presenter
{
    /// <summary>
    /// A workbook's presenter as the formula helpers use it.
    /// </summary>
    public interface IReportPresenter
    {
        ISimulationDataContext DataContext { get; set; }
    }
}
