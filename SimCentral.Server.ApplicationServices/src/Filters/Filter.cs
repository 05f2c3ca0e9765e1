namespace SimCentral.Server.ApplicationServices.Filters
{
    using System;
    using System.Collections.Generic;
    using NextGenServices.Contract.ISimSessionService.Messages;

    /// <summary>
    /// Filter.
    /// </summary>
    public class Filter : RoleObject
    {
        private readonly List<FilterElement> filterElements = new List<FilterElement>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Filter"/> class.
        /// </summary>
        /// <param name="name">Name of the filter.</param>
        public Filter(string name)
            : base(null, name, "Filter")
        {
        }

        /// <summary>
        ///  Gets FilterElements.
        /// </summary>
        public List<FilterElement> FilterElements
        {
            get
            {
                return this.filterElements;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is custom filter.
        /// </summary>
        public bool IsCustom { get; set; }

        /// <summary>
        /// Gets or sets filtet type.
        /// </summary>
        public string FilterType { get; set; }

        /// <summary>
        /// Gets or sets the default filter.
        /// </summary>
        public string DefaultFilter { get; set; }

        /// <inheritdoc />
        public override ItemMsg AssembleItemMsg()
        {
            ItemMsg filterMessage = base.AssembleItemMsg();

            // The dictionaries are replaced here, so any strings or bools set by the base assembly
            // are thrown away.
            filterMessage.Strings = new Dictionary<string, string>();
            filterMessage.Bools = new Dictionary<string, bool>();

            // The revision is always 1, because a filter read from the store has no revision
            // history.
            filterMessage.ObjectRevision = 1;
            filterMessage.ItemType = this.ItemType;
            filterMessage.Strings["FilterName"] = this.Name;
            filterMessage.Strings["FilterType"] = this.FilterType;
            filterMessage.Bools["IsCustom"] = this.IsCustom;
            // Each element becomes a key of the form "Element-" plus its name, so two elements
            // with the same name make Add throw.
            this.AddFilterElements(filterMessage.Strings);

            return filterMessage;
        }

        /// <inheritdoc />
        public override RoleObject CopyItem(RoleObject parent, string newName)
        {
            // The type, the custom flag and the elements carry over to the copy under the new name.
            Filter copy = new Filter(newName);
            copy.FilterType = this.FilterType;
            copy.IsCustom = this.IsCustom;
            copy.FilterElements.AddRange(this.FilterElements);
            return copy;
        }

        /// <summary>
        /// Assemble the filter elements.
        /// </summary>
        /// <param name="items">All the filter element list.</param>
        public void Assemble(List<ItemMsg> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items", "items cannot be null in AssembleFilter");
            }

            items.Add(this.AssembleItemMsg());
        }

        private void AddFilterElements(Dictionary<string, string> stringMessage)
        {
            foreach (FilterElement filterElement in this.FilterElements)
            {
                if (filterElement.IsApplied != null)
                {
                    stringMessage.Add("Element-" + filterElement.Name, filterElement.IsApplied.Value.ToString());
                }
                else
                {
                    // A null value marks an element whose applied state is unknown, which is
                    // different from an explicit "False".
                    stringMessage.Add("Element-" + filterElement.Name, null);
                }
            }
        }
    }
}
