namespace SimCentral.Server.OSIPIProvider
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Ixvoto.Utilities.Logging;
    using Ixvoto.Utilities.Utilities;
    using OSIsoft.AF;
    using SimCentral.Server.HistorianProvider.Interfaces;

    public partial class OSIPIAssetProvider
    {
        /// <summary>
        /// Finds the AF database that <paramref name="server"/> names as "AF server\database".
        /// </summary>
        /// <param name="server">The AF server and database, "server\database" (leading backslashes allowed)</param>
        /// <param name="actualServerDBName">"server\database" as the AF server spells them</param>
        /// <param name="database">The database found</param>
        /// <param name="tagMappings">The tags of the query; after a server error none is valid (null when the query has none)</param>
        /// <returns>Success, or ServerError with the reason and the AF root failed</returns>
        private HistorianQueryResult CheckDatabaseConnection(string server, out string actualServerDBName, out AFDatabase database, IDictionary<long, Tag> tagMappings)
        {
            actualServerDBName = null;
            database = null;
            string error;

            try
            {
                string[] names = (server ?? string.Empty).TrimStart('\\').Split(new[] { '\\' }, 2);
                PISystem piSystem = null;

                if (this.System == ExternalHistorianProviders.None)
                {
                    error = "The OSIPI AF provider is not available.";
                }
                else if ((piSystem = this.myPISystems[names[0]]) == null)
                {
                    error = string.Format(CultureInfo.CurrentCulture, "AF server '{0}' not found.", names[0]);
                }
                else if ((database = names.Length == 2 ? piSystem.Databases[names[1]] : null) == null)
                {
                    error = string.Format(CultureInfo.CurrentCulture, "AF database '{0}' not found on AF server '{1}'.", names.Length == 2 ? names[1] : string.Empty, piSystem.Name);
                }
                else
                {
                    actualServerDBName = piSystem.Name + "\\" + database.Name;
                    return new HistorianQueryResult { Status = HistorianQueryStatus.Success };
                }
            }
            catch (Exception e)
            {
                LogUtilities.LogError(e, "Connection to AF server '{0}' failed.", server);
                database = null;
                error = string.Format(CultureInfo.CurrentCulture, "Connection to AF server '{0}' failed. {1}", server, e.Message);
            }

            LogUtilities.LogWarning(error);
            if (tagMappings != null)
            {
                HistorianProviderUtils.ResetTagsIfServerError(tagMappings.Values);
            }

            return new HistorianQueryResult
            {
                Status = HistorianQueryStatus.ServerError,
                ErrorMessage = error,
                AFRootStatus = AFRootStatus.Error
            };
        }
    }
}
