using System.ComponentModel.Composition;
using System.Windows.Controls;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.ViewModel.ModelLibrary;

namespace SimCentral.Client.View.ModelLibrary
{
    /// <summary>
    /// The library manager (044's <see cref="ILibraryManagerView"/>, which the main layout shows in its library pane):
    /// the tabs of 051's <see cref="LibraryManagerViewModel"/>, and its menu.
    /// </summary>
    [Export(typeof(ILibraryManagerView))]
    public partial class LibraryManagerView : UserControl, ILibraryManagerView
    {
        [ImportingConstructor]
        public LibraryManagerView(LibraryManagerViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            // The pane's menu: the library manager's commands marked for it (create and import a library, show or hide
            // the library list).
            ContextMenu = new ContextMenu();
            ContextMenu.PopulateFrom(viewModel, "LibraryManager");
        }
    }
}
