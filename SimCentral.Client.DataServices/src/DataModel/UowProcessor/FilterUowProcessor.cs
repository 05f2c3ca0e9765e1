/*
 * Applies server unit-of-work messages to the client model's AllFilters collection.
 * ProcessUnitOfWork handles clean items first, then new items, then removed items, so an item that
 * is both added and removed in one message ends up absent. A clean message with item type
 * "Filters" is a whole-collection update, and any other clean message updates one existing filter
 * in place.
 */
using System;
using System.Linq;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.Filters;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel.UowProcessor
{
    internal class FilterUowProcessor : IUowProcessor
    {
        #region Private Fields

        /// <summary>
        /// Root Client data model.
        /// Used to retrieve service interface instances, with which to initiate UOWs.
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        #endregion


        #region Construction

        public FilterUowProcessor(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }

        #endregion


        #region IUowProcessor Members

        /// <summary>
        /// This UOW processor class is for UOW's that contain Filter collection changes.
        /// </summary>
        /// <param name="cleanItems"></param>
        private void ProcessUnitOfWorkFiltersCleanItems(ItemMsg[] cleanItems)
        {
            foreach (var item in cleanItems)
            {
                if (item.ItemType == "Filter")
                {
                    // A filter counts as already present only when both Name and FilterType match;
                    // an existing match is left as it is, so clean and new items only add filters
                    // and never overwrite them.
                    if (!clientDataModel.AllFilters.Any(oldItem => oldItem.Name == item.Name && oldItem.FilterType == item.Strings["FilterType"]))
                    {
                        // The new filter gets its name first, then fills its remaining state from
                        // the message before it is added to the collection.
                        var filter = new Filter() { Name = item.Name };
                        filter.ProcessUnitOfWork(item);
                        clientDataModel.AllFilters.Add(filter);
                    }
                }
            }
        }

        /// <summary>
        /// This UOW processor class is for UOW's that contain Filter collection changes.
        /// </summary>
        /// <param name="removeItems"></param>
        private void ProcessUnitOfWorkFiltersRemoveItems(ItemMsg[] removeItems)
        {
            foreach (var item in removeItems)
            {
                if (item.ItemType == "Filter")
                {
                    // Only the first filter matching name and type is removed; a removal for an
                    // unknown filter is ignored.
                    var filter  = clientDataModel.AllFilters.FirstOrDefault(oldItem => oldItem.Name == item.Name && oldItem.FilterType == item.Strings["FilterType"]);
                    if (filter != null)
                    {
                        clientDataModel.AllFilters.Remove(filter);
                    }
                }
            }
        }

        /// <summary>
        /// This UOW processor class is for UOW's that contain Filter collection changes.
        /// </summary>
        /// <param name="work"></param>
        public void ProcessUnitOfWork(UnitOfWorkMsg work)
        {
            if (work.CleanItems != null)
            {
                ProcessUnitOfWorkFilterCleanItems(work);
            }
            
            if (work.NewItems != null)
            {
                // New items reuse the clean-item handler, so they get the same duplicate check
                // before being added.
                ProcessUnitOfWorkFiltersCleanItems(work.NewItems);
            }

            if (work.RemovedItems != null)
            {
                ProcessUnitOfWorkFiltersRemoveItems(work.RemovedItems);
            }
        }

        private void ProcessUnitOfWorkFilterCleanItems(UnitOfWorkMsg work)
        {
            // A "Filters" message carries the filter list itself, so it goes through the
            // add-if-missing path and stops there.
            if (work.ItemType == "Filters")
            {
                ProcessUnitOfWorkFiltersCleanItems(work.CleanItems);
                return;
            }


            // Only the first clean item is applied; any further clean items in the message are
            // ignored.
            ItemMsg[] items = new[] { work.CleanItems[0] };

            var msg = items[0];

            //filter
            clientDataModel.AllFilters.FirstOrDefault(item => item.PrimaryKey.Equals(work.NameKey, StringComparison.OrdinalIgnoreCase))?.ProcessUnitOfWork(msg);

        }

        #endregion
    }
}
