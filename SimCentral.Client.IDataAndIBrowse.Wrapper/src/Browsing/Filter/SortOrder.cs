namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter
{
    /// <summary>
    /// This enum represents all the possible sort order
    /// </summary>
    public enum SortOrder
    {
        /// <summary>
        /// Ascending
        /// </summary>
        Ascending = 0,
        /// <summary>
        /// Descending
        /// </summary>
        Descending
    }
}
