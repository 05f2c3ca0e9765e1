/*
 * Reports a simulation's revision number so clients can see when it changes. GetVariant validates
 * its arguments and passes ISimulationInternal objects to ReadValue; other objects yield null.
 * Under the caller's lock, ReadValue returns the revision only when VariantComparer reports a
 * change.
 */
using System;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    internal class VariantFromSimulationRevisionStrategyV2 : IVariantStrategyV2<ISimObject>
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
                // While a copy or paste is in progress, no revision is reported and the change
                // check is skipped as well, so the first read after the operation ends compares
                // whatever revision is current then.
                if (simulation.GetInProgressContext().IsCopyOrPasteInProgress)
                {
                    return null;
                }
                var revision = simulation.Revision;
                if (VariantComparer.IsLastValueChanged(itemDescription, revision))
                {
                    return VariantFactory.MakeVariantValue(revision);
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
