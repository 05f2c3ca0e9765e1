/*
 * Declares an empty interface that adds no members to its implementers.
 */
namespace SimCentral.Client.DataConnector.Model.DataAccess
{
    public interface IBrowseTagMappingAttributes
    {
    }
}
