//----------------------------------------------
//
// Contains the schema of Filter
//
//----------------------------------------------

using System;
using System.Collections.ObjectModel;

using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Collections;


namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter
{
    /// <summary>
    /// Contains information used for filter
    /// </summary>
    public class Filter
    {
        private readonly Collection<string> selectedAttributes = new Collection<string>();

        /// <summary>
        /// Gets or sets the filter criteria
        /// </summary>
        public FilterEntity FilterCriteria { get; set; }

        /// <summary>
        /// Gets or sets the cursor criteria
        /// </summary>
        public FilterEntity CursorCriteria { get; set; }

        /// <summary>
        /// Gets or sets the cursor index
        /// </summary>
        public uint? CursorIndex { get; set; }

        /// <summary>
        /// Gets the selected attributes collection
        /// </summary>
        public Collection<string> SelectedAttributes
        {
            get
            {
                return this.selectedAttributes;
            }
        }

        /// <summary>
        /// Gets the sort attributes collection
        /// </summary>
        public SortOrderCollection SortAttributes
        {
            get
            {
                return this.sortAttributes;
            }
        }

        /// <summary>
        /// The sort list is fixed at creation, so callers change its contents and never replace it.
        /// </summary>
        private readonly SortOrderCollection sortAttributes = new SortOrderCollection();

        /// <summary>
        /// Starts at int.MaxValue, which is 2147483647 and half the uint range, as the default when
        /// no limit is set.
        /// </summary>
        private uint maxEntities = int.MaxValue;

        /// <summary>
        /// Gets or sets the max number of entities which will satisfy the filter
        /// </summary>
        public uint MaxEntities
        {
            get { return this.maxEntities; }
            set
            {
                // Zero is rejected, so a filter always allows at least one entity.
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                this.maxEntities = value;
            }
        }
    }
}
