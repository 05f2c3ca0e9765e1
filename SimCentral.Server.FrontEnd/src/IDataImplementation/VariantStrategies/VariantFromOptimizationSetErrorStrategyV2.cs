/*
 * Reports an optimization set's error list as a variant only when it differs from the list last
 * reported for the same item description. GetVariant validates its arguments and filters by type.
 * GetValue builds the current list, compares it with itemDescription.LastObjectValue, stores it
 * and returns its error details when it changed, or returns null when it did not. lockValue is not
 * used here; VariantFromOptimizationStrategyV2 calls this class while holding that lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public class VariantFromOptimizationSetErrorStrategyV2 : IVariantStrategyV2<ISimObject>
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

            // A sim object of any other type yields null rather than an exception.
            var optimizationSet = simObject as IOptimizationSet;
            if (optimizationSet == null)
            {
                return null;
            }

            return GetValue(itemDescription, optimizationSet);
        }

        private static Variant GetValue(ItemDescriptionV2 itemDescription, IOptimizationSet optimizationSet)
        {
            List<ErrorInfo<OptimizationSetErrorType>> errorList = ConvertErrorStateToErrorInfo.OptimizationSetErrorList(optimizationSet);
            // The first read, when LastObjectValue is still null, always reports. SequenceEqual
            // compares elements pairwise in order, so the same errors in a new order count as a
            // change. For example, cached [A, B] and new [A, B] gives null, while new [A] is
            // stored and reported.
            if (itemDescription.LastObjectValue == null || !errorList.SequenceEqual((List<ErrorInfo<OptimizationSetErrorType>>)itemDescription.LastObjectValue))
            {
                itemDescription.LastObjectValue = errorList;
                return VariantFactory.MakeVariantValue(VariantStrategyUtilities.GetErrorDetails(errorList));
            }

            return null;
        }

        /// <summary>
        /// A null or non-set object returns null here, whereas GetVariant throws on null.
        /// </summary>
        public string GetObjectType(ISimObject simObject)
        {
            var optimizationSet = simObject as IOptimizationSet;
            if (optimizationSet == null)
            {
                return null;
            }

            return optimizationSet.ItemTypeString;
        }
    }
}
