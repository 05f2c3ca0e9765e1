namespace SimCentral.Client.View.CopyPaste
{
    /// <summary>
    /// A plug-in that adds an entry to the grids' context menu, placed by its order.
    /// </summary>
    public interface IContextMenuPlugin
    {
        double MenuOrder { get; }

        IContextMenuItem GetMenuItem();
    }
}
