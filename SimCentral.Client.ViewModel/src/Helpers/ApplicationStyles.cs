namespace SimCentral.Client.ViewModel.Helpers
{
    /// <summary>
    /// Keys of the styles the views' resource dictionaries give the grids the fluid editor builds.
    /// </summary>
    public static class ApplicationStyles
    {
        public const string BipGridCellStyle = "BipGridCellStyle";
        public const string BipGridHeaderStyle = "BipGridHeaderStyle";
        public const string CheckEditorCellViewStyle = "CheckEditorCellViewStyle";
        public const string ComboEditorCellViewStyle = "ComboEditorCellViewStyle";
        public const string GridRowHeaderStyle = "GridRowHeaderStyle";
        public const string PureComponentDataIconCellStyle = "PureComponentDataIconCellStyle";
    }
}
