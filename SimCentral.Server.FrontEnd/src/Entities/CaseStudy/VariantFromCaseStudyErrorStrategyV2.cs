/*
 * Turns a case study's error state into a variant for the client, but only when that error list
 * differs from the one last sent for the same item description. GetVariant checks its arguments
 * and the object's type, then GetValue builds the error list and compares it with the list cached
 * on the item description. On a change it stores the new list and returns a variant of its error
 * details; otherwise it returns null.
 */
namespace SimCentral.Server.FrontEnd.Entities.CaseStudy
{
    using System;
    using System.Linq;
    using Ixvoto.Utilities.Errors;
    using Ixvoto.Utilities.IData;
    using SimCentral.Server.FrontEnd.IDataImplementation;
    using SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.SimulationBuilding.Engineering.CaseStudy;
    using SimCentral.Server.SimulationBuilding.Engineering.Errors;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Strategy class for <see cref="VariantFromCaseStudyErrorStrategyV2" />
    /// </summary>
    [CLSCompliant(false)]
    public class VariantFromCaseStudyErrorStrategyV2 : IVariantStrategyV2<ISimObject>
    {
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
                throw new ArgumentNullException(nameof(simObject), "simObject cannot be null in GetVariant");
            }

            if (itemDescription is null)
            {
                throw new ArgumentNullException(nameof(itemDescription), "itemDescription cannot be null in GetVariant");
            }

            // Any other kind of object gives null rather than an exception, the same result as an
            // unchanged error list.
            if (simObject is not ICaseStudy caseStudy)
            {
                return null;
            }

            return GetValue(itemDescription, caseStudy);
        }

        private static Variant GetValue(ItemDescriptionV2 itemDescription, ICaseStudy caseStudy)
        {
            var itemValues = ConvertErrorStateToErrorInfo.CaseStudyErrorList(caseStudy);

            // A null cached value means nothing has been sent for this item yet, so the first call
            // always returns a value. SequenceEqual compares elements in order with their default
            // equality, so the same errors in a different order count as a change.
            if (itemDescription.LastObjectValue is null ||
                !itemValues.SequenceEqual((System.Collections.Generic.List<ErrorInfo<CaseStudyErrorType>>)itemDescription.LastObjectValue))
            {
                // The new list is cached before the variant is built, so a second call with the
                // same errors returns null.
                itemDescription.LastObjectValue = itemValues;
                return VariantFactory.MakeVariantValue(
                    VariantStrategyUtilities.GetErrorDetails(itemValues));
            }

            return null;
        }

        /// <summary>
        /// Gets the ObjectType of the Simulation Object.
        /// </summary>
        /// <param name="simObject">The <see cref="ISimObject" />.</param>
        /// <returns>Object Type string.</returns>
        public string GetObjectType(ISimObject simObject)
        {
            // Gives null for any object that is not a case study.
            return (simObject as ICaseStudy)?.ItemTypeString;
        }
    }
}
