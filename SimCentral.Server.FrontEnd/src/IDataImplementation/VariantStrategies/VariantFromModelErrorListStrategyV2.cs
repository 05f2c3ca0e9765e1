/*
 * Reports a model's error list, evaluated against a simulation, and returns error details only
 * when the list differs element by element from the list stored on the item. Here the third
 * argument is not locked on: it is cast to IVariantSourceInfo to supply the simulation. Objects
 * that are not models yield null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.IData;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    [CLSCompliant(false)]
    public class VariantFromModelErrorListStrategyV2 : ModelStrategyBaseV2, IVariantStrategyV2<ISimObject>
    {
        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            Validate(simObject, itemDescription);

            if (!(simObject is IModelBase model))
            {
                return null;
            }

            // This cast throws InvalidCastException if the caller passes anything other than an
            // IVariantSourceInfo.
            var info = (IVariantSourceInfo)lockValue;
            ISimulation simulation = info.Simulation;

            return ReadValue(model, itemDescription, simulation);
        }

        private static Variant ReadValue(IModelBase model, ItemDescriptionV2 itemDescription, ISimulation simulation)
        {
            var errors = model.ModelErrorList(simulation);

            // The stored value is cast to List<ErrorInfo<ModelErrorType>>, so it must have been
            // stored as that type. The lists match when they have equal elements in the same
            // order.
            if (itemDescription.LastObjectValue != null &&
                errors.SequenceEqual((List<ErrorInfo<ModelErrorType>>) itemDescription.LastObjectValue))
            {
                return null;
            }

            // The raw error list, not the formatted details, is kept as the baseline for the next
            // comparison.
            itemDescription.LastObjectValue = errors;

            return VariantFactory.MakeVariantValue(errors.GetErrorDetails());
        }
    }
}
