using Infragistics.Windows.Editors;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.ViewModel.FluidEditor.Cells;
using System.Windows.Data;

namespace SimCentral.Client.ViewModel.Grid
{
    /// <summary>
    /// The check box cell view
    /// </summary>
    public class CheckBoxCellView : XamCheckEditor
    {
        /// <summary>
        /// Gets and sets the Check Box cell view model
        /// </summary>
        public CheckEditorCellViewModel CheckEditorViewModel { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckBoxCellView"/> class
        /// </summary>
        /// <param name="cellViewModel">cell view model instance</param>
        public CheckBoxCellView(CheckEditorCellViewModel cellViewModel)
        {
            // Checked before use, since the view model becomes the DataContext for the IsChecked
            // binding.
            cellViewModel.ThrowIfNullArgument(nameof(cellViewModel), string.Empty);
            CheckEditorViewModel = cellViewModel;

            DataContext = CheckEditorViewModel;
            // PropertyChanged pushes each toggle to the view model immediately, unlike the
            // Explicit text cell.
            SetBinding(IsCheckedProperty, new Binding("IsChecked")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
        }

        /// <summary>
        /// User defined clean up
        /// </summary>
        public void CleanUp()
        {
            // The DataContext check prevents a second Dispose when cleanup is called again.
            if (DataContext != null)
            {
                CheckEditorViewModel.Dispose();
                DataContext = null;
            }
        }
    }
}
