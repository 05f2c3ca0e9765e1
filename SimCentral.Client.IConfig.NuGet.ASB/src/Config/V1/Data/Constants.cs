namespace SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data
{
    /// <summary>
    /// Provides constant values relevant to the configuration data contracts.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Revision number of the configuration data contracts.
        /// </summary>
        public const int ContractRevision = 1;
    }
}
