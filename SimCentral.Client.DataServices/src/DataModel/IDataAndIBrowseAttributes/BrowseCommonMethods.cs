namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>
    /// Defines class for common methods
    /// </summary>
    public static class BrowseCommonMethods
    {
        /// <summary>
        /// Gets the name of the element.
        /// </summary>
        /// <param name="elementName">Name of the element.</param>
        /// <returns>Element name</returns>
        internal static string GetElementName(string elementName)
        {
            // Returns the input unchanged, including null.
            return elementName;
        }
    }
}
