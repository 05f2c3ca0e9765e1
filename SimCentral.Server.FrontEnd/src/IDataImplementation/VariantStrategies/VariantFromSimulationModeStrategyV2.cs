/*
 * Reports a simulation's current mode as a display string. GetVariant validates its arguments and
 * hands ISimulationInternal objects to ReadValue; other objects yield null. ReadValue builds the
 * label under the caller's lock and returns it only when VariantComparer reports a change.
 * GetObjectType returns the item type string for that same interface.
 */
using System;

using Ixvoto.Utilities;

using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    public class VariantFromSimulationModeStrategyV2 : IVariantStrategyV2<ISimObject>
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

            if (!(simObject is ISimulationInternal simulation))
            {
                return null;
            }

            return ReadValue(lockValue, simulation, itemDescription);
        }


        private static Variant ReadValue(object lockValue, ISimulationInternal simulation, ItemDescriptionV2 itemDescription)
        {
            lock (lockValue)
            {
                // FluidFlow is shown as "Fluid Flow"; every other mode uses its enum name, so
                // renaming an enum member changes what clients receive.
                var mode = simulation.CurrentSimulationMode == SimulationMode.FluidFlow ? "Fluid Flow" : simulation.CurrentSimulationMode.ToString();
                // The label string is compared, not the enum value, so a switch from FluidFlow to
                // any other mode produces a new string and one variant, while repeated reads in
                // the same mode return null.
                if (VariantComparer.IsLastValueChanged(itemDescription, mode))
                {
                    return VariantFactory.MakeVariantValue(mode);
                }
            }

            return null;
        }

        public string GetObjectType(ISimObject simObject)
        {
            if (!(simObject is ISimulationInternal sim))
            {
                return null;
            }

            return sim.ItemTypeString;
        }
    }
}
