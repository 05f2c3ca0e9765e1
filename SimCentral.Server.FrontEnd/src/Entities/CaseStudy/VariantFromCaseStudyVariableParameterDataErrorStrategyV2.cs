/*
 * Produces the error details of a case-study variable parameter data object as a Variant. A null
 * object or a null item description throws. An object of any other type yields null. An error that
 * is unchanged since the item's last value also yields null, and otherwise the error details are
 * wrapped in a new variant.
 */
using System;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.IData;
using SimCentral.Server.FrontEnd.IDataImplementation;
using SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.CaseStudy
{
    /// <summary>
    /// Gets the error for a CaseStudyVariableParameterData.
    /// </summary>
    [CLSCompliant(false)]
    public class VariantFromCaseStudyVariableParameterDataErrorStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            if (simObject == null)
                throw new ArgumentNullException(nameof(simObject), "simObject cannot be null in GetVariant");
            if (itemDescription == null)
                throw new ArgumentNullException(nameof(itemDescription), "itemDescription cannot be null in GetVariant");

            if (!(simObject is ICaseStudyVariableParameterData caseStudyVariableParameterData))
                return null;
            return GetValue(itemDescription, caseStudyVariableParameterData);
        }

        private static Variant GetValue(ItemDescriptionV2 itemDescription, ICaseStudyVariableParameterData caseStudyVariableParameterData)
        {
            var errorInfo = ConvertErrorStateToErrorInfo.CaseStudyVariableParameterDataError(caseStudyVariableParameterData);
            // When VariantComparer reports no change for this item, null is returned instead of a
            // variant.
            if (!VariantComparer.IsLastValueChanged(itemDescription, errorInfo))
                return null;

            var errorDetails = errorInfo.GetErrorDetails();
            return VariantFactory.MakeVariantValue(errorDetails);
        }

        /// <summary>
        /// Returns null for objects that are not case-study variable parameter data.
        /// </summary>
        public string GetObjectType(ISimObject simObject) => (simObject as ICaseStudyVariableParameterData)?.ItemTypeString;
    }
}
