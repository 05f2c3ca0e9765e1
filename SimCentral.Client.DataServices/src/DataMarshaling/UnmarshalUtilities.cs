namespace SimCentral.Client.DataServices.DataMarshaling
{
    using NextGenServices.Proxy.ISimSessionService.SimSessionService;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using System;

    /// <summary>
    /// Utility methods for unmarshal class
    /// </summary>
    public static class UnmarshalUtilities
    {
        #region Static methods

        /// <summary>
        /// Returns true if the Item is a Connector.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>True if the Item Is a Connector.</returns>
        public static bool IsConnector(ItemMsg item)
        {
            // The comparison is ordinal and case-sensitive, so any other casing is not treated as
            // a connector.
            return item.Strings != null &&
                   item.Strings.ContainsKey("Implementation") &&
                   (item.Strings["Implementation"] == "Connector");
        }

        /// <summary>
        /// Returns true if the Item is a port.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        /// True if the Item Is a Port.
        /// </returns>
        public static bool IsPort(ItemMsg item)
        {
            // Matches either classification, so callers that must tell templates from instances
            // need IsPortTemplate or IsPortInstance.
            return IsPortHelper(item, "PortTemplate") ||
                   IsPortHelper(item, "PortInstance");
        }

        /// <summary>
        /// Returns true if the Item is a port instance.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        /// True if the Item Is a Port Instance.
        /// </returns>
        public static bool IsPortInstance(ItemMsg item)
        {
            return IsPortHelper(item, "PortInstance");
        }

        /// <summary>
        /// Returns true if the Item is a port template.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        /// True if the Item Is a Port Template.
        /// </returns>
        public static bool IsPortTemplate(ItemMsg item)
        {
            return IsPortHelper(item, "PortTemplate");
        }

        /// <summary>
        /// Determines whether [is port helper] [the specified item].
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="portType">Type of the port.</param>
        /// <returns>
        ///   <c>true</c> if [is port helper] [the specified item]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsPortHelper(ItemMsg item, string portType)
        {
            // A null Strings dictionary or a missing Classification key yields false rather than
            // an exception.
            return item.Strings != null &&
                   item.Strings.ContainsKey("Classification") &&
                   (item.Strings["Classification"] == portType);
        }
        #endregion
    }
}
