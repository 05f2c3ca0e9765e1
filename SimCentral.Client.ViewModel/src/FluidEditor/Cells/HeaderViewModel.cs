using Ixvoto.Utilities.Utilities;
using SimCentral.Client.ViewModel.FluidEditor.Interfaces;
using SimCentral.Client.ViewModel.Grid;

namespace SimCentral.Client.ViewModel.FluidEditor.Cells
{
    /// <summary>
    /// Header view model
    /// </summary>
    /// <seealso cref="GridHeaderCellViewModel" />
    public class HeaderViewModel : GridHeaderCellViewModel
    {
        private readonly ICellData cellData;

        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderViewModel"/> class.
        /// </summary>
        /// <param name="rowNumber">The row number.</param>
        /// <param name="columnNumber">The column number.</param>
        /// <param name="cellData">The cell data.</param>
        /// <param name="gridName">Name of the grid.</param>
        /// <param name="gridViewModel">The grid view model.</param>
        /// <param name="isCopySupported">If set to <c>true</c> [is copy supported].</param>
        /// <param name="isPasteSupported">If set to <c>true</c> [is paste supported].</param>
        public HeaderViewModel(int rowNumber, int columnNumber, ICellData cellData, string gridName, IGridViewModel gridViewModel, bool isCopySupported, bool isPasteSupported) : base(gridViewModel, null, isCopySupported, isPasteSupported)
        {
            cellData.ThrowIfNullArgument(nameof(cellData), string.Empty);
            gridName.ThrowIfStringNullOrEmptyArgument(nameof(gridName), string.Empty);
            this.cellData = cellData;
            row = rowNumber;
            column = columnNumber;
            this.gridName = gridName;
            SetAutomationDetails();
        }

        #region Properties

        /// <summary>
        /// The value is stored in the shared cell data; removing a component compares this value by
        /// exact name.
        /// </summary>
        public override string Value
        {
            get => cellData.Value;
            set
            {
                // Unlike CellViewModel, this value is not validated and no update event is raised.
                if (cellData.Value != value)
                {
                    cellData.Value = value;
                    OnPropertyChanged();
                }
            }
        }

        public override string Tooltip
        {
            get => cellData.Tooltip;
            set
            {
                if (cellData.Tooltip != value)
                {
                    cellData.Tooltip = value;
                    // Notifies only on a real change, so unchanged sets do not refresh bindings.
                    OnPropertyChanged();
                }
            }
        }
        #endregion
    }
}
