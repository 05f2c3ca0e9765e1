namespace SimCentral.Client.Utilities
{
    using System;
    using System.ComponentModel.Composition;
    using System.Configuration;
    using System.IO;

    /// <summary>
    /// The client's folders: the user's libraries and simulations under the user's documents
    /// (SimCentral\Libraries, SimCentral\Simulations), the examples shipped beside the client
    /// (Examples\Libraries, Examples\Simulations), and the simulator's install folder; each can be
    /// set in the application's configuration (appSettings, environment variables expanded).
    /// </summary>
    [Export(typeof(IApplicationEnvironment))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ApplicationEnvironment : IApplicationEnvironment
    {
        private static readonly string UserFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "SimCentral");

        public string MyLibrariesFolder => GetPath(nameof(this.MyLibrariesFolder), Path.Combine(UserFolder, "Libraries"));

        public string MySimulationsFolder => GetPath(nameof(this.MySimulationsFolder), Path.Combine(UserFolder, "Simulations"));

        public string ExampleFolder => GetPath(nameof(this.ExampleFolder), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Examples"));

        public string LibrariesExampleFolder => Path.Combine(this.ExampleFolder, "Libraries");

        public string SimulationsExampleFolder => Path.Combine(this.ExampleFolder, "Simulations");

        /// <summary>The simulator's install folder, empty when it is not set.</summary>
        public string ZaldeLinInstallLocation => GetPath(nameof(this.ZaldeLinInstallLocation), string.Empty);

        private static string GetPath(string key, string defaultPath)
        {
            string path = ConfigurationManager.AppSettings[key];
            return string.IsNullOrWhiteSpace(path) ? defaultPath : Environment.ExpandEnvironmentVariables(path);
        }
    }
}
