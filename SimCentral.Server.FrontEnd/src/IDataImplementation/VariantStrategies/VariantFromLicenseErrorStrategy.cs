/*
 * Builds a variant holding a simulation's license errors as a JSON string, and returns it only
 * when that string differs from the last value recorded for the item. GetVariant checks both
 * arguments, returns null for any object that is not a simulation, and passes the simulation's
 * license state to ReadValue. ReadValue serializes the errors and runs the change check while
 * holding the caller's lock object. GetObjectType is not supported and always throws.
 */
using System;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using JetBrains.Annotations;
using Newtonsoft.Json;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    public class VariantFromLicenseErrorStrategy : IVariantStrategyV2<ISimObject>
    {
        /// <summary>
        /// One serializer is created per strategy instance and reused for every read.
        /// </summary>
        private readonly JsonUtil jsonUtil;

        public VariantFromLicenseErrorStrategy()
        {
            jsonUtil = new JsonUtil(null);
        }

        public Variant GetVariant(ISimObject simObject, [NotNull]ItemDescriptionV2 itemDescription, object lockValue)
        {
            // step1: check precondition
            simObject.ThrowIfNullArgument("simObject");
            itemDescription.ThrowIfNullArgument("itemDescription");

            // whether simulation is requested
            if (!(simObject is ISimulation simulation))
            {
                // Objects other than simulations carry no license state, so no variant is produced
                // for them.
                return null;
            }

            var license = simulation.SimulationLicenseState();

            // step2: get the value
            return ReadValue(lockValue, license, itemDescription);
        }

        private Variant ReadValue(object lockValue, ISimulationLicenseState simulationLicenseState,  ItemDescriptionV2 itemDescription)
        {
            // Serializing and comparing happen under one lock, so readers sharing the same lock
            // object cannot interleave between the two steps.
            lock (lockValue)
            {
                string errorsJson = jsonUtil.GetJsonString(simulationLicenseState.GetLicenseErrors(), null);
                // Null means "no change". For example, if the errors serialize to the same JSON
                // text as on the previous read, nothing is sent.
                return !VariantComparer.IsLastValueChanged(itemDescription, errorsJson)
                    ? null
                    : VariantFactory.MakeVariantValue(errorsJson);
            }
        }

        public string GetObjectType(ISimObject simObject)
        {
            // Callers must not ask this strategy for an object type, because every call throws.
            throw new NotSupportedException();
        }
    }
}
