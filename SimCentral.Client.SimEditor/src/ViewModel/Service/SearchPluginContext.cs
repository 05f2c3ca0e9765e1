using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.Interfaces;
using System.Collections.Generic;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    /// <summary>
    /// SearchPlugin data context class, it has all data which is attached with a sim object for search
    /// </summary>
    public class SearchPluginContext : NotificationObject
    {
        /// <summary>
        /// represent a graphical object which has been searched.
        /// </summary>
        private IGraphicalObject currentItem;

        /// <summary>
        /// Searched item collection, it will store the graphical objects which matches or partially matches the search text.
        /// </summary>
        public List<IGraphicalObject> SearchedItems { get; set; } = new List<IGraphicalObject>();

        /// <summary>
        /// A collection of graphical flowsheet id. This collection will be added in a order.
        /// </summary>
        public readonly List<string> FlowsheetIds = new List<string>(10);

        private string searchText;

        /// <summary>
        /// Gets/Sets SearchText
        /// </summary>
        public string SearchText
        {
            get
            {
                return this.searchText;
            }
            set
            {
                if (this.searchText != value)
                {
                    this.searchText = value;
                    OnPropertyChanged(nameof(this.SearchText));
                }
            }
        }

        /// <summary>
        /// Gets/Sets IsSearchOpenedOnGraphicalFlowsheet
        /// </summary>
        public bool IsSearchOpenedOnGraphicalFlowsheet { get; set; }

        /// <summary>
        /// last searched flowsheet Id
        /// </summary>
        public string LastSearchedFlowsheetId { get; set; }

        /// <summary>
        /// get the previous item from the collection.
        /// </summary>
        /// <returns>previous item.</returns>
        public IGraphicalObject GetPreviousItem()
        {
            if (this.currentItem == null)
            {
                // The first step backward starts at the last hit. An empty list throws here, so
                // callers check the count first.
                this.currentItem = this.SearchedItems[this.SearchedItems.Count - 1];
                return this.currentItem;
            }

            return this.currentItem = this.SearchedItems.GetPreviousItem(this.currentItem);
        }

        /// <summary>
        /// get the next item from the collection.
        /// </summary>
        /// <returns>next item.</returns>
        public IGraphicalObject GetNextItem()
        {
            if (this.currentItem == null)
            {
                // The first step forward starts at the first hit; like GetPreviousItem this needs
                // at least one item.
                this.currentItem = this.SearchedItems[0];
                return this.currentItem;
            }

            return this.currentItem = this.SearchedItems.GetNextItem(this.currentItem);
        }

        /// <summary>
        /// reset current object and collection.
        /// </summary>
        public void Reset()
        {
            this.SearchedItems.Clear();
            this.FlowsheetIds.Clear();
            // Clearing the current item makes the next step start again at either end of the list.
            this.currentItem = null;
        }
    }

    /// <summary>
    /// SimObject extension method to get SearchPluginContext for searching flowsheet simulations
    /// </summary>
    public static class FlowsheetSearchContextExtension
    {
        /// <summary>
        /// get SearchPluginContext for the overloaded data extension
        /// </summary>
        /// <param name="mainFlowsheet">FlowsheetSearchContext for the overloaded simObject</param>
        /// <returns>the search plugin context attached to the flowsheet.</returns>
        public static SearchPluginContext GetFlowsheetSearchContext(this IFlowsheet mainFlowsheet)
        {
            // The context is created once for each flowsheet and then reused, so it can be shared
            // across editor canvases and plugin instances.
            SearchPluginContext searchPluginContext = mainFlowsheet.GetExtension<SearchPluginContext>();

            if (searchPluginContext == null)
            {
                searchPluginContext = new SearchPluginContext();
                mainFlowsheet.AddExtension<SearchPluginContext>(searchPluginContext);
            }

            return searchPluginContext;
        }
    }
}
