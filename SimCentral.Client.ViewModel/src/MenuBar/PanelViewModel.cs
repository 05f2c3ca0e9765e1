namespace SimCentral.Client.ViewModel.MenuBar
{
    /// <summary>
    /// One pane's show/hide check box on the ribbon: its name and automation id, caption, tool tip,
    /// the preference it is bound to and its place in the panel grid.
    /// </summary>
    public class PanelViewModel
    {
        public string Name { get; set; }

        public string AutomationId { get; set; }

        public string Caption { get; set; }

        public string IsCheckedPath { get; set; }

        public string Tooltip { get; set; }

        public int RowPosition { get; set; }

        public int ColumnPosition { get; set; }
    }
}
