using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.ViewModel.Grid;
using System;

namespace SimCentral.Client.SimEditor.Table.Interfaces
{
    /// <summary>
    /// Uom cell view model
    /// </summary>
    public interface IUomCellViewModel : ICellViewModel, IDisposable
    {
        /// <summary>
        /// Sets a flag which tells if it is out of sync.
        /// Indirectly refreshes uom grid
        /// </summary>
        /// <param name="slate">SlateUom instance</param>
        void RefreshCell(IUomSlate slate);

        /// <summary>
        /// Gets the data type
        /// </summary>
        string DataType { get; }

        /// <summary>
        /// Gets or Sets the unit
        /// </summary>
        string Unit { get; set; }
    }
}
