using SimCentral.Client.DataServices.DataModel.Abstract;

namespace SimCentral.Client.DataServices.DataModel.Abstract
{
    /// <summary>
    /// A container carries container monitoring on top of per-object monitoring.
    /// </summary>
    public interface IContainer : IContainerObject
    {
        IMoniteredContainer ContainerMonitoring { get; }

        /// <summary>
        /// The names of the connectors in the container (a simulation).
        /// </summary>
        System.Collections.Generic.List<string> AllConnectorsInSimulation { get; }
    }

    public interface IContainerObject
    {
        IMonitoredObject Monitoring { get; }

        /// <summary>
        /// Check this before reading Monitoring.
        /// </summary>
        bool IsMonitoringSet();

        string Name { get; set; }

        IContainer Container { get; }
    }
}
