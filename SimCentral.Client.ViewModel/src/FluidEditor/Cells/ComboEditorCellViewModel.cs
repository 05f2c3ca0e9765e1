using System;
using System.Collections;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.ViewModel.Grid;

namespace SimCentral.Client.ViewModel.FluidEditor.Cells
{
    /// <summary>
    /// Combo editor cell view model
    /// </summary>
    public class ComboEditorCellViewModel : GridCellViewModel
    {
        #region fields
        private string selectedValue;
        private string tooltip;
        private IEnumerable itemSource;
        public event EventHandler CellValueUpdated;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboEditorCellViewModel"/> class.
        /// </summary>
        /// <param name="rowNumber">The row number.</param>
        /// <param name="columnNumber">The column number.</param>
        /// <param name="tooltip">The tooltip.</param>
        /// <param name="gridName">Name of the grid.</param>
        /// <param name="gridViewModel">The grid view model.</param>
        /// <param name="selectedValue">The selected value.</param>
        /// <param name="isPasteSupported">if set to <c>true</c> [is paste supported].</param>
        public ComboEditorCellViewModel(int rowNumber, int columnNumber, string tooltip, string gridName, IGridViewModel gridViewModel, string selectedValue, bool isPasteSupported = true) 
            : base(gridViewModel, isPasteSupported)
        {
            gridName.ThrowIfStringNullOrEmptyArgument(nameof(gridName), string.Empty);
            row = rowNumber;
            column = columnNumber;
            this.gridName = gridName;
            this.tooltip = tooltip;
            // The constructor sets the initial value directly, so it may be null or empty and no
            // update event is raised.
            this.selectedValue = selectedValue;
            SetAutomationDetails();
        }

        #region Properties

        public IEnumerable ItemSource
        {
            get => itemSource;
            set => SetProperty(ref itemSource, value);
        }
        public string SelectedValue
        {
            get => selectedValue;
            set
            {
                // Null or empty selections are ignored, so once a value is chosen the selection
                // cannot be cleared.
                if (!string.IsNullOrEmpty(value) && SetProperty(ref selectedValue, value))
                {
                    // Raised only when the value really changed, after the property change
                    // notification.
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
