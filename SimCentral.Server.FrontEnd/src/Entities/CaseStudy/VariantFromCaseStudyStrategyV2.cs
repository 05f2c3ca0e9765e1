namespace SimCentral.Server.FrontEnd.Entities.CaseStudy
{
    using System;
    using System.Collections.Generic;
    using Ixvoto.Utilities.IData;
    using SimCentral.Server.FrontEnd.IDataImplementation;
    using SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Class for variant from <see cref="ICaseStudyManager" />
    /// </summary>
    public class VariantFromCaseStudyStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        /// <summary>
        /// Maps each requested keyword to its own strategy; only Errors is registered.
        /// </summary>
        private readonly IDictionary<SupportedKeywords, IVariantStrategyV2<ISimObject>> variantStrategies = new Dictionary<SupportedKeywords, IVariantStrategyV2<ISimObject>>();

        public VariantFromCaseStudyStrategyV2()
        {
            this.variantStrategies.Add(SupportedKeywords.ERRORLIST, new VariantFromCaseStudyErrorStrategyV2());
        }

        /// <summary>
        /// Gets the <see cref="IData.Variant" /> to return to the client.
        /// </summary>
        /// <param name="simObject">The Simulation object.</param>
        /// <param name="itemDescription">The parsed item description.</param>
        /// <param name="lockValue">The object that controls locking.</param>
        /// <returns>Variant object.</returns>
        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            if (simObject is null)
            {
                throw new ArgumentNullException(nameof(simObject));
            }

            if (itemDescription is null)
            {
                throw new ArgumentNullException(nameof(itemDescription));
            }

            // Objects that are not case studies give null, not an exception.
            if (simObject is not ICaseStudy caseStudy)
            {
                return null;
            }

            return this.ReadVariantValue(itemDescription, lockValue, caseStudy);
        }

        private Variant ReadVariantValue(ItemDescriptionV2 itemDescription, object lockValue, ICaseStudy caseStudy)
        {
            Variant itemValue = null;

            // The caller's lock serialises reads, so the stored last value in the error strategy
            // is read and written one call at a time.
            lock (lockValue)
            {
                // Properties with no registered strategy give null.
                if (this.variantStrategies.ContainsKey(itemDescription.Property))
                {
                    itemValue = this.variantStrategies[itemDescription.Property].GetVariant(caseStudy, itemDescription, lockValue);
                }
            }

            return itemValue;
        }

        /// <summary>
        /// This Method is not supported by this strategy
        /// </summary>
        /// <param name="simObject">The object</param>
        /// <returns>Object Type string.</returns>
        /// <exception cref="NotSupportedException">Method in case the excecution is on this method</exception>
        public string GetObjectType(ISimObject simObject)
        {
            // Callers must ask the keyword strategies for the object type; this dispatcher always
            // throws.
            throw new NotSupportedException("VariantFromCaseStudyStrategyV2 doesn’t support GetObjectType method");
        }
    }
}
