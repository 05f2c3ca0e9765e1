/*
 * Reports a parameter's error list as error details. It returns null when the new list matches the
 * list stored on the item element by element, and otherwise stores the new list and returns its
 * details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.IData;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    [CLSCompliant(false)]
    public class VariantFromParameterErrorListStrategyV2 : ParameterStrategyBase, IVariantStrategyV2<IParameterInstance>
    {
        public Variant GetVariant(IParameterInstance simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            Validate(simObject, itemDescription);
            return GetVariantValue(simObject, itemDescription);
        }

        private static Variant GetVariantValue(IParameterInstance simObject, ItemDescriptionV2 itemDescription)
        {
            // The cast throws InvalidCastException for parameters that do not implement
            // IInternalParameterInstance.
            var errors = ((IInternalParameterInstance)simObject).ParameterErrorList();

            // The previous value must be a List<ErrorInfo<ModelErrorType>>, or the cast throws. A
            // null previous value always counts as a change.
            if (itemDescription.LastObjectValue != null
                && errors.SequenceEqual((List<ErrorInfo<ModelErrorType>>) itemDescription.LastObjectValue))
            {
                return null;
            }

            // The list itself is stored, so the next read compares against these errors and not
            // against their text details.
            itemDescription.LastObjectValue = errors;

            return VariantFactory.MakeVariantValue(errors.GetErrorDetails());
        }
    }
}
