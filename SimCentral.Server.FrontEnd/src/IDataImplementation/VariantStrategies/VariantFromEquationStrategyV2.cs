/*
 * Dispatches equation reads to per-property strategies keyed by the item description's Property
 * keyword. The constructor registers a single entry, ERROR, handled by
 * VariantFromEquationErrorStrategyV2. GetVariant checks its arguments, accepts any IEquation and
 * passes it to ReadVariantValue, which looks up the keyword and calls the registered strategy
 * while holding lockValue. A keyword with no entry, or a non-equation object, gives null.
 */
namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
  using System;
  using System.Collections.Generic;
  using Ixvoto.Utilities.IData;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
  using SimCentral.Server.Shared;
  using SimCentral.Server.SimulationBuilding.Engineering.Equations;
  using SimCentral.Server.SimulationBuilding.Interfaces;

  [System.CLSCompliant(false)]
  public class VariantFromEquationStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        /// <summary>
        /// Filled once in the constructor; a new equation property is supported by adding its
        /// keyword and strategy here.
        /// </summary>
        private readonly IDictionary<SupportedKeywords, IVariantStrategyV2<ISimObject>> variantStrategies =
            new Dictionary<SupportedKeywords, IVariantStrategyV2<ISimObject>>();

        public VariantFromEquationStrategyV2()
        {
            variantStrategies.Add(SupportedKeywords.ERROR, new VariantFromEquationErrorStrategyV2());
        }

        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            if (simObject == null)
            {
                throw new ArgumentNullException("simObject");
            }

            if (itemDescription == null)
            {
                throw new ArgumentNullException("itemDescription");
            }

            if (simObject is IEquation equation)
            {
                return ReadVariantValue(itemDescription, lockValue, equation);
            }

            return null;
        }

        // ReSharper disable once UnusedParameter.Local
        public string GetObjectType(ISimObject simObject)
        {
            return (simObject as Equation)?.ItemTypeString;
        }

        private Variant ReadVariantValue(ItemDescriptionV2 itemDescription, object lockValue, IEquation equation)
        {
            Variant variant = null;

            lock (lockValue)
            {
                if (variantStrategies.ContainsKey(itemDescription.Property))
                {
                    // The same lockValue is passed on. A nested lock on it by the same thread
                    // re-enters rather than blocking, because Monitor locks are reentrant.
                    variant = variantStrategies[itemDescription.Property].GetVariant(equation, itemDescription, lockValue);
                }
            }

            return variant;
        }
    }
}
