namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
  using System.Diagnostics.CodeAnalysis;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
  using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
  using SimCentral.Server.Shared;

  /// <summary>
  /// The solve status data point.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public partial class SolveStatusDataPoint : IVariantStrategyV2<ISimObject>
  {
    /// <summary>
    /// Gets the variant.
    /// </summary>
    /// <param name="simObject">The sim object.</param>
    /// <param name="itemDescription">The item description.</param>
    /// <param name="lockValue">The lock value.</param>
    /// <returns>.</returns>
    public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
    {
      // The cast is unchecked, so any object that is not a simulation throws an invalid cast
      // exception here.
      ISimulation simulation = (ISimulation)simObject;
      // Reports the run engine tick, and does so on every call because no last-value comparison is
      // made.
      return VariantFactory.MakeVariantValue(simulation.SimulationUndoRedo.RunEngineMediator.Tick);
    }

    public string GetObjectType(ISimObject simObject) => simObject?.ItemTypeString;
  }
}
