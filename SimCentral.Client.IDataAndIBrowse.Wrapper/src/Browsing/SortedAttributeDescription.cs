using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing
{
    /// <summary>
    /// A model class that stores sorted attribute name and sorted order
    /// </summary>
    public class SortedAttributeDescription
    {
        /// <summary>
        /// Gets or sets the name of the attribute
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the sort order
        /// </summary>
        public SortOrder SortOrder { get; set; }
    }
}
