/*
 * Declares an empty interface, with no members or base interfaces.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    public interface IBrowseBVLEDiagramAttributes
    {
    }
}
