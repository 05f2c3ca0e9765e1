/*
 * Builds WPF context menus for library palette items and handles their clicks. Edit and Help open
 * panes through the shared pane manager, Rename makes the item's text box editable, Copy stores
 * the item in the shared copy-paste context, and Delete asks for confirmation before removing the
 * item from its library. Each handler finds the clicked sim object by going from the menu item to
 * its ContextMenu, then to the palette item the menu was opened on, whose Tag holds the
 * ISimObject. For items in repository libraries, Rename, Delete and Copy first ask the server for
 * a license message and stop with a dialog if one comes back. CreateContextMenu attaches the
 * handlers and RemoveModelContextMenuHandlers detaches them by header text, so the header strings
 * must match in both places.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.Shared.Controls;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.DataServices;
using System.Windows;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.DataServices.Exceptions;
using System.Globalization;

namespace SimCentral.Client.ViewModel.ModelLibrary
{
    /// <summary>
    /// Builds and handles the context menus of library items.
    /// </summary>
    public class LibraryContextMenuManager : ILibraryContextMenuManager
    {
        /// <summary>
        /// Opens panes by name, "ModelEditor" for Edit and "ModelHelp" for Help.
        /// </summary>
        private readonly ISharedPaneManagerServices sharedPaneManager;
        /// <summary>
        /// Shared with the paste side; Copy only sets its source and does no copying itself.
        /// </summary>
        private readonly ILibraryCopyPasteContext copyPasteContext;
        // Used for the license checks on repository libraries
        private readonly IClientDataModel clientDataModel;
        private readonly IDisplayMessageService displayMessageService;

        /// <summary>
        /// Constructor for the library menumanager
        /// </summary>
        /// <param name="sharedPaneManager"></param>
        /// <param name="copyPasteContext"></param>
        public LibraryContextMenuManager(ISharedPaneManagerServices sharedPaneManager, ILibraryCopyPasteContext copyPasteContext, IClientDataModel clientDataModel, IDisplayMessageService displayMessageService)
        {
            sharedPaneManager.ThrowIfNullArgument("sharedPaneManager");
            copyPasteContext.ThrowIfNullArgument("copyPasteContext");

            this.sharedPaneManager = sharedPaneManager;
            this.copyPasteContext = copyPasteContext;
            this.clientDataModel = clientDataModel;
            this.displayMessageService = displayMessageService;
        }

        /// <summary>
        /// This method will create the ContextMenu with Edit, Rename, Delete, Copy and, for models, Help.
        /// Rename and Delete are enabled through a binding to the CanEditInLibraryViewSimType property of the library view model.
        /// </summary>
        /// <param name="context"></param>
        public ContextMenu CreateContextMenu(LibraryViewModel context, IGraphicalContainer graphicalObject)
        {
            // The edit option is always active when an item is right clicked
            var contextMenu = new ContextMenu();

            // Built without a binding, so nothing turns this item off.
            MenuItem menuItem = CreateMenuItem(contextMenu, null, "Edit", false);
            menuItem.Click += LibItemMenuItemClickEdit;

            // Adding items in this order gives the menu order Edit, Rename, Delete, Copy and then
            // Help.
            AddRenameMenuItem(context, graphicalObject, contextMenu);
            AddDeleteMenuItem(context, graphicalObject, contextMenu);
            AddCopyMenuItem(graphicalObject, contextMenu);

            // Help is added only when the right-clicked object implements IModel.
            AddHelpMenuItem(graphicalObject is IModel, contextMenu);

            return contextMenu;
        }

        private void AddCopyMenuItem(IGraphicalContainer graphicalObject, ContextMenu contextMenu)
        {
            var copyMenu = new MenuItem()
            {
                Header = "Copy"
            };

            copyMenu.Click += LibItemMenuItemClickCopy;

            contextMenu.Items.Add(copyMenu);
        }

        private void AddDeleteMenuItem(LibraryViewModel context, IGraphicalContainer graphicalObject, ContextMenu contextMenu)
        {
            var deleteMenu = new MenuItem()
            {
                Header = "Delete"
            };

            // Rename and Delete get the same IsEnabled binding, so they are turned on and off
            // together.
            SetMenuBindingBasedonLibraryType(context, graphicalObject, deleteMenu);

            contextMenu.Items.Add(deleteMenu);

            deleteMenu.Click += LibItemMenuItemClickDel;
        }

        private void AddRenameMenuItem(LibraryViewModel context, IGraphicalContainer graphicalObject, ContextMenu contextMenu)
        {
            var renameMenu = new MenuItem()
            {
                Header = "Rename"
            };

            SetMenuBindingBasedonLibraryType(context, graphicalObject, renameMenu);

            contextMenu.Items.Add(renameMenu);

            renameMenu.Click += LibItemMenuItemClickRename;
        }

        /// <summary>
        /// This method set the binding for Rename and Delete
        /// </summary>
        /// <param name="context"></param>
        /// <param name="graphicalObject"></param>
        /// <param name="menuItem"></param>
        private static void SetMenuBindingBasedonLibraryType(LibraryViewModel context, IGraphicalContainer graphicalObject, MenuItem menuItem)
        {
            // The view model is set as the binding source, so the menu item's DataContext does not
            // matter; IsEnabled follows CanEditInLibraryViewSimType as that property changes,
            // through WPF change notification.
            SetBinding("CanEditInLibraryViewSimType", UIElement.IsEnabledProperty, System.Windows.Data.BindingMode.Default, menuItem, context, null);
        }

        /// <summary>
        /// This method is for creating Menuitem
        /// </summary>
        /// <param name="contextMenu"></param>
        /// <param name="propertytoBind"></param>
        /// <param name="header"></param>
        /// <param name="isBinding"></param>
        private MenuItem CreateMenuItem(ContextMenu contextMenu, string propertytoBind, string header, bool isBinding)
        {
            var menuitem = new MenuItem()
            {
                Header = header
            };
            // The item is added to the menu before any binding is set, and it is returned so the
            // caller can attach its Click handler.
            contextMenu.Items.Add(menuitem);

            if (isBinding)
            {
                SetMenuItemBinding(propertytoBind, menuitem);
            }

            return menuitem;
        }

        /// <summary>
        /// This method Add Help menu if the clicked item is a model
        /// </summary>
        /// <param name="isModel"></param>
        private void AddHelpMenuItem(bool isModel, ContextMenu contextMenu)
        {
            if (isModel)
            {
                MenuItem menuItem = CreateMenuItem(contextMenu, null, "Help", false);
                menuItem.Click += LibItemMenuItemClickHelp;
            }
        }

        /// <summary>
        /// This method binds the IsEnabled property of the menuitem to a property of this manager
        /// </summary>
        /// <param name="propertytoBind"></param>
        /// <param name="menuItem"></param>
        private void SetMenuItemBinding(string propertytoBind, FrameworkElement menuItem)
        {
            // Uses this manager, not the library view model, as the binding source.
            SetBinding(propertytoBind, MenuItem.IsEnabledProperty, BindingMode.Default, menuItem, this, null);
        }

        /// <summary>
        /// This method binds a DependencyProperty of the menu item to a property of the data context
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="dependencyProperty"></param>
        /// <param name="bindingMode"></param>
        /// <param name="menuItem"></param>
        /// <param name="dataContext"></param>
        private static void SetBinding(string propertyName, DependencyProperty dependencyProperty, BindingMode bindingMode, FrameworkElement menuItem, object dataContext, IValueConverter converter = null)
        {
            // An explicit Source makes the property path resolve against the given object instead
            // of the element's inherited DataContext.
            Binding binding = new Binding
            {
                Source = dataContext,
                Path = new System.Windows.PropertyPath(propertyName),
                Mode = bindingMode,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            if (converter != null)
            {
                binding.Converter = converter;
            }

            menuItem.SetBinding(dependencyProperty, binding);
        }

        #region Delete a item from library
        /// <summary>
        /// Deletes the item from its library after the user confirms.
        /// </summary>
        /// <param name="source"></param>
        public void DeleteItemInLibrary(ISimObject source)
        {
            // A null source does nothing; there is no message and no delete.
            if (source != null)
            {
                ILibrary lib = GetLibrary(source);
                // Only repository libraries need the server license checks; other libraries go
                // straight to the confirmation dialog.
                if (lib.IsRepositoryLibrary())
                {
                    // License check before modifying a repository library
                    string message = clientDataModel.ClientDataAccess.ServerHasModelWritingLicense();
                    // The library license is asked for only if the model-writing check returned no
                    // message; the first non-empty message is shown and the delete is abandoned.
                    if (String.IsNullOrEmpty(message))
                    {
                        message = clientDataModel.ClientDataAccess.ServerHasLibraryLicense(lib.Name);
                    }

                    if (!string.IsNullOrEmpty(message))
                    {
                        displayMessageService.DisplayMessage(
                            message,
                            LicenseErrorFaultException.Title,
                            MessageBoxButton.OK,
                            MessageBoxImage.Asterisk);
                        return;
                    }
                }

                // Resource keys are built from the upper-cased EOType; for example, an EOType of
                // "Model" gives "DeleteMessage_MODEL" and "DeleteTitle_MODEL".
                string txtKey = "DeleteMessage_" + source.EOType.ToUpperInvariant();
                string delHdrKey = "DeleteTitle_" + source.EOType.ToUpperInvariant();

                // The looked-up text is formatted with the item's name, so the confirmation names
                // the item being deleted.
                string msgTxt = StringUtilities.FormatWith(ModelLibraryResources.ResourceManager.GetString(txtKey, CultureInfo.CurrentUICulture), source.Name);

                if (displayMessageService.DisplayMessage(
                    msgTxt,
                    ModelLibraryResources.ResourceManager.GetString(delHdrKey, CultureInfo.CurrentUICulture),
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // Deletion runs only when the user answers Yes; No leaves the library
                    // unchanged.
                    lib.DeleteLibraryItem(source);
                }
            }
        }

        /// <summary>
        /// Walks up the Owner chain until an owner is an ILibrary or the chain ends, and returns
        /// that library or null. The starting object is never returned itself: if an item's owner
        /// is a non-library object owned by a library, that library is the result.
        /// </summary>
        private static ILibrary GetLibrary(ISimObject source)
        {
            while (source.Owner != null &&
                   source.Owner as ILibrary == null)
            {
                source = source.Owner;
            }

            return source.Owner as ILibrary;
        }

        #endregion Delete a item from library

        #region RemoveContextMenuHandlers
        /// <summary>
        /// When a new ContetMenu item is bound memory leak is caused. This idea is to remove previous handlers.
        /// </summary>
        /// <param name="contextMenu"></param>
        public void RemoveModelContextMenuHandlers(ContextMenu contextMenu)
        {
            // Handlers are matched by header text; items with any other header are left as they
            // are.
            foreach (MenuItem menuItem in contextMenu.Items)
            {
                switch (menuItem.Header.ToString())
                {
                    case "Edit":
                        menuItem.Click -= LibItemMenuItemClickEdit;
                        break;
                    case "Rename":
                        menuItem.Click -= LibItemMenuItemClickRename;
                        break;
                    case "Delete":
                        menuItem.Click -= LibItemMenuItemClickDel;
                        break;
                    case "Copy":
                        menuItem.Click -= LibItemMenuItemClickCopy;
                        break;
                    case "Help":
                        menuItem.Click -= LibItemMenuItemClickHelp;
                        break;
                }
            }
        }
        #endregion RemoveContextMenuHandlers

        #region context menu handlers
        /// <summary>
        /// Rename checks only the library license, not the model-writing license that Delete also
        /// asks for.
        /// </summary>
        private void LibItemMenuItemClickRename(object sender, RoutedEventArgs e)
        {
            LibraryPaletteItem paletteItem = GetLibraryPaletteItem(sender);
            ILibrary lib = GetLibrary((ISimObject)paletteItem.Tag);
            if (lib.IsRepositoryLibrary())
            {
                string message = clientDataModel.ClientDataAccess.ServerHasLibraryLicense(lib.Name);
                if (!string.IsNullOrEmpty(message))
                {
                    displayMessageService.DisplayMessage(
                        message,
                        LicenseErrorFaultException.Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk);
                    return;
                }
            }

            // Makes the palette item's own text box editable and selects its text, so that typing
            // replaces the current name in place.
            TextBox textbox = LibraryViewModelMethods.GetTextEditor(paletteItem);
            textbox.Focus();
            textbox.IsReadOnly = false;
            textbox.SelectAll();
        }

        private void LibItemMenuItemClickEdit(object sender, RoutedEventArgs e)
        {
            ISimObject libraryModel = GetLibraryModel(sender);
            // Items with a blank PrimaryKey are not opened in the editor.
            if (libraryModel != null && !string.IsNullOrWhiteSpace(libraryModel.PrimaryKey))
            {
                sharedPaneManager.ShowPane("ModelEditor", libraryModel);
            }
        }

        private void LibItemMenuItemClickCopy(object sender, RoutedEventArgs e)
        {
            ISimObject libraryModel = GetLibraryModel(sender);

            ILibrary lib = GetLibrary(libraryModel);
            if (lib.IsRepositoryLibrary())
            {
                string message = clientDataModel.ClientDataAccess.ServerHasLibraryLicense(lib.Name);
                if (!string.IsNullOrEmpty(message))
                {
                    displayMessageService.DisplayMessage(
                        message,
                        LicenseErrorFaultException.Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk);
                    return;
                }
            }

            // Setting the source lets the copy-paste context move its cleanup subscription from
            // the previous source to this object.
            this.copyPasteContext.CopyPasteSource = libraryModel;
        }

        private void LibItemMenuItemClickDel(object sender, RoutedEventArgs e)
        {
            ISimObject libraryModel = GetLibraryModel(sender);
            // License checks and confirmation are left to DeleteItemInLibrary, so a menu delete
            // and a direct call behave the same way.
            DeleteItemInLibrary(libraryModel);
        }

        private void LibItemMenuItemClickHelp(object sender, RoutedEventArgs e)
        {
            // The as-cast yields null for anything that is not an IModel, and then no help pane is
            // opened.
            IModel m = GetLibraryModel(sender) as IModel;
            if (m != null)
            {
                sharedPaneManager.ShowPane("ModelHelp", m);
            }
        }
        #endregion

        #region Helper Methods
        private static ISimObject GetLibraryModel(object sender)
        {
            FrameworkElement menuitem = GetLibraryPaletteItem(sender);
            // The palette item's Tag is expected to hold the library's sim object, which is what
            // makes the cast below possible.
            AssertUtilities.IsKindOf(menuitem.Tag, typeof(ISimObject));

            return (ISimObject)menuitem.Tag;
        }

        private static LibraryPaletteItem GetLibraryPaletteItem(object sender)
        {
            // Path from the clicked item: the MenuItem, then its parent ContextMenu, then the
            // LibraryPaletteItem the menu was opened on; each step is checked with
            // AssertUtilities.IsKindOf before its cast.
            AssertUtilities.IsKindOf(sender, typeof(MenuItem));
            MenuItem menuItem = (MenuItem)sender;

            AssertUtilities.IsKindOf(menuItem.Parent, typeof(ContextMenu));
            ContextMenu contextMenu = (ContextMenu)menuItem.Parent;

            AssertUtilities.IsKindOf(contextMenu.PlacementTarget, typeof(LibraryPaletteItem));
            return (LibraryPaletteItem)contextMenu.PlacementTarget;
        }
        #endregion Helper context menu handlers
    }
}
