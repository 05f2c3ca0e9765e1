/*
 * Reports an integer parameter, or one of its array elements, as an int variant when it differs
 * from the last value read.
 */
namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
  using NewCode;
  using System;
  using System.Globalization;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
  using SimCentral.Server.SimulationBuilding.Interfaces;

  [System.CLSCompliant(false)]
  public class VariantFromIntegerParameterStrategyV2 : ParameterStrategyBase, IVariantStrategyV2<IParameterInstance>
    {
        public Variant GetVariant(IParameterInstance simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            Validate(simObject, itemDescription);
            return GetVariantValue(simObject, itemDescription);
        }

        private static Variant GetVariantValue(IParameterInstance simObject, ItemDescriptionV2 itemDescription)
        {
            int propertyValue;

            if (string.IsNullOrEmpty(itemDescription.ArrayElementName))
            {
                // Convert.ToInt32 rounds floating values to the nearest integer with ties to even,
                // so 3.7 gives 4 and 2.5 gives 2. A string that is not an integer throws
                // FormatException.
                propertyValue = Convert.ToInt32(simObject.InstanceValue, CultureInfo.InvariantCulture);
            }
            else if (simObject.TryGetArrayElementValue(itemDescription.ArrayElementName, out object value))
            {
                propertyValue = Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            else
            {
                // A missing element gives null and leaves LastObjectValue untouched.
                return null;
            }

            // Comparison uses the converted int, so reading 3.6 and then 4.2 gives 4 both times,
            // and the second read yields null.
            return VariantComparer.IsLastValueChanged(itemDescription, propertyValue) ? VariantFactory.MakeVariantValue(propertyValue) : null;
        }
    }
}
