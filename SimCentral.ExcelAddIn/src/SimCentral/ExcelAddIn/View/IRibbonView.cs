namespace SimCentral.ExcelAddIn.View
{
    /// <summary>
    /// What the presenters set on the add-in's ribbon.
    /// </summary>
    public interface IRibbonView
    {
        string SelectedUomSlate { get; set; }

        void SetSnapshotEnableState(bool enableDisableState);
    }
}
