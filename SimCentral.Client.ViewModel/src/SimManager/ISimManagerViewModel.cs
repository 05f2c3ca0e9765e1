/*
 * Declares one call that brings a given simulation object into view and selects it.
 */
namespace SimCentral.Client.ViewModel.SimManager
{
    public interface ISimManagerViewModel
    {
        void BringIntoViewAndSelect(DataServices.Interfaces.ISimObject simObject);
    }
}
