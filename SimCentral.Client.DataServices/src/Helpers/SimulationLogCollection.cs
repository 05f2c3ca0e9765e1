namespace SimCentral.Client.DataServices.Helpers
{
  using System.ComponentModel.Composition;

  using Ixvoto.Utilities.DependencyContainer;
  using Ixvoto.Utilities.NotificationObjects;

  using SimCentral.Client.DataServices.DataAccess;
  using SimCentral.Client.DataServices.DataModel;
  using SimCentral.Client.DataServices.Interfaces;

  /// <summary>
  /// Holds the log entries of a simulation.
  /// </summary>
  [Export(typeof(ISimulationLogCollection))]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class SimulationLogCollection : NotificationObject, ISimulationLogCollection, ISetContext<ISimulationLogCollection, ISimulation>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SimulationLogCollection"/> class.
    /// </summary>
    /// <param name="clientDataAccess">
    /// The client data access.
    /// </param>
    [ImportingConstructor]
    public SimulationLogCollection(IClientDataAccess clientDataAccess)
    {
    }

    /// <summary>
    /// Gets the log collection.
    /// </summary>
    public SimObjectCollection<ILog> LogCollection { get; } = new SimObjectCollection<ILog>();

    /// <summary>
    /// Sets the simulation context.
    /// </summary>
    /// <param name="context">
    /// The simulation.
    /// </param>
    /// <returns>
    /// The <see cref="ISimulationLogCollection"/>.
    /// </returns>
    public ISimulationLogCollection With(ISimulation context)
    {
      // The context is ignored, so the log collection keeps no link back to its simulation.
      return this;
    }
  }
}
