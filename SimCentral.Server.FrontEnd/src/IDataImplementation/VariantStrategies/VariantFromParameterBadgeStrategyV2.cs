/*
 * Reports a parameter's badge color, optionally for one array element, as a variant returned only
 * when the color differs from the last recorded value.
 */
using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    [CLSCompliant(false)]
    public class VariantFromParameterBadgeStrategyV2 : ParameterStrategyBase, IVariantStrategyV2<IParameterInstance>
    {
        public Variant GetVariant(IParameterInstance simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            Validate(simObject, itemDescription);
            return GetVariantValue(simObject, itemDescription);
        }

        private static Variant GetVariantValue(IParameterInstance parameter, ItemDescriptionV2 itemDescription)
        {
             // The cast throws InvalidCastException for parameters that do not implement
             // IInternalParameterInstance. ArrayElementName selects which element's badge is read.
             var badge = ((IInternalParameterInstance)parameter).GetBadgeColor(itemDescription.ArrayElementName);

             return !VariantComparer.IsLastValueChanged(itemDescription, badge)
                 ? null
                 : VariantFactory.MakeVariantValue(badge);
        }
    }
}
