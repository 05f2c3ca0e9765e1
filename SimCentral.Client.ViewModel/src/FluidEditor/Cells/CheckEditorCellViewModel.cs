using System;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.ViewModel.Grid;

namespace SimCentral.Client.ViewModel.FluidEditor.Cells
{
    /// <summary>
    /// Check editor cell view model
    /// </summary>
    public class CheckEditorCellViewModel : GridCellViewModel
    {
        #region fields
        private bool isChecked;
        private string tooltip;
        public event EventHandler CellValueUpdated;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckEditorCellViewModel"/> class.
        /// </summary>
        /// <param name="rowNumber">The row number.</param>
        /// <param name="columnNumber">The column number.</param>
        /// <param name="tooltip">The tooltip.</param>
        /// <param name="gridName">Name of the grid.</param>
        /// <param name="gridViewModel">The grid view model.</param>
        /// <param name="isPasteSupported">if set to <c>true</c> [is paste supported].</param>
        public CheckEditorCellViewModel(int rowNumber, int columnNumber, string tooltip, string gridName, IGridViewModel gridViewModel, bool isPasteSupported = true) : base(gridViewModel, isPasteSupported)
        {
            gridName.ThrowIfStringNullOrEmptyArgument(nameof(gridName), string.Empty);
            row = rowNumber;
            column = columnNumber;
            this.gridName = gridName;
            this.tooltip = tooltip;
            SetAutomationDetails();
        }

        #region Properties
        public bool IsChecked
        {
            get => isChecked;
            set
            {
                // The update event is raised only when the checked state really changes.
                if (SetProperty(ref isChecked, value))
                {
                    // Raised after the property change notification that SetProperty sends.
                    CellValueUpdated?.Invoke(this, null);
                }
            }
        }

        public override string Tooltip
        {
            get => tooltip;
            set => SetProperty(ref tooltip, value);
        }
        #endregion
    }
}
