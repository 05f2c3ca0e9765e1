/*
 * Reports an enumeration parameter, or one of its array elements, as a string variant when its
 * value has changed since the last read.
 */
namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
  using NewCode;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
  using SimCentral.Server.SimulationBuilding.Interfaces;

    [System.CLSCompliant(false)]
    public class VariantFromEnumParameterStrategyV2 : ParameterStrategyBase, IVariantStrategyV2<IParameterInstance>
    {
        public Variant GetVariant(IParameterInstance simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            // Null arguments throw ArgumentNullException.
            Validate(simObject, itemDescription);

            object propertyValue;

            if (string.IsNullOrEmpty(itemDescription.ArrayElementName))
            {
                // The whole value is compared in its string form, while an element value is
                // compared as the raw object and only turned into a string for the variant.
                propertyValue = simObject.InstanceValue.ToString();
            }
            else
            {
                // If the element is not found the value stays null, and no variant is produced.
                simObject.TryGetArrayElementValue(itemDescription.ArrayElementName, out propertyValue);
            }

            if (propertyValue != null && VariantComparer.IsLastValueChanged(itemDescription, propertyValue))
            {
                return VariantFactory.MakeVariantValue(propertyValue.ToString());
            }

            return null;
        }
    }
}
