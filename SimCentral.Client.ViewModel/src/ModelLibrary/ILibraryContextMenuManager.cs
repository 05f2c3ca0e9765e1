/*
 * Contract for building a library item's context menu from a library view model and graphical
 * object, deleting library items, and removing a menu's handlers.
 */
namespace SimCentral.Client.ViewModel.ModelLibrary
{
    using System;
    using System.Collections;
    using System.Windows.Controls;
    using System.Windows.Input;
    using SimCentral.Client.DataServices.Interfaces;

    public interface ILibraryContextMenuManager
    {

        ContextMenu CreateContextMenu(LibraryViewModel context, IGraphicalContainer graphicalObject);

        void DeleteItemInLibrary(ISimObject source);

        void RemoveModelContextMenuHandlers(ContextMenu contextMenu);
    }
}
