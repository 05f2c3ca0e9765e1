/*
 * Turns a tag collection into a JSON snapshot of one tag's averaged value. GetVariant rejects null
 * arguments and returns null for any object that is not an ITagCollection. For a tag collection,
 * GetValue asks it for the average VQTTag of the element named in the item description, serializes
 * that tag to text and wraps the text in a variant.
 */
namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
  using Ixvoto.Utilities;
  using System;
  using Ixvoto.Utilities.Utilities;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
  using SimCentral.Server.Shared;
  using SimCentral.Server.SimulationBuilding.Interfaces;

    [System.CLSCompliant(false)]
    public class HistorianProviderDataPoints : IVariantStrategyV2<ISimObject>
    {
        /// <summary>
        /// One JsonUtil per strategy instance, reused for every serialization.
        /// </summary>
        private readonly JsonUtil jsonUtil = new JsonUtil();


        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            if (simObject == null)
            {
                throw new ArgumentNullException("simObject",
                    "simObject cannot be null in GetVariant");
            }

            if (itemDescription == null)
            {
                throw new ArgumentNullException("itemDescription",
                    "itemDescription cannot be null in GetVariant");
            }

            // There is no change detection and lockValue is not used, so every read of a tag
            // collection yields a fresh variant.
            return !(simObject is ITagCollection tagCollection) ? null : GetValue(itemDescription, tagCollection);

        }

        // ReSharper disable once UnusedParameter.Local
        public string GetObjectType(ISimObject simObject)
        {
            return ((simObject as ITagCollection)?.ItemTypeString);
        }

        // ReSharper disable once UnusedParameter.Local
        private Variant GetValue(ItemDescriptionV2 itemDescription, ITagCollection tagCollection)
        {
            VQTTag tag = tagCollection.GetAverage(itemDescription.ArrayElementName);

            string jsonVariable = jsonUtil.GetJsonString(tag);

            return VariantFactory.MakeVariantValue(jsonVariable);
        }
  }
}
