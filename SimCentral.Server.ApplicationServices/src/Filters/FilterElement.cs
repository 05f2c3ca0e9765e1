namespace SimCentral.Server.ApplicationServices.Filters
{
    /// <summary>
    /// FilterElement Class.
    /// </summary>
    public class FilterElement
    {
        /// <summary>
        /// Gets or sets name of the filter.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsApplied.
        /// </summary>
        public bool? IsApplied { get; set; }
    }
}
