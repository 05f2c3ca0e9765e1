/*
 * Receives the object newly selected in the simulation manager, passed untyped.
 */
namespace SimCentral.Client.ViewModel.Interfaces
{
    public interface IKeywordViewItem
    {

        void SimManagerItemSelectChangeEventHandler(object simObject);
    }
}
