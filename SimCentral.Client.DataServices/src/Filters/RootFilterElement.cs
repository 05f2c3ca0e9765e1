using System.Collections.Generic;

namespace SimCentral.Client.DataServices.Filters
{
    /// <summary>
    /// Class for the filter element of Filter data.
    /// </summary>
    public class RootFilterElement : FilterElement
    {
        /// <summary>
        /// A top-level filter element holding one level of child elements.
        /// </summary>
        public RootFilterElement()
        {
            FilterElements = new List<FilterElement>();
        }

        public List<FilterElement> FilterElements { get; private set; }
    }
}
