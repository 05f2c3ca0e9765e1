using Infragistics.Windows.DataPresenter;
using SimCentral.Client.ViewModel.MiniInspector;

namespace SimCentral.Client.View.MiniInspector
{
    /// <summary>
    /// The mini inspector's grid: the variables and parameters of the model its view model shows.
    /// </summary>
    public class MiniInspectorGrid : XamDataGrid
    {
        public void InitializeDataContext(MiniInspectorViewModel viewModel)
        {
            DataContext = viewModel;
            DataSource = viewModel?.VariablesAndParameters;
        }

        /// <summary>Cleans up the view model the grid shows (its monitors and subscriptions).</summary>
        public void ViewModelCleanup()
        {
            (DataContext as MiniInspectorViewModel)?.CleanUp();
        }

        public void CleanUp()
        {
            DataSource = null;
            DataContext = null;
        }
    }
}
