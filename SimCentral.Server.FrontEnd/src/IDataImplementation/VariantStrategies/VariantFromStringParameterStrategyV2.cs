namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Variant from String Parameter Strategy V2 For handling String Parameters
    /// </summary>
    [System.CLSCompliant(false)]
    public class VariantFromStringParameterStrategyV2 : ParameterStrategyBase, IVariantStrategyV2<IParameterInstance>
    {
        /// <summary>
        /// Gets the Variant of given Parameter Instance.
        /// </summary>
        /// <param name="simObject">The Parameter Instance for which Variant is to be retrieved.</param>
        /// <param name="itemDescription">the item Description.</param>
        /// <param name="lockValue">the lock value.</param>
        /// <returns>The variant from parameter</returns>
        public Variant GetVariant(IParameterInstance simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            Validate(simObject, itemDescription);
            object value;
            // Without an array element name the whole instance value is sent as its string form;
            // otherwise only the named element is read.
            if (string.IsNullOrEmpty(itemDescription.ArrayElementName))
            {
                value = simObject.InstanceValue.ToString();
            }
            else
            {
                // If the element is not found the value stays null, and no variant is produced.
                simObject.TryGetArrayElementValue(itemDescription.ArrayElementName, out value);
            }

            // Returning null means the element was not found or nothing changed since the last
            // read, so no new data value is sent for this item.
            if (value == null || !VariantComparer.IsLastValueChanged(itemDescription, value))
            {
                return null;
            }

            return VariantFactory.MakeVariantValue(value.ToString());
        }
    }
}
