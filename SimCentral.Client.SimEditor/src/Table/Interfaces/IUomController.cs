using SimCentral.Client.DataServices.Interfaces;
using System;

namespace SimCentral.Client.SimEditor.Table.Interfaces
{
    /// <summary>
    /// Responsible for all the Uom interaction across TableModel, TableVariableParam, WorkArea Table and 
    /// Variable References. This is V2 of the Implementation feasible to be used for other grids as well.
    /// </summary>
    public interface IUomController : IDisposable
    {
        /// <summary>
        /// Returns the unit available for input DataType
        /// </summary>
        string GetUnitForDataType(string dataType);

        /// <summary>
        /// Returns the IUomCellViewModel for the input VariableParameter
        /// </summary>
        IUomCellViewModel GetViewModelForUom(ITableVariableParameter variable);

        /// <summary>
        /// Event raised when the uom is changed for an existing slate.
        /// </summary>
        event EventHandler UomChanged;
    }
}
