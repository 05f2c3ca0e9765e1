/*
 * Reports whether a model is solved as the string "Solved" or "Not Solved", derived from the error
 * flags of its model kernel. Unlike the change-gated readers, ReadValue returns a variant on every
 * call for an IModelBase, with no comparison against the last value.
 */
using System;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    [CLSCompliant(false)]
    public class VariantFromSimulationSolnStatusStrategyV2 : IVariantStrategyV2<ISimObject>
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

            if (!(simObject is IModelBase model))
            {
                return null;
            }

            return ReadValue(lockValue, model);
        }


        private static Variant ReadValue(object lockValue, IModelBase model)
        {
            lock (lockValue)
            {
                // The result is Solved only when all five flags are false; for example, a kernel
                // with only HasStaleError set yields "Not Solved".
                var dpErrorState = model.GetModelKernel();

                return VariantFactory.MakeVariantValue(
                    (!dpErrorState.HasSolverError &&
                    !dpErrorState.HasSpecificationError &&
                    !dpErrorState.HasStaleError &&
                    !dpErrorState.HasParserError &&
                    !dpErrorState.HasInputOutOfRangeError) ?
                    "Solved" :
                    "Not Solved");
            }
        }

        /// <summary>
        /// Throws for every input, so a caller must not ask this strategy for an object type.
        /// </summary>
        public string GetObjectType(ISimObject simObject)
        {
            throw new NotSupportedException();
        }
    }
}
