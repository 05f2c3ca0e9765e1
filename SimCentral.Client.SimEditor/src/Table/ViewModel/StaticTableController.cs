using System.ComponentModel;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Grid;
using Syncfusion.Windows.Controls.Grid;

namespace SimCentral.Client.SimEditor.Table.ViewModel
{
    /// <summary>
    /// Shows a static table's data (the server's rows of cells, row 0 and column 0 its headers) in the view's grid,
    /// and shows it again each time the table's data comes from the server.
    /// </summary>
    public class StaticTableController : GridController
    {
        private readonly StaticTableViewModel viewModel;
        private ITable table;

        public StaticTableController(StaticTableViewModel viewModel, ITable table, GridControl gridView)
            : base(gridView)
        {
            viewModel.ThrowIfNullArgument(nameof(viewModel));
            table.ThrowIfNullArgument(nameof(table));
            this.viewModel = viewModel;
            this.table = table;
            this.table.PropertyChanged += this.TablePropertyChanged;
            this.RefreshTableData();
        }

        public override TableAggregateData TableAggregateData => (this.table as IStaticTable)?.TableAggregateData;

        private void TablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IStaticTable.TableAggregateData))
            {
                // The data comes with the server's answer, on whichever thread delivered it.
                this.viewModel.DispatcherInvoke.Execute(this.RefreshTableData);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (this.table != null)
            {
                this.table.PropertyChanged -= this.TablePropertyChanged;
                this.table = null;
            }
        }
    }
}
