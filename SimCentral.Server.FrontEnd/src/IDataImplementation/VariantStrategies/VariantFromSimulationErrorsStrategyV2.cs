/*
 * Reports the error summary of a simulation's main flowsheet as a JSON string. GetVariant passes
 * the flowsheet of an ISimulationInternal to ReadValue, and other object types yield null.
 * ReadValue serializes the summary under the caller's lock and returns a variant only when
 * VariantComparer reports the string as changed.
 */
using System;

using Ixvoto.Utilities;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    [CLSCompliant(false)]
    public class VariantFromSimulationErrorsStrategyV2 : IVariantStrategyV2<ISimObject>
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

            return ReadValue(lockValue, simulation.MainIFlowsheet, itemDescription);
        }


        private static Variant ReadValue(object lockValue, IFlowsheet flowsheet, ItemDescriptionV2 itemDescription)
        {
            lock (lockValue)
            {
                JsonUtil jsonUtil = new JsonUtil();
                // The whole summary is serialized on each read, so any difference anywhere in the
                // serialized text counts as a change.
                var jsonString = jsonUtil.GetJsonString(flowsheet.GetErrorsSummary());

                if (VariantComparer.IsLastValueChanged(itemDescription, jsonString))
                {
                    return VariantFactory.MakeVariantValue(jsonString);
                }
            }

            return null;
        }

        public string GetObjectType(ISimObject simObject)
        {
            // Type lookup accepts any IModelBase, a wider check than the ISimulationInternal one
            // GetVariant needs before it produces a value.
            if (!(simObject is IModelBase modelBase))
            {
                return null;
            }

            return modelBase.ItemTypeString;
        }
    }
}
