/*
 * Reports whether a simulation's Ready task has completed, as a boolean sent only when it differs
 * from the last value held on the item description.
 */
using System;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    public class VariantFromSimulationReadyIsCompletedStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            if (simObject == null)
            {
                throw new ArgumentNullException(nameof(simObject));
            }

            if (itemDescription == null)
            {
                throw new ArgumentNullException(nameof(itemDescription));
            }
            if (!(simObject is ISimulation sim))
            {
                return null;
            }

            // A missing Ready task counts as not completed.
            var currentValue = sim.Ready?.IsCompleted ?? false;

            // The comparison is made directly against LastObjectValue instead of through
            // VariantComparer; when LastObjectValue is null or not a bool, the current flag is
            // always returned.
            if (itemDescription.LastObjectValue is bool lastKnownValue && lastKnownValue == currentValue)
            {
                return null;
            }

            return VariantFactory.MakeVariantValue(currentValue);
        }

        public string GetObjectType(ISimObject simObject)
        {
            // Falls back to the name Simulation when the object or its item type string is null.
            return simObject?.ItemTypeString ?? nameof(Simulation);
        }
    }
}
