/*
 * Base for trend strategies: subclasses supply GetVariant, while GetObjectType is shared and
 * returns the trend's own ItemTypeString.
 */
namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
  using SimCentral.Server.SimulationBuilding.Engineering.Trends;

  // ReSharper disable once UnusedParameter.Local
    public abstract class TrendStrategyBaseV2 : IVariantStrategyV2<Trend>
    {
        public abstract Variant GetVariant(Trend simObject, ItemDescriptionV2 itemDescription, object lockValue);

        public string GetObjectType(Trend simObject)
        {
            return simObject.ItemTypeString;
    }
  }
}
