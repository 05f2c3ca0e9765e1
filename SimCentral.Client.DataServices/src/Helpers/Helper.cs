namespace SimCentral.Client.DataServices.Helpers
{
  using Ixvoto.Utilities.DependencyContainer;
  using SimCentral.Client.DataServices.Interfaces;
  using SimCentral.Client.DataServices.DataModel;

  /// <summary>
  /// Helper class for SimulationExternalSubscriptionService methods.
  /// </summary>
  public static class Helper
  {
    /// <summary>
    /// Helper method to return SimulationExternalSubscription.
    /// </summary>
    /// <param name="_this">The simulation in SIM mode.</param>
    /// <returns>The SimulationExternalSubscription.</returns>
    public static ISimulationExternalSubscription SimulationExternalSubscription(this ISimulation _this)
    {
      // The subscription is created once per simulation and cached as an extension. Later calls
      // return the same instance.
      ISimulationExternalSubscription subscription = _this.GetExtension<ISimulationExternalSubscription>();

      if (subscription != null)
      {
        return subscription;
      }

      // The simulation is passed as context so the created instance is bound to this simulation.
      subscription = ServiceProvider.Instance.GetInstance<ISimulationExternalSubscription, ISimulation>(_this);
      _this.AddExtension(subscription);

      return subscription;
    }

    /// <summary>
    /// The get simulation log collection.
    /// </summary>
    /// <param name="simulation">
    /// The simulation.
    /// </param>
    /// <returns>
    /// The <see cref="ISimulationLogCollection"/>.
    /// </returns>
    public static ISimulationLogCollection GetSimulationLogCollection(this ISimulation simulation)
    {
      var logCollection = simulation.GetExtension<ISimulationLogCollection>();

      if (logCollection != null)
      {
        return logCollection;
      }

      // Same get-or-create pattern as the subscription: one log collection per simulation.
      logCollection = ServiceProvider.Instance.GetInstance<ISimulationLogCollection, ISimulation>(simulation);
      simulation.AddExtension(logCollection);

      return logCollection;
    }

    /// <summary>
    /// Creates or returns extension.
    /// </summary>
    /// <param name="_this">simulation.</param>
    /// <returns>SimulationOpeningContext.</returns>
    public static ISimulationOpeningContext SimulationOpeningContextData(this ISimulation _this)
    {
      ISimulationOpeningContext simulationOpeningContext = _this.GetExtension<ISimulationOpeningContext>();

      if (simulationOpeningContext != null)
      {
        return simulationOpeningContext;
      }

      // If no context was registered at open time, a default one is created with the flag set to
      // false.
      simulationOpeningContext = new SimulationOpeningContext(false);
      _this.AddExtension(simulationOpeningContext);

      return simulationOpeningContext;
    }

    /// <summary>
    /// Creates extension.
    /// </summary>
    /// <param name="_this">simulation.</param>
    /// <param name="isNewSim">Indicates whether it is a new simulation.</param>
    internal static void AddSimulationOpeningContextExtension(this ISimulation _this, bool isNewSim)
    {
      ISimulationOpeningContext simulationOpeningContext = new SimulationOpeningContext(isNewSim);

      // This adds a new extension unconditionally, so it should run before
      // SimulationOpeningContextData creates the default one.
      _this.AddExtension(simulationOpeningContext);
    }
  }
}
