namespace SimCentral.Client.IUIServices.UILayout
{
    /// <summary>
    /// Metadata of a pane manager exported with <see cref="BasePaneExportAttribute"/>; the shell keys
    /// its pane managers by Name.
    /// </summary>
    public interface IBasePaneMetadata
    {
        string Name { get; }
    }
}
