/*
 * Applies IBrowseTypeAttributes to ISimulation and adds no members of its own.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using SimCentral.Client.DataServices.Interfaces;
    public interface IBrowseHistoryAttributes : IBrowseTypeAttributes<ISimulation>
    {
    }
}
