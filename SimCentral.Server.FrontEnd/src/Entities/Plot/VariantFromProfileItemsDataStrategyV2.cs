/*
 * Converts a profile's data into a Variant. It reads the profile's nested list of doubles and
 * serializes it to bytes. A null profile gives a null Variant, while a profile without data gives
 * a Variant holding an empty byte array.
 */
namespace SimCentral.Server.FrontEnd.Entities.Plot
{
    using System.Collections.Generic;

    using Ixvoto.Utilities;

    using SimCentral.Server.FrontEnd.IDataImplementation;
    using SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    public class VariantFromProfileItemsDataStrategyV2 : IVariantStrategyV2<Profile>
    {
        public string GetObjectType(Profile simObject)
        {
            return simObject.ItemTypeString;
        }

        public Variant GetVariant(Profile simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            if (simObject == null)
            {
                return null;
            }

            // The profile is passed both as the target and as the first argument of its own
            // GetProfileData.
            var data = simObject.GetProfileData(simObject, false);
            return GetVariant(data);
        }

        /// <summary>
        /// A null list is turned into an empty byte array rather than null, so a missing profile
        /// and missing data produce different results.
        /// </summary>
        private static Variant GetVariant(List<List<double>> value)
        {
            return value != null
                ? VariantFactory.MakeVariantValue(ObjectSerializerDeserializer.GetBytes(value)) : VariantFactory.MakeVariantValue(System.Array.Empty<byte>());
        }
    }
}
