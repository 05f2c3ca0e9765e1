/*
 * Declares an empty interface that adds no members, usable only as a marker.
 */
namespace SimCentral.Client.ViewModel.PropertyInspector
{
    public interface IBindingModelIdentifier
    {
    }
}
