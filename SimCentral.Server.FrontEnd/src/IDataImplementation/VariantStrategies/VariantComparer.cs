/*
 * Shared change detection: compares a value with the item description's LastObjectValue using
 * Equals. When nothing is stored or the values differ, it stores the new value and returns true.
 */
namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;

    internal static class VariantComparer
    {
        public static bool IsLastValueChanged<T>(ItemDescriptionV2 itemDescription, T propertyValue)
        {
            if (itemDescription.LastObjectValue == null || !itemDescription.LastObjectValue.Equals(propertyValue))
            {
                itemDescription.LastObjectValue = propertyValue;
                return true;
            }

            return false;
        }
    }
}
