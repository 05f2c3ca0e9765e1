/*
 * Reports a simulation's activities to clients as a JSON string, and returns a variant only when
 * VariantComparer reports that string as changed. GetVariant returns null for any object that is
 * not an ISimulation. Otherwise it passes the activities source to ReadValue, which reads and
 * serializes it under the caller's lock.
 */
using System;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;

using Newtonsoft.Json;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    public class VariantFromSimulationActivitiesStrategy : IVariantStrategyV2<ISimObject>
    {
        /// <summary>
        /// One serializer per strategy instance, reused for every read.
        /// </summary>
        private readonly JsonUtil jsonUtil;


        public VariantFromSimulationActivitiesStrategy()
        {
            this.jsonUtil = new JsonUtil();
        }


        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            simObject.ThrowIfNullArgument(nameof(simObject));
            itemDescription.ThrowIfNullArgument(nameof(itemDescription));
            if (!(simObject is ISimulation simulation))
            {
                return null;
            }


            return ReadValue(lockValue, simulation.SimulationActivities(), itemDescription);
        }


        private Variant ReadValue
            (
            object lockValue,
            ISimulationActivities simulation,
            ItemDescriptionV2 itemDescription)
        {
            // The read, the serialization and the change check run as one step for every caller
            // sharing this lock object; a null lockValue makes lock throw ArgumentNullException.
            lock (lockValue)
            {
                var simulationActivities = simulation.GetSimulationActivities();
                var jsonString = this.jsonUtil.GetJsonString(simulationActivities);

                if (VariantComparer.IsLastValueChanged(itemDescription, jsonString))
                {
                    return VariantFactory.MakeVariantValue(jsonString);
                }
            }

            return null;
        }


        /// <summary>
        /// Throws for every input, so callers must not ask this strategy for an object type.
        /// </summary>
        public string GetObjectType(ISimObject simObject)
        {
            throw new NotSupportedException();
        }
    }
}
