/*
 * Dispatches variant reads for an optimization set to a sub-strategy chosen by
 * itemDescription.Property. Only ERRORLIST is registered, and it maps to
 * VariantFromOptimizationSetErrorStrategyV2. The lookup and the sub-strategy call run under a lock
 * on the caller's lockValue, so reads sharing that object do not interleave their
 * compare-and-store of LastObjectValue. GetObjectType is not supported.
 */
using System;
using System.Collections.Generic;
using Ixvoto.Utilities.IData;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    public class VariantFromOptimizationStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        /// <summary>
        /// Maps each property keyword to the strategy that serves it. It is filled once in the
        /// constructor and only read afterwards.
        /// </summary>
        private readonly IDictionary<SupportedKeywords, IVariantStrategyV2<ISimObject>> variantStrategies = new Dictionary<SupportedKeywords, IVariantStrategyV2<ISimObject>>();

        public VariantFromOptimizationStrategyV2()
        {
            // ERRORLIST is the only entry, so any other keyword makes ReadVariantValue return
            // null.
            this.variantStrategies.Add(SupportedKeywords.ERRORLIST, new VariantFromOptimizationSetErrorStrategyV2());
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

            var optimizationSet = simObject as IOptimizationSet;
            if (optimizationSet == null)
            {
                return null;
            }

            return this.ReadVariantValue(itemDescription, lockValue, optimizationSet);
        }

        private Variant ReadVariantValue(ItemDescriptionV2 itemDescription, object lockValue, IOptimizationSet optimizationSet)
        {
            Variant variantValue = null;
            // lockValue must not be null, since locking on null throws ArgumentNullException.
            lock (lockValue)
            {
                // For an unregistered keyword, variantValue stays null.
                if (this.variantStrategies.ContainsKey(itemDescription.Property))
                {
                    // lockValue is passed on, but the error strategy ignores it, so the lock is
                    // not taken twice.
                    variantValue = this.variantStrategies[itemDescription.Property].GetVariant(optimizationSet, itemDescription, lockValue);
                }
            }

            return variantValue;
        }

        public string GetObjectType(ISimObject simObject)
        {
            // This method always throws; callers must get the object type elsewhere, such as from
            // the sub-strategy.
            throw new NotSupportedException("VariantFromOptimizationStrategyV2 doesn’t support GetObjectType method");
        }
    }
}
