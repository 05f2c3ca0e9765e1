/*
 * A marker interface without members for model editor view models.
 */
namespace SimCentral.Client.ViewModel.Interfaces
{
    public interface IModelEditorViewModelBase
    {
    }
}
