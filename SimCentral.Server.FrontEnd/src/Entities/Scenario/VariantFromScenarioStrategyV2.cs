/*
 * Reads scenario values as variants, keyed by property keyword. GetVariant rejects null arguments,
 * accepts only Scenario objects, and under the caller's lock hands the request to the strategy
 * registered for the item's property. Only RUNSTATE is registered, so any other keyword, or any
 * non-scenario object, yields null. GetObjectType is not offered by this class.
 */
using System;
using System.Collections.Generic;
using Ixvoto.Utilities.IData;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.FrontEnd.IDataImplementation;
using SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Entities.Scenario
{
    using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;

    public class VariantFromScenarioStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        /// <summary>
        /// Holds one strategy per supported keyword; it is filled only in the constructor.
        /// </summary>
        private readonly IDictionary<SupportedKeywords, IVariantStrategyV2<Scenario>> variantStrategies =
            new Dictionary<SupportedKeywords, IVariantStrategyV2<Scenario>>();

        public VariantFromScenarioStrategyV2()
        {
            variantStrategies.Add(SupportedKeywords.RUNSTATE, new VariantFromScenarioRunStateStrategyV2());
        }

        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            if (simObject == null)
                throw new ArgumentNullException(nameof(simObject));
            if (itemDescription == null)
                throw new ArgumentNullException(nameof(itemDescription));

            // Other ISimObject kinds are not errors; they yield a null variant.
            var scenario = simObject as Scenario;
            return scenario == null
                ? null
                : ReadVariantValue(itemDescription, lockValue, scenario);
        }

        private Variant ReadVariantValue(ItemDescriptionV2 itemDescription, object lockValue, Scenario scenario)
        {
            Variant variant = null;
            // The caller supplies the lock object. It must not be null, since lock on a null
            // reference throws ArgumentNullException.
            lock (lockValue)
            {
                // Any property without a registered strategy, that is anything other than
                // RUNSTATE, leaves the variant null.
                if (variantStrategies.ContainsKey(itemDescription.Property))
                    variant = variantStrategies[itemDescription.Property].GetVariant(scenario, itemDescription, lockValue);
            }

            return variant;
        }

        public string GetObjectType(ISimObject simObject)
        {
            // Always throws NotSupportedException. A type string is only available from the
            // per-keyword strategy, which takes a Scenario.
            throw new NotSupportedException($"{nameof(VariantFromScenarioStrategyV2)} doesn’t support {nameof(GetObjectType)} method");
        }
    }
}
