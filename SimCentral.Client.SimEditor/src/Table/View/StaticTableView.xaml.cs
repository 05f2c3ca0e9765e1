using System.Windows;
using System.Windows.Controls;
using SimCentral.Client.View.Helpers;
using SimCentral.Client.SimEditor.Table.ViewModel;

namespace SimCentral.Client.SimEditor.Table.View
{
    /// <summary>
    /// Interaction logic for StaticTableView.xaml
    /// </summary>
    public partial class StaticTableView : UserControl
    {
        StaticTableController tableController;

        public StaticTableView()
        {
            InitializeComponent();
            this.DataContextChanged += StaticTableViewDataContextChanged;
            NextGenHelpPageRouting.SetHelpPage(this, "Table");
        }

        void StaticTableViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A new controller is built for each non-null DataContext; the old one is disposed
            // first when a context replaces another.
            if (this.DataContext != null)
            {
                if (this.tableController != null)
                {
                    this.tableController.Dispose();
                }
                StaticTableViewModel viewModel = (StaticTableViewModel)this.DataContext;
                this.tableController = new StaticTableController(viewModel, viewModel.Table, this.TableGrid);
            }
            else
            {
                // Assumes a controller exists; a null DataContext arriving before any non-null one
                // would throw here.
                this.tableController.Dispose();
                this.tableController = null;
            }
        }
    }
}
