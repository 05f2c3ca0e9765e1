using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using System.Collections.Generic;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Defines a menu strategy used to provide context menus for the model.
    /// </summary>
    public interface IMenuStrategy : ISimEditorPlugin
    {
        /// <summary>
        /// A value governing the order of menu items, ideally initial 
        /// menu items should be sorted such that the largest MenuOrder is first.
        /// </summary>
        double MenuOrder { get; }

        /// <summary>
        /// Generate a list of <see cref="IMenuItem"/> types created with a <see cref="MenuType"/> to decide what menu to render.
        /// </summary>
        /// <param name="menuType">A <see cref="MenuType"/> which governs which menu should be returned for the model.</param>
        /// <returns>A list of <see cref="IMenuItem"/> types representing the menu.</returns>
        IList<IMenuItem> GetMenuConfiguration(MenuType menuType);
    }
}
