/*
 * Reports the error state of a single optimization variable as a variant, but only when
 * VariantComparer.IsLastValueChanged says it differs from the value last seen for this item
 * description. Otherwise it returns null. Null arguments throw, and objects that are not
 * optimization variables yield null.
 */
using System;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.IData;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    [System.CLSCompliant(false)]
    public class VariantFromOptimizationSetVariableDataErrorStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            if (simObject == null)
            {
                throw new ArgumentNullException("simObject", "simObject cannot be null in GetVariant");
            }

            if (itemDescription == null)
            {
                throw new ArgumentNullException("itemDescription", "itemDescription cannot be null in GetVariant");
            }
        
            // Objects of another type are not an error; they simply produce no value.
            var optimizationSetVariable = simObject as IOptimizationVariableData;
            if (optimizationSetVariable == null)
            {
                return null;
            }

            return GetValue(itemDescription, optimizationSetVariable);
        }

        private static Variant GetValue(ItemDescriptionV2 itemDescription, IOptimizationVariableData optimizationSetVariable)
        {
            // Unlike the set-level strategy, this works with one ErrorInfo rather than a list.
            ErrorInfo<OptimizationSetErrorType> errorInfo = ConvertErrorStateToErrorInfo.OptimizationSetVariableDataError(optimizationSetVariable);
            // Change detection is left to VariantComparer. An unchanged error state returns null,
            // so no update is sent.
            return VariantComparer.IsLastValueChanged(itemDescription, errorInfo) ? VariantFactory.MakeVariantValue(VariantStrategyUtilities.GetErrorDetails(errorInfo)) : null;
        }

        /// <summary>
        /// The null-conditional operator makes both a null object and a non-variable object return
        /// null.
        /// </summary>
        public string GetObjectType(ISimObject simObject)
        {
            return (simObject as IOptimizationVariableData)?.ItemTypeString;
        }
    }
}
