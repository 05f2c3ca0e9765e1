using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using Syncfusion.UI.Xaml.Diagram.Controls;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Provides an interface for caching re-usable diagram menus globally within the context of a <see cref="ISimCanvas"/>
    /// </summary>
    public interface ISimEditorCacheMenu
    {
        /// <summary>
        /// Attempts to retrieve the <see cref="DiagramMenu"/> for the specified type.
        /// </summary>
        /// <param name="menuType">The <see cref="MenuType"/> to look for in the cache.</param>
        /// <param name="diagramMenu">The <see cref="DiagramMenu"/> retrieved. null in case this operation is not successful.</param>
        /// <returns>True if the operation succeeds.</returns>
        bool TryGetDiagramMenu(MenuType menuType, out DiagramMenu diagramMenu);

        /// <summary>
        /// Caches the specified <see cref="DiagramMenu"/> of type <see cref="MenuType"/>
        /// </summary>
        /// <param name="menuType">The <see cref="MenuType"/> to store in the cache.</param>
        /// <param name="diagramMenu">The <see cref="DiagramMenu"/> to store in the cache.</param>
        void CacheDiagramMenu(MenuType menuType, DiagramMenu diagramMenu);

        /// <summary>
        /// Attempts to retrieve the <see cref="IMenuItem"/> corresponding to a unique key.
        /// </summary>
        /// <param name="key">The unique <see cref="string"/> key used to identify the <see cref="IMenuItem"/></param>
        /// <param name="menuItem">The <see cref="IMenuItem"/> retrieved. null in the case this operation is not successful.</param>
        /// <returns>True if the operation succeeds.</returns>
        bool TryGetMenuItem(string key, out IMenuItem menuItem);

        /// <summary>
        /// Caches the specified <see cref="IMenuItem"/> with a unique key.
        /// </summary>
        /// <param name="key">The unique <see cref="string"/> key used to identify the <see cref="IMenuItem"/></param>
        /// <param name="menuItem">The <see cref="IMenuItem"/> to store in the cache.</param>
        void CacheMenuItem(string key, IMenuItem menuItem);
    }
}
