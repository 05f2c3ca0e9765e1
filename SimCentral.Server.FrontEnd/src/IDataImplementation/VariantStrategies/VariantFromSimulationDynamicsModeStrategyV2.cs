/*
 * Publishes whether dynamics are running, together with the step-size reduction message, as one
 * JSON string. GetVariant validates its arguments and passes ISimulationInternal objects to
 * ReadValue; every other object yields null. ReadValue gathers both values and serializes them
 * under the caller's lock, then returns a variant only when the string has changed.
 */
using System;
using System.Collections.Generic;

using Ixvoto.Utilities;

using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    public class VariantFromSimulationDynamicsModeStrategyV2 : IVariantStrategyV2<ISimObject>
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
                JsonUtil jsonUtil = new JsonUtil();
                // Both values go into one object, so a change in either one alters the string and
                // triggers a single update; these key names are what clients see in the JSON.
                var data = new Dictionary<string, object>
                {
                    { "DynamicStepSizeReductionInProgressMsg", simulation.DynamicStepSizeReductionInProgressMsg },
                    { "IsDynamicsRunning", simulation.IsDynamicsRunning },
                };

                // Serialized text is what gets compared, so IsDynamicsRunning flipping from false
                // to true with an unchanged message still yields a new string and a new variant.
                var jsonString = jsonUtil.GetJsonString(data);
                if (VariantComparer.IsLastValueChanged(itemDescription, jsonString))
                {
                    return VariantFactory.MakeVariantValue(jsonString);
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
