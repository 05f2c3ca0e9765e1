using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Interfaces;

namespace SimCentral.Client.ViewModel.Filters
{
    /// <summary>
    /// View model to build tabular structure for filter
    /// </summary>
    public class TabularFilterCollectionElement : RootFilterElementViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TabularFilterCollectionElement"/> class.
        /// </summary>
        /// <param name="element">The element containing child elements to build a filter structure</param>
        /// <param name="filterService">Instance of filter service</param>
        public TabularFilterCollectionElement(FilterElementViewModel element, IFilterService filterService)
            : base(element, filterService)
        {
            // Every tabular filter layout starts at two columns; callers may change this
            // afterwards through the settable property.
            this.NumberOfColumn = 2;
        }

        /// <summary>
        /// Number of columns the filter elements are laid out in; nothing here checks that it stays
        /// positive.
        /// </summary>
        public int NumberOfColumn { get; set; }
    }
}
