/*
 * Lists model update states; IInternalModel.SetState takes one of them.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    public enum ModelUpdateState
    {
        Indeterminate,
        InProgress,
        Done,
        Building,
        Resetting
    }
}
