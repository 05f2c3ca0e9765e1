/*
 * Declares a single method, GetBindedObject, which returns an object.
 */
namespace Ixvoto.Utilities.ViewModel
{
    public interface ISimulationManagerSelectedItem
    {

        object GetBindedObject();
    }
}
