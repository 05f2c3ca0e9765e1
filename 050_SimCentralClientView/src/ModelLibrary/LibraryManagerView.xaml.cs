using System.ComponentModel.Composition;
using System.Windows.Controls;
using SimCentral.Client.IUIServices;
using SimCentral.Client.ViewModel.ModelLibrary;

namespace SimCentral.Client.View.ModelLibrary
{
    /// <summary>
    /// The library manager (044's <see cref="ILibraryManagerView"/>, which the main layout shows in its library pane):
    /// the tabs of 051's <see cref="LibraryManagerViewModel"/>.
    /// </summary>
    [Export(typeof(ILibraryManagerView))]
    public partial class LibraryManagerView : UserControl, ILibraryManagerView
    {
        [ImportingConstructor]
        public LibraryManagerView(LibraryManagerViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
