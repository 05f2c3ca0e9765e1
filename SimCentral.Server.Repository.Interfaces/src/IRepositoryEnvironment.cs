namespace SimCentral.Server.Repository.Interfaces
{
    /// <summary>
    /// The folders of the repository tree (simulations, libraries, model and thermo types, custom resources).
    /// </summary>
    public interface IRepositoryEnvironment
    {
        string LibraryDirectory { get; }

        string XmlLibraryDirectory { get; }

        string SimDirectory { get; }

        string ModelTypesDirectory { get; }

        string ThermoSystemLibsDirectory { get; }

        string ThermoUserLibsDirectory { get; }

        string CustomTypeDirectory { get; }

        string SimulationTemplateDirectory { get; }
    }
}
