namespace SimCentral.Server.ConsoleServiceHost
{
    using System;
    using System.ComponentModel.Composition.Hosting;
    using System.Configuration;
    using System.Globalization;
    using System.Linq;

    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Logging;

    using SimCentral.Server.LibraryManagement.Managers;
    using SimCentral.Server.LibraryManagement.LibraryConverter;

    /// <summary>
    /// The start steps a SimCentral server host takes before it serves (licensing environment,
    /// logging, localisation, MEF, library conversion).
    /// </summary>
    public abstract class SimCentralServiceBaseClass
    {
        /// <summary>
        /// The environment variables the licensing reads, taken from the application settings of
        /// the same name when the environment does not set them.
        /// </summary>
        private static readonly string[] LicensingEnvironmentVariables = { "MELNOVO_LICENSE_SERVER_LIST", "SC_CHECK_LAAS_ONLY" };

        protected static void SetEnvironmentVariableForLicensing()
        {
            foreach (var name in LicensingEnvironmentVariables)
            {
                var setting = ConfigurationManager.AppSettings[name];
                if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(name)) && !string.IsNullOrEmpty(setting))
                {
                    Environment.SetEnvironmentVariable(name, setting);
                }
            }
        }

        /// <summary>
        /// Sets the log level from the "logLevel" setting and logs the start of the named host.
        /// </summary>
        protected static void InitializeLogging(string applicationName)
        {
            var logLevel = ConfigurationManager.AppSettings["logLevel"];
            if (!string.IsNullOrEmpty(logLevel))
            {
                LogConfigurationUtilities.SetLogLevel(logLevel);
            }

            LogUtilities.LogInfo("{0} starting", applicationName);
        }

        /// <summary>
        /// Every thread of the server formats and reads numbers in the culture it started with.
        /// </summary>
        protected static void InitializeLocalization()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture;
            CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentUICulture;
        }

        protected static void InitializeMef(string partsAssemblies, string experimentalFeatures)
        {
            if (!MefBootstrap.InitializeMef(partsAssemblies, experimentalFeatures))
            {
                throw new InvalidOperationException("MEF could not be initialized from: " + partsAssemblies);
            }
        }

        /// <summary>
        /// Runs every library converter MEF exports (the shipped XML libraries into binary ones),
        /// then opens the repository's libraries, as the application startup does before a
        /// simulation opens (SimManager waits for LibManager.InitLibrariesTask).
        /// </summary>
        protected static void ConvertSimCentralLibraries()
        {
            var container = ServiceProvider.GetService<CompositionContainer>();
            foreach (var converter in container.GetExportedValues<ILibraryConverter>().ToList())
            {
                converter.Convert();
            }

            LibManager.InitializeAsync(0);
        }
    }
}
