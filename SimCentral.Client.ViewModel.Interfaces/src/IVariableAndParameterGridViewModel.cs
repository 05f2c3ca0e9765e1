using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;

namespace SimCentral.Client.ViewModel.Interfaces
{
    /// <summary>
    /// A grid of variables and parameters whose arrays expand into element rows (the inspectors, the
    /// mini inspector, the model keyword view).
    /// </summary>
    public interface IVariableAndParameterGridViewModel
    {
        void InsertAllVariableElements(IVariable variable);

        void RemoveAllVariableElements(IVariable variable);

        void InsertAllParameterElements(IParameter parameter);

        void RemoveAllParameterElements(IParameter parameter);

        void InsertElevatedArraySubmodelElements(IGridDataItem elevatedArraySubmodel);

        void RemoveElevatedArraySubmodelElements(string arraySubmodelHeaderName);
    }
}
