namespace SimCentral.Client.Shell.MenuBar
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Ixvoto.Utilities;

    public partial class ApplicationMenuView
    {
        public ApplicationMenuView()
        {
            DiagnosticUtilities.LogConstruction(GetType());
            InitializeComponent();
        }

        private void SimulationDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Handled mouse events on the grid are not passed on to the surrounding menu, which
            // keeps a click from starting a drag or closing it.
            e.Handled = true;
        }

        // Prevent the action of clicking on a simulations in the list from initiating a drag/drop action.
        private void SimulationDataGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        // Prevent the action of clicking on a simulations in the list from initiating a drag/drop action.
        private void SimulationDataGrid_MouseMove(object sender, MouseEventArgs e)
        {
            e.Handled = true;
        }

        // Prevent the action of clicking on a simulations in the list from initiating a drag/drop action.
        private void SimulationDataGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void SimulationDataGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void SimulationDataGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            e.Handled = true;
        }

        private void SimulationDataGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void File_Rename_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Editing is started on the first column, which holds the name, for the selected row.
            SimulationDataGrid.CurrentCell = new DataGridCellInfo(SimulationDataGrid.SelectedItem, SimulationDataGrid.Columns[0]);
            SimulationDataGrid.BeginEdit();
            e.Handled = true;
        }

        private void OnSimulationNameTextBoxLoaded(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;

            // All text is selected only when the editor already has focus, so typing replaces the
            // old name.
            if (textBox.IsFocused)
            {
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// Each time we use the mouse in the datagrid header, we set the focus on the datagrid itself.
        /// This will ensure that when we use the keyboard, the focus is automatically on the first
        /// item. <see cref="ApplicationMenuView"/>.
        /// </summary>
        /// <param name="sender"> The header element of the <see cref="DataGrid"/>.</param>
        /// <param name="e"> The arguments of this <see cref="MouseButtonEventArgs"/>.</param>
        /// <remarks>
        /// To reproduce the issue: <br/>
        /// Click on a simulation in the list. <br/>
        /// SELECT a 2nd simulation. <br/>
        /// PRESS enter to open the simulation. <br/>
        /// The first simulation will be opened instead of the second selected simulation.
        /// </remarks>
        private void OnDataGridHeaderPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Moving focus to the grid makes keyboard selection and Enter act on the row the user
            // selected, not on a stale current item.
            this.SimulationDataGrid.Focus();
        }
    }
}
