using System.Windows;
using Infragistics.Windows.Controls;
using SimCentral.Client.IUIServices;
using SimCentral.Client.ViewModel.Factory;
using SimCentral.Client.ViewModel.ModelLibrary;
using Syncfusion.Windows.Diagram;

namespace SimCentral.Client.View.Factory
{
    /// <summary>
    /// A library's tab in the library view: its header, the library's symbol palette as content (the palette's parent is
    /// the tab, as the library view utilities read it back) and the library's view model (shapes and tools tabs have
    /// none), which gets this view.
    /// </summary>
    public class LibraryView : TabItemEx, ILibraryView
    {
        public LibraryView(string headerText, SymbolPalette symbolPalette, LibraryViewModel libraryViewModel)
        {
            Header = headerText;
            Content = symbolPalette;
            if (libraryViewModel != null)
            {
                DataContext = libraryViewModel;
                libraryViewModel.LibraryView = this;
            }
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
