/*
 * Reads a Variant from a profile by looking up the requested keyword in a table of per-keyword
 * strategies filled by the constructor. GetVariant checks its arguments and returns null for
 * objects that are not profiles. It then takes a lock on the caller's lock object while it looks
 * up itemDescription.Property and delegates to the matching strategy. A keyword with no entry
 * yields null.
 */
namespace SimCentral.Server.FrontEnd.Entities.Plot
{
    using System;
    using System.Collections.Generic;

    using Ixvoto.Utilities.Utilities;

    using SimCentral.Server.FrontEnd.IDataImplementation;
    using SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;

    using static Ixvoto.Utilities.IData.SupportedKeywords;

    /// <summary>
    /// Dispatches profile reads by the requested keyword; only VALUEPROFILE is supported.
    /// </summary>
    public class VariantFromProfileStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        /// <summary>
        /// Filled only in the constructor and afterwards only read, under the caller's lock.
        /// </summary>
        private readonly IDictionary<Ixvoto.Utilities.IData.SupportedKeywords, IVariantStrategyV2<Profile>>
            variantStrategies =
                new Dictionary<Ixvoto.Utilities.IData.SupportedKeywords, IVariantStrategyV2<Profile>>();

        public VariantFromProfileStrategyV2()
        {
            AddStrategies();
        }

        private void AddStrategies()
        {
            // Dictionary.Add throws on a duplicate key, so each keyword can map to just one
            // strategy.
            variantStrategies.Add(VALUEPROFILE, new VariantFromProfileItemsDataStrategyV2());
        }

        /// <inheritdoc />
        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            // Null arguments throw here, before the type check, whereas a non-null object of the
            // wrong type simply yields null.
            if (simObject == null)
            {
                throw new ArgumentNullException(nameof(simObject));
            }

            if (itemDescription == null)
            {
                throw new ArgumentNullException(nameof(itemDescription));
            }

            if (!(simObject is Profile profile))
            {
                return null;
            }

            return ReadVariantValue(itemDescription, lockValue, profile);
        }

        public string GetObjectType(ISimObject simObject)
        {
            // Returns null for anything that is not a Profile.
            return (simObject as Profile)?.ItemTypeString;
        }

        private Variant ReadVariantValue(ItemDescriptionV2 itemDescription, object lockValue, Profile profile)
        {
            Variant variant = null;

            // lockValue must not be null, since lock on a null reference throws. The same object
            // is handed to the inner strategy, so a nested lock on it by the same thread does not
            // block.
            lock (lockValue)
            {
                if (variantStrategies.ContainsKey(itemDescription.Property))
                {
                    variant = variantStrategies[itemDescription.Property].GetVariant(profile, itemDescription, lockValue);
                }
            }

            return variant;
        }
    }
}
