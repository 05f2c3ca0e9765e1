/*
 * Reads a Variant from a trend by looking up the requested keyword in a table of per-keyword
 * strategies. The constructor fills the table with the value-with-timestamp reader and the history
 * reader. GetVariant checks its arguments, returns null for objects that are not trends, and then
 * delegates under the caller's lock object. A keyword without an entry yields null.
 */
namespace SimCentral.Server.FrontEnd.Entities.Plot
{
    using System.Collections.Generic;

    using SimCentral.Server.FrontEnd.IDataImplementation;
    using SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;

    using Ixvoto.Utilities.IData;
    using Ixvoto.Utilities.Utilities;
    using static Ixvoto.Utilities.IData.SupportedKeywords;

    public class VariantFromTrendStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        /// <summary>
        /// Filled only in the constructor; afterwards it is only read, under the caller's lock.
        /// </summary>
        private readonly IDictionary<SupportedKeywords, IVariantStrategyV2<Trend>> variantStrategies =
            new Dictionary<SupportedKeywords, IVariantStrategyV2<Trend>>();

        public VariantFromTrendStrategyV2()
        {
            AddStrategies();
        }

        private void AddStrategies()
        {
            // VALUETSREAD and HISTORYVALUE are the only keywords a trend answers; Add throws on a
            // duplicate key, so each keyword maps to a single strategy.
            variantStrategies.Add(VALUETSREAD, new VariantFromVariableValueTimeStampStrategyV2());
            variantStrategies.Add(HISTORYVALUE, new VariantFromVariableValueTimeStampHistoryStrategyV2());
        }

        /// <inheritdoc />
        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            simObject.ThrowIfNullArgument("simObject", "");
            itemDescription.ThrowIfNullArgument("itemDescription", "");

            // Objects that are not a Trend give null rather than an exception.
            if (!(simObject is Trend trend))
            {
                return null;
            }

            return ReadVariantValue(itemDescription, lockValue, trend);
        }

        public string GetObjectType(ISimObject simObject)
        {
            return (simObject as Trend)?.ItemTypeString;
        }

        private Variant ReadVariantValue(ItemDescriptionV2 itemDescription, object lockValue, Trend trend)
        {
            Variant variant = null;

            // lockValue must not be null, since lock on a null reference throws. The strategy
            // lookup and the read both run while the lock is held.
            lock (lockValue)
            {
                if (variantStrategies.ContainsKey(itemDescription.Property))
                {
                    variant = variantStrategies[itemDescription.Property].GetVariant(trend, itemDescription, lockValue);
                }
            }

            return variant;
        }
    }
}
