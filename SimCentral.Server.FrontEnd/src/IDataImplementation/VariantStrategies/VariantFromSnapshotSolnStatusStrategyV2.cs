/*
 * Reports whether a snapshot is solved as "Solved" or "Not Solved", taken from its IsSolved flag.
 * GetVariant validates its arguments and passes concrete Snapshot instances to ReadValue; other
 * objects yield null. ReadValue computes the label under the caller's lock and returns it only
 * when VariantComparer reports a change.
 */
using System;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    [CLSCompliant(false)]
    public class VariantFromSnapshotSolnStatusStrategyV2 : IVariantStrategyV2<ISimObject>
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

            if (!(simObject is Snapshot snapshot))
            {
                return null;
            }

            return ReadValue(lockValue, snapshot, itemDescription);
        }


        private static Variant ReadValue(object lockValue, Snapshot snap, ItemDescriptionV2 itemDescription)
        {
            lock (lockValue)
            {
                // Unlike the simulation status reader, this uses the snapshot's single IsSolved
                // flag instead of kernel error flags, and it only reports a change.
                var solutionStatus = snap.IsSolved ? "Solved" : "Not Solved";

                if (VariantComparer.IsLastValueChanged(itemDescription, solutionStatus))
                {
                    return VariantFactory.MakeVariantValue(solutionStatus);
                }
            }

            return null;
        }


        public string GetObjectType(ISimObject simObject)
        {
            return (simObject as Snapshot)?.ItemTypeString;
        }
    }
}
