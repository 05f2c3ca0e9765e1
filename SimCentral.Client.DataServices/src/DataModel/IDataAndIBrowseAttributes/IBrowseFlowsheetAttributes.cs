/*
 * Declares add, update and remove handling for model-owned entities, plus monitor setup for a
 * flowsheet under an array of browse filters.
 */
using static Ixvoto.Utilities.Entities.BrowseFilters;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    internal interface IBrowseFlowsheetAttributes : IBrowseTypeAttributes<IModel>
    {
        void SetupMonitorForFlowSheet(IFlowsheet flowsheet, Filter[] filters);
    }
}
