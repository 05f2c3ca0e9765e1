using System;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// The environment variables the SimCentral programs read their instance from.
    /// </summary>
    public static class EnvironmentVariables
    {
        /// <summary>
        /// The SimCentral instance (its folders under the instances directory); "default" when unset.
        /// </summary>
        public const string SimCentralInstance = "SIMCENTRAL_INSTANCE";

        public const string DefaultSimCentralInstance = "default";

        /// <summary>
        /// Gives each variable the programs read its default value in this process when it has none.
        /// </summary>
        public static void SetDefaultValuesIfUnspecified()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(SimCentralInstance)))
            {
                Environment.SetEnvironmentVariable(SimCentralInstance, DefaultSimCentralInstance);
            }
        }

        /// <summary>
        /// The SimCentral instance this process runs in.
        /// </summary>
        public static string GetSimCentralInstance() => Environment.GetEnvironmentVariable(SimCentralInstance) ?? DefaultSimCentralInstance;

        /// <summary>
        /// The server's ServerAutoShutdownOnDisconnectWhenNoSimsOpen setting as the simulation manager
        /// reads it ("yes" when unset).
        /// </summary>
        public static string GetAutoShutdownWhenNoSimsOpenToggle() => System.Configuration.ConfigurationManager.AppSettings["ServerAutoShutdownOnDisconnectWhenNoSimsOpen"] ?? "yes";

        /// <summary>
        /// The AutoImportPreference setting (empty when unset).
        /// </summary>
        public static string GetAutoImportPreference() => System.Configuration.ConfigurationManager.AppSettings["AutoImportPreference"] ?? string.Empty;
    }
}
