using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Controls;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.ViewModel.Factory;
using SimCentral.Client.ViewModel.ModelLibrary;
using Syncfusion.Windows.Diagram;

namespace SimCentral.Client.View.Factory
{
    /// <summary>
    /// A library's tab in the library view: its header, the library's symbol palette as content (the palette's parent is
    /// the tab, as the library view utilities read it back) and the library's view model (shapes and tools tabs have
    /// none), which gets this view, and the library's menu.
    /// </summary>
    public class LibraryView : TabItemEx, ILibraryView
    {
        public LibraryView(string headerText, SymbolPalette symbolPalette, LibraryViewModel libraryViewModel, IEnumerable<object> libraryViewExtensions)
        {
            Header = headerText;
            Content = symbolPalette;
            if (libraryViewModel != null)
            {
                DataContext = libraryViewModel;
                libraryViewModel.LibraryView = this;
                ContextMenu = CreateContextMenu(libraryViewModel, libraryViewExtensions);
            }
        }

        /// <summary>
        /// The library's commands marked for its menu (create model, port, fluid type, curve type; paste), the library
        /// view extensions' (given the library), then the library manager's Export and Delete (given the library's
        /// name), the library's Properties and the manager's Help (given the library).
        /// </summary>
        private static ContextMenu CreateContextMenu(LibraryViewModel libraryViewModel, IEnumerable<object> libraryViewExtensions)
        {
            var contextMenu = new ContextMenu();
            contextMenu.PopulateFrom(libraryViewModel, "Library");
            foreach (var extension in libraryViewExtensions)
            {
                contextMenu.PopulateFrom(extension, "Library", libraryViewModel.Library);
            }

            var libraryManagerViewModel = (LibraryManagerViewModel)libraryViewModel.LibraryManagerViewModel;
            var export = new MenuItem { Header = "Export", Command = libraryManagerViewModel.ExportLibraryCommand };
            export.SetBinding(MenuItem.CommandParameterProperty, "Library.Name");
            var delete = new MenuItem { Header = "Delete", Command = libraryManagerViewModel.DeleteLibraryCommand };
            delete.SetBinding(MenuItem.CommandParameterProperty, "Library.Name");
            contextMenu.Items.Add(export);
            contextMenu.Items.Add(delete);
            contextMenu.Items.Add(new MenuItem { Header = "Properties", Command = libraryViewModel.LibraryPropertiesCommand });
            contextMenu.Items.Add(new MenuItem { Header = "Help", Command = libraryManagerViewModel.HelpLibraryCommand, CommandParameter = libraryViewModel.Library });
            return contextMenu;
        }

        /// <summary>The shell's library properties pane shows this library.</summary>
        public void ShowPropertiesView()
        {
            var pane = DependencyContainer.ServiceProvider.GetService<IPaneManagerServices>(DependencyContainer.ServiceProvider.Instance).LibraryPropertiesPane;
            pane.DataContext = DataContext;
            pane.Visibility = Visibility.Visible;
            pane.Activate();
        }

        void ILibraryView.Focus() => Focus();
    }
}
