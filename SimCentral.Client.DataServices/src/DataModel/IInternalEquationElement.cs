/*
 * Adds internal operations to an equation element: applying one error info, raising a property
 * change by name, pre-delete and reference clean-up.
 */
using Ixvoto.Utilities.Errors;

namespace SimCentral.Client.DataServices.DataModel
{
    internal interface IInternalEquationElement : IEquationElement
    {
        void UpdateErrors(IErrorInfo<ModelErrorType> errorInfo);

        void OnPropertyChanged(string propertyName);

        void PreDelete();

        void CleanReferences();
    }
}
