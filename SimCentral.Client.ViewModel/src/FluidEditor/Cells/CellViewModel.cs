using System;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.ViewModel.FluidEditor.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.ViewModel.Grid;

namespace SimCentral.Client.ViewModel.FluidEditor.Cells
{
    /// <summary>
    /// Cell view model
    /// </summary>
    /// <seealso cref="SimCentral.Client.ViewModel.Grid.GridCellViewModel" />
    public class CellViewModel : GridCellViewModel
    {
        private readonly ICellData cellData;
        public event EventHandler CellValueUpdated;
        private readonly ParameterValueValidationRule paramRuleValue = new ParameterValueValidationRule();

        /// <summary>
        /// Initializes a new instance of the <see cref="CellViewModel"/> class.
        /// </summary>
        /// <param name="rowNumber">The row number.</param>
        /// <param name="columnNumber">The column number.</param>
        /// <param name="cellData">The cell data.</param>
        /// <param name="gridName">Name of the grid.</param>
        /// <param name="gridViewModel">The grid view model.</param>
        /// <param name="isPasteSupported">if set to <c>true</c> [is paste supported].</param>
        public CellViewModel(int rowNumber, int columnNumber, ICellData cellData, string gridName, IGridViewModel gridViewModel, bool isPasteSupported = true) : base(gridViewModel, isPasteSupported)
        {
            cellData.ThrowIfNullArgument(nameof(cellData), string.Empty);
            gridName.ThrowIfStringNullOrEmptyArgument(nameof(gridName), string.Empty);
            this.cellData = cellData;
            // Row and column are set before the automation details, which are built from them.
            row = rowNumber;
            column = columnNumber;
            this.gridName = gridName;
            SetAutomationDetails();
        }

        public void UpdateValidationParamRuleType(string parameterType)
       {
            paramRuleValue.ParameterType = parameterType;
       }

        #region Properties

        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        public override string Value
        {
            get => cellData.Value;

            set
            {
                // An empty or null value is always accepted; any other value must pass the
                // parameter rule, or the set is silently ignored.
                var isValidParamValue = string.IsNullOrEmpty(value) || paramRuleValue.Validate(value, null).IsValid;
                if (cellData.Value != value && isValidParamValue)
                {
                    cellData.Value = value;
                    // Listeners are told before the tooltip changes, so while they run the tooltip
                    // still shows the old value.
                    CellValueUpdated?.Invoke(this, null);
                    // After an edit, the tooltip shows the new value.
                    Tooltip = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the tooltip.
        /// </summary>
        public override string Tooltip
        {
            get => cellData.Tooltip;
            set
            {
                if (cellData.Tooltip != value)
                {
                    cellData.Tooltip = value;
                    OnPropertyChanged();
                }
            }
        }
        #endregion
    }
}
