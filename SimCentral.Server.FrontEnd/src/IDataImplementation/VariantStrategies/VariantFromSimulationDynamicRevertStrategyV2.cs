/*
 * Reports a simulation's time-series reset revision, and raises a global dynamic-revert event
 * whenever that revision differs from the pulled one. The event is raised before the change check,
 * so it fires even when no variant is returned. A variant carrying the revision is returned only
 * when VariantComparer reports it as changed, and objects that are not ISimulationInternal yield
 * null.
 */
using System;

using Ixvoto.Utilities;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    public class VariantFromSimulationDynamicRevertStrategyV2 : IVariantStrategyV2<ISimObject>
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

            if (!(simObject is ISimulationInternal sim))
            {
                return null;
            }

            // Nothing here updates ResetPulledRevision, so this event is raised on every call for
            // as long as the two revisions differ.
            if (sim.TimeSeriesResetRevision != sim.ResetPulledRevision)
            {
                GlobalEvents.OnDynamicRevert(sender: null, revertRevision: sim.TimeSeriesResetRevision);
            }

            if (!VariantComparer.IsLastValueChanged(itemDescription, sim.TimeSeriesResetRevision))
            {
                return null;
            }

            return VariantFactory.MakeVariantValue(sim.TimeSeriesResetRevision);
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
