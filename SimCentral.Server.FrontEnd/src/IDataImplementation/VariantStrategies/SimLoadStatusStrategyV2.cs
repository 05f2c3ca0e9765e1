/*
 * Answers, for a simulation name carried in a variant, whether that simulation cannot be found.
 * The injected finder is called with the name, and the result is a boolean variant that is true
 * when the finder returns null.
 */
namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
  using System;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
  using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

  [System.CLSCompliant(false)]
  public partial class SimLoadStatusStrategyV2 : IVariantStrategyV2<Variant>
  {
    private readonly Func<string, ISimulation> simulationFinderByNameFunc;

    public SimLoadStatusStrategyV2(Func<string, ISimulation> simulationFinderByNameFunc)
    {
      this.simulationFinderByNameFunc = simulationFinderByNameFunc;
    }

    public Variant GetVariant(Variant simObject, ItemDescriptionV2 itemDescription, object lockValue)
    {
      VariantReader reader = new VariantReader(simObject);
      // A null or empty name yields no variant at all. There is no change detection, so every
      // valid name yields a variant.
      if (!(reader.GetAsString() is string simName) || string.IsNullOrEmpty(simName)) return null;

      return VariantFactory.MakeVariantValue(simulationFinderByNameFunc(simName) == null);
    }

    // The object is a simulation name, which has no object type.
    public string GetObjectType(Variant simObject) => throw new NotSupportedException("SimLoadStatusStrategyV2 doesn't support GetObjectType method");
  }
}
