/*
 * Reports a snapshot's simulation mode using the same display labels as the simulation mode
 * reader, and sends the label only when VariantComparer reports a change. GetVariant validates its
 * arguments and passes only concrete Snapshot instances to ReadValue, which reads under the
 * caller's lock. Any other object yields null, and GetObjectType returns null for it as well.
 */
using System;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    public class VariantFromSnapshotModeStrategyV2 : IVariantStrategyV2<ISimObject>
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

            // The check is on the Snapshot class, not on an interface, so other snapshot
            // implementations are not handled.
            if (!(simObject is Snapshot snapshot))
            {
                return null;
            }

            return ReadValue(lockValue, snapshot, itemDescription);
        }


        public string GetObjectType(ISimObject simObject)
        {
            return (simObject as Snapshot)?.ItemTypeString;
        }


        private static Variant ReadValue(object lockValue, Snapshot snap, ItemDescriptionV2 itemDescription)
        {
            lock (lockValue)
            {
                // FluidFlow shows as "Fluid Flow" here as well, so snapshot and simulation
                // report the same label for that mode.
                var mode = snap.SimulationMode == NextGenServices.Contract.ISimSessionService.Messages.SimulationMode.FluidFlow ? "Fluid Flow" : snap.SimulationMode.ToString();
                // A repeated read in the same mode returns null, so only mode switches reach
                // clients.
                if (VariantComparer.IsLastValueChanged(itemDescription, mode))
                {
                    return VariantFactory.MakeVariantValue(mode);
                }
            }

            return null;
        }
    }
}
