namespace SimCentral.ExcelAddIn.SharedData
{
    /// <summary>
    /// The scenario presenter a workbook's preferences keep (the add-in's ScenarioPresenter),
    /// with the members the ribbon and the preferences call.
    /// </summary>
    public interface IScenarioPresenter
    {
        void RunScenario();

        void SetSelectedScenario();

        void CleanUp();

        void ReinitializeOnWorkbookChange();

        void RenameWorkbook(string newName);
    }
}
