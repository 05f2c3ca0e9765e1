/*
 * Joins IBrowseTypeAttributes and IBrowseMonitorCollection for ISimulationConnectionModel, adding
 * no members of its own.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using SimCentral.Client.DataServices.Interfaces;
    public interface IBrowseConnectionModelAttributes : IBrowseTypeAttributes<ISimulationConnectionModel>, IBrowseMonitorCollection<ISimulationConnectionModel>
    {
    }
}
