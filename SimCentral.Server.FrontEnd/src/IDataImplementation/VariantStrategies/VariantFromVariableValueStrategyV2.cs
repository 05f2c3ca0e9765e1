namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Variant from Variable Value Strategy for URL Extraction.
    /// </summary>
    [System.CLSCompliant(false)]
    public class VariantFromVariableValueStrategyV2 : VariableStrategyBaseV2
    {
        /// <summary>
        /// Gets the Variant of given Variable Instance.
        /// </summary>
        /// <param name="simObject">The Variable Instance for which Variant is to be retrieved.</param>
        /// <param name="itemDescription">the item Description.</param>
        /// <param name="lockValue">the lock value.</param>
        /// <returns>Marshaled Type of value in Variant.</returns>
        public override Variant GetVariant(IVariableInstance simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            // This also writes the object type into the item description as a side effect, before
            // the value is read.
            var variable = GetVariableTypeObject(itemDescription, simObject);
            var value = GetValue(simObject, itemDescription, variable);

            if (!VariantComparer.IsLastValueChanged(itemDescription, value))
            {
                return null;
            }

            return VariantFactory.MakeVariantValue(value);
        }
        #region private methods

        /// <summary>
        /// Gets the value of variable Instance
        /// </summary>
        /// <param name="simObject">The variable Instance.</param>
        /// <param name="itemDescription">the item Description.</param>
        /// <param name="variableType">the variable type.</param>  
        /// <returns>The value</returns>
        private static double GetValue(IVariableInstance simObject, ItemDescriptionV2 itemDescription, VariableType variableType)
        {
            double variantValue = GetValue(simObject, itemDescription);

            // Conversion happens only when a unit is requested and the type is known; otherwise
            // the value stays in the internal unit.
            if (!string.IsNullOrEmpty(itemDescription.UnitQualifier) && variableType != null)
            {
                // Conversion happens before the change check, so the same internal value read in a
                // different unit counts as a change.
                variantValue = UomHelper.GetConvertedValue(itemDescription.UnitQualifier, simObject.InternalUnit, variantValue, variableType, false, itemDescription.ObjectFullKeyName?.FirstName);
            }

            return variantValue;
        }

        /// <summary>
        /// Gets the Value of specifed Index from the Simulation Instance.
        /// </summary>
        /// <param name="simObject">The Simulation Instance for which Value is to be retrieved.</param>
        /// <param name="itemDescription">the item Description.</param>
        /// <returns>the value of specified index from Simulation Instance.</returns>
        protected static double GetValue(IVariableInstance simObject, ItemDescriptionV2 itemDescription)
        {
            return System.Convert.ToDouble(simObject.GetValue(itemDescription.ArrayElementName), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Get variable Type Object 
        /// </summary>
        /// <param name="itemDescription">Item Description</param>
        /// <param name="simObject">the Simobject instance</param>
        /// <returns>The variable type, or null if the object type is unknown.</returns>
        private static VariableType GetVariableTypeObject(ItemDescriptionV2 itemDescription, IVariableInstance simObject)
        {
            // The indexer throws when the item type has no entry, so every variable item type must
            // be registered in the supported strategies.
            var objectTypeStrategy = SimulationSourceV2.SupportedVariantStrategies[simObject.ItemType];
            if (objectTypeStrategy != null)
            {
                itemDescription.ObjectType = objectTypeStrategy.GetObjectType(simObject);
            }

            VariableType variable = null;
            // An empty object type leaves the type null, which skips unit conversion in GetValue.
            if (!string.IsNullOrEmpty(itemDescription.ObjectType))
            {
                variable = SystemVariableTypes.GetVariableTypeObject(itemDescription.ObjectType);
            }

            return variable;
        }
        #endregion
    }
}
