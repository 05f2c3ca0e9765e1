namespace SimCentral.Client.Utilities
{
    /// <summary>
    /// The folders the desktop client works in: the user's libraries and simulations, the shipped
    /// examples, and where the simulator is installed.
    /// </summary>
    public interface IApplicationEnvironment
    {
        string MyLibrariesFolder { get; }

        string MySimulationsFolder { get; }

        string ExampleFolder { get; }

        string LibrariesExampleFolder { get; }

        string SimulationsExampleFolder { get; }

        string ZaldeLinInstallLocation { get; }
    }
}
