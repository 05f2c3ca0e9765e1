/*
 * Adds no members to ITagCollection, so implementing it means implementing exactly that contract.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    public interface IInternalTagCollection : Interfaces.ITagCollection
    {
    }
}
