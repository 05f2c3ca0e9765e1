namespace SimCentral.Client.ViewModel.SimManager.ContextMenu
{
    using System.Collections.Generic;
    using System.Windows.Controls;

    /// <summary>
    /// A part that adds items to the simulation manager's context menus (exported through MEF).
    /// </summary>
    public interface ISimManagerMenuExtension
    {
        IEnumerable<MenuItem> ProvideMenuItem(ContextMenu contextMenu, ContextMenuType type);
    }
}
