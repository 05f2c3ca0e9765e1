/*
 * Reports a sim object's description as a string variant, returned only when it differs from the
 * last recorded value. The check and the read run under the caller's lock. GetObjectType returns
 * the object's ItemTypeString.
 */
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    public class VariantFromSimObjectDescStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        public string GetObjectType(ISimObject simObject)
        {
            return simObject.ItemTypeString;
        }

        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            simObject.ThrowIfNullArgument(nameof(simObject));
            itemDescription.ThrowIfNullArgument(nameof(itemDescription));
            // The lock object is required because ReadValue locks on it.
            lockValue.ThrowIfNullArgument(nameof(lockValue));

            if (simObject is ISimObject iSimObject)
            {
                return ReadValue(lockValue, iSimObject, itemDescription);
            }

            return null;
        }

        private static Variant ReadValue(object lockValue, ISimObject simObject, ItemDescriptionV2 itemDescription)
        {
            lock (lockValue)
            {
                // A null description is sent and compared as an empty string.
                var description = simObject.Description ?? string.Empty;

                return !VariantComparer.IsLastValueChanged(itemDescription, description)
                    ? null
                    : VariantFactory.MakeVariantValue(description);
            }
        }
    }
}
