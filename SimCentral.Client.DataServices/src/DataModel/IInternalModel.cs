/*
 * Adds internal model operations: registering a model's properties, updating badge errors from an
 * error array and setting a ModelUpdateState.
 */
using Ixvoto.Utilities.Errors;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    internal interface IInternalModel : IModel
    {
        void RegisterModelProperties(IInternalModel model);

        void UpdateModelBadgeErrors(IErrorInfo<ModelErrorType>[] errors);

        void SetState(ModelUpdateState newState);
    }
}
