namespace SimCentral.Server.HistorianProvider.Interfaces
{
    using System.Collections.Generic;
    using System.Globalization;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Logging;
    using Ixvoto.Utilities.Utilities;

    /// <summary>
    /// What the historian providers share: the limit on the tags one search loads, the reset of
    /// tags after a server error, and the provider settings of their add-in.
    /// </summary>
    public static class HistorianProviderUtils
    {
        /// <summary>
        /// True when <paramref name="noOfTagsLoaded"/> has reached the limit; the result then
        /// says that the search found too many tags.
        /// </summary>
        public static bool CheckMaxTags(string elementToSearch, int noOfTagsLoaded, int maxAllowedTags, HistorianQueryResult result)
        {
            if (noOfTagsLoaded < maxAllowedTags)
            {
                return false;
            }

            result.Status = HistorianQueryStatus.UnsupportedError;
            result.ErrorMessage = string.Format(CultureInfo.CurrentCulture, "The search for '{0}' finds more than {1} tags; only the first {1} are loaded.", elementToSearch, maxAllowedTags);
            LogUtilities.LogWarning(result.ErrorMessage);
            return true;
        }

        /// <summary>
        /// After a server error no tag is known to be valid and no value read is kept.
        /// </summary>
        public static void ResetTagsIfServerError(IEnumerable<Tag> tags)
        {
            foreach (Tag tag in tags)
            {
                tag.IsTagValid = false;
                tag.VQT.Reset();
            }
        }

        /// <summary>
        /// A value that the add-in's configuration gives for one of its providers:
        /// "Config": { "provider": { "field": value } } in its addin.json.
        /// </summary>
        public static int GetFieldValueOfProvider(this IAddin addin, string provider, string field)
        {
            return (int)addin.Configuration[provider][field];
        }
    }
}
