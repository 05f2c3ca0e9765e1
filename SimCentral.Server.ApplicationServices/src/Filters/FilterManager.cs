/*
 * Routes filter requests from session messages to a single shared FilterFile. A fetch with an
 * empty key lists every filter, otherwise it loads the one filter named by the key, and each
 * result is appended as an ItemMsg to the caller's list. An update first builds and saves a filter
 * from the new items, then deletes each removed item that is a filter. A new filter comes from a
 * "Filter" item, whose name must pass validation, and a "FilterElement" item whose strings become
 * its elements.
 */
namespace SimCentral.Server.ApplicationServices.Filters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixvoto.RuleEngine.RulesFramework;
    using Ixvoto.Utilities;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.Shared;

    /// <summary>
    /// FilterManager.
    /// </summary>
    public static class FilterManager
    {
        /// <summary>
        /// FilterType and IsCustom are keys into an item's Strings and Bools, Filter and
        /// FilterElement are compared with ItemMsg.ItemType, and Filters marks a listing reply.
        /// </summary>
        private const string FilterType = "FilterType";

        /// <summary>
        /// FilterElement.
        /// </summary>
        public const string FilterElement = "FilterElement";

        private const string Filter = "Filter";
        private const string Filters = "Filters";
        private const string IsCustom = "IsCustom";

        /// <summary>
        /// Created once at type initialization and shared by all calls, so its repository and write
        /// lock are shared too.
        /// </summary>
        private static readonly IFilterFile filterFile = new FilterFile();

        /// <summary>
        /// Fetch filters.
        /// </summary>
        /// <param name="nameKey">The name key of the filter.</param>
        /// <param name="cleanItems">Filter item messages.</param>
        /// <param name="work">Work.</param>
        public static void FetchFilter(NameKey nameKey, List<ItemMsg> cleanItems, UnitOfWorkMsg work)
        {
            if (string.IsNullOrEmpty(nameKey.OriginalKey))
            {
                IEnumerable<Filter> filterList = filterFile.Filters;
                // The reply is marked as a filter list; filters listed here have no elements,
                // because the listing reads only their attributes.
                work.ItemType = Filters;
                foreach (Filter filter in filterList)
                {
                    filter.Assemble(cleanItems);
                }
            }
            else
            {
                // A missing filter surfaces as a FileNotFoundException from FilterFile.
                Filter filter = FetchFilter(nameKey);

                if (filter != null)
                {
                    filter.Assemble(cleanItems);
                }
            }
        }

        /// <summary>
        /// Update from unit of work.
        /// </summary>
        /// <param name="work">Unit of work.</param>
        public static void UpdateFromUnitOfWork(UnitOfWorkMsg work)
        {
            // Creat new Filter and Save it
            if (work.NewItems != null)
            {
                // Creation runs before the deletions, so a filter both added and removed in one
                // unit of work ends up deleted.
                CreateNewFilter(work.NewItems);
            }

            if (work.RemovedItems != null)
            {
                // Each removed item is handled in turn.
                foreach (ItemMsg removedItem in work.RemovedItems)
                {
                    // Removed items that are not filters are skipped inside DeleteFilter.
                    DeleteFilter(removedItem);
                }
            }
        }

        private static Filter FetchFilter(NameKey nameKey)
        {
            if (string.IsNullOrEmpty(nameKey.OriginalKey))
            {
                throw new ArgumentNullException("nameKey", "nameKey of the Filter must not be null or empty");
            }

            // The key's first name gives the filter type and its suffix at 1 gives the filter
            // name, the order FilterFile.FetchFilter takes them in.
            string filterType = nameKey.FirstName;
            string filterName = nameKey.GetPrimaryKeySuffix(1);
            return filterFile.FetchFilter(filterType, filterName);
        }

        private static void CreateNewFilter(ItemMsg[] newItems)
        {
            // Only the first Filter item is used. First throws InvalidOperationException when
            // there is none, and likewise below when there is no FilterElement item.
            ItemMsg newFilter = newItems.First(item => item.ItemType == Filter);

            // Validation runs before anything is built, so a rejected name leaves the stored
            // filters untouched.
            ValidateFilterName(newFilter.Name);

            // IsCustom must be present in Bools, because the dictionary indexer throws on a
            // missing key.
            Filter newAddedFilter = new Filter(newFilter.Name)
            {
                FilterType = ItemMessageUtilities.GetValue<string>(newFilter.Strings, FilterType),
                IsCustom = newFilter.Bools[IsCustom]
            };
            CreateFilterElementObject(newItems.First(item => item.ItemType == FilterElement), newAddedFilter);
            // Saving replaces any stored filter with the same type and name but keeps that
            // filter's stored IsCustom value.
            filterFile.CreateFilter(newAddedFilter);
        }

        private static void ValidateFilterName(string newName)
        {
            // Null, empty and whitespace-only names are rejected here, before the naming rule is
            // looked up.
            if (string.IsNullOrWhiteSpace(newName))
            {
                throw new ArgumentException("Filter name can't be empty");
            }

            // Validate filter name rules.
            var fileNameValidator = DependencyContainer.ServiceProvider.GetService<INamingRuleFactory>(DependencyContainer.ServiceProvider.Instance).GetFilterNameRule();
            RuleValidator.ValidateNameRule(fileNameValidator, newName);
        }

        private static void DeleteFilter(ItemMsg removedItem)
        {
            // Only the name and type are filled in, because FilterFile finds the entry to remove
            // by those two values alone.
            if (removedItem.ItemType == Filter)
            {
                string filterType = ItemMessageUtilities.GetValue<string>(removedItem.Strings, FilterType);
                Filter removedFilter = new Filter(removedItem.Name)
                {
                    FilterType = filterType,
                };
                filterFile.DeleteFilter(removedFilter);
            }
        }

        private static void CreateFilterElementObject(ItemMsg filterElementMsg, Filter filter)
        {
            foreach (KeyValuePair<string, string> element in filterElementMsg.Strings)
            {
                FilterElement filterElement = new FilterElement { Name = element.Key };
                bool isApplied;
                // bool.TryParse ignores case, so "True" and "false" both parse; null or any other
                // text leaves IsApplied null, which is saved as an empty IsApplied element.
                if (bool.TryParse(element.Value, out isApplied))
                {
                    filterElement.IsApplied = isApplied;
                }

                filter.FilterElements.Add(filterElement);
            }
        }
    }
}
