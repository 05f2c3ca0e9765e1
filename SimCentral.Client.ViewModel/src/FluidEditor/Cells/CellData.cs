using Ixvoto.Utilities.Utilities;
using SimCentral.Client.ViewModel.FluidEditor.Interfaces;

namespace SimCentral.Client.ViewModel.FluidEditor.Cells
{
    /// <summary>
    /// Cell data
    /// </summary>
    /// <seealso cref="SimCentral.Client.ViewModel.FluidEditor.Interfaces.ICellData" />
    public class CellData : ICellData
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="CellData"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="tooltip">The tooltip.</param>
        public CellData(string value, string tooltip)
        {
            // The value is required, but a null tooltip is allowed and means no tooltip is shown.
            value.ThrowIfNullArgument(nameof(value), string.Empty);
            Value = value;
            Tooltip = tooltip;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// Gets or sets the tooltip.
        /// </summary>
        public string Tooltip { get; set; }

        #endregion
    }
}
