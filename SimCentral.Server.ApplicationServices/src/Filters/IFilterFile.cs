namespace SimCentral.Server.ApplicationServices.Filters
{
    using System.Collections.Generic;

    /// <summary>
    /// Filter Repository Interface.
    /// </summary>
    public interface IFilterFile
    {
        /// <summary>
        /// Gets all the filters.
        /// </summary>
        IEnumerable<Filter> Filters { get; }

        /// <summary>
        /// Create filter.
        /// </summary>
        /// <param name="filter">Filter.</param>
        void CreateFilter(Filter filter);

        /// <summary>
        /// Delete filter.
        /// </summary>
        /// <param name="filter">Filter.</param>
        void DeleteFilter(Filter filter);

        /// <summary>
        /// Fetch filter.
        /// </summary>
        /// <param name="filterType">Filter type.</param>
        /// <param name="filterName">Filter name.</param>
        /// <returns>Instance of filter class.</returns>
        Filter FetchFilter(string filterType, string filterName);
    }
}
