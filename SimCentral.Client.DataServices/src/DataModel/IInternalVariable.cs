/*
 * Extends a variable with data-point support and a call that updates lock status across all of its
 * elements.
 */
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public interface IInternalVariable : IVariable, IDataPointsEntity
    {
        void UpdateAllVariableElementsLockStatus();
    }
}
