namespace SimCentral.Client.DataServices.Helpers
{
  using System;

  using Ixvoto.Utilities.DependencyContainer;
  using SimCentral.Client.DataServices.DataModel;
  using SimCentral.Client.DataServices.Interfaces;

  /// <summary>
  /// Extensions to the ISimObject types for attaching the UomConverter
  /// </summary>
  public static class ExtensionHelper
  {
    /// <summary>
    /// The generic UomConverter that happens to use SimCentral's global ui defaults for conversion.
    /// </summary>
    public static Func<IUomConverter> GenericUomConverter = () => ServiceProvider.Instance.GetService<IUomConverter>();

    /// <summary>
    /// Gets or sets the UomConverter that is attached to a simulation object.
    /// </summary>
    /// <param name="simObject">
    /// The parentObject.
    /// </param>
    /// <returns>
    /// The <see cref="IUomConverter"/>.
    /// </returns>
    public static IUomConverter UomConverter(this ISimObject simObject)
    {
      // short-cut!
      if (simObject.Sim != null)
      {
        // will return either a SimulationUomConverter or the 'generic']
        return UomConverter(simObject.Sim);
      }
      else
      { // Non-simulation object, don't want to attach to simulation object
        // Objects without a simulation share the generic converter, so no slate-based scaling
        // applies to them.
        return GenericUomConverter();
      }
    }

    /// <summary>
    /// Retrieves the uom converter for the simulation.
    /// </summary>
    /// <param name="_this">ISimulation.</param>
    /// <returns>IUomConverter.</returns>
    public static IUomConverter UomConverter(this ISimulation _this)
    {
      // The converter is created lazily and cached on the simulation, so every object in the same
      // simulation shares one instance and its slate.
      var uomConverter = _this.GetExtension<IUomConverter>();

      if (uomConverter != null)
      {
        return uomConverter;
      }

      uomConverter = new SimulationUomConverter(_this, ServiceProvider.Instance.GetService<IClientDataModel>());
      _this.AddExtension(uomConverter);
      return uomConverter;
    }
  }
}
