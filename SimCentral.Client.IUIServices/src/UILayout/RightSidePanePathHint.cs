namespace SimCentral.Client.IUIServices.UILayout
{
    /// <summary>
    /// The panes on the right side of the main layout, by the names the pane manager knows them
    /// by (each member's name is the pane's name).
    /// </summary>
    public enum RightSidePanePathHint
    {
        PropertyInspector,
        Trend
    }
}
