/*
 * Reports a variable's IsTrackingGlobalOff flag as a boolean variant only when it differs from the
 * last value stored on the item description, and returns null otherwise. Null arguments throw
 * through Validate.
 */
namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
  using System;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
  using SimCentral.Server.SimulationBuilding.Interfaces;
  using SimCentral.Server.Shared;

    [System.CLSCompliant(false)]
    public class VariableIsTrackingGlobalOffDataPoint : VariableStrategyBaseV2
    {
        public override Variant GetVariant(IVariableInstance simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            Validate(simObject, itemDescription);
            // The flag is read once so that the compared value and the emitted value are the same.
            bool isTrackingGlobalOff = simObject.IsTrackingGlobalOff;

            if (VariantComparer.IsLastValueChanged(itemDescription, isTrackingGlobalOff))
            {
                return VariantFactory.MakeVariantValue(isTrackingGlobalOff);
            }

            return null;
        }
    }
}
