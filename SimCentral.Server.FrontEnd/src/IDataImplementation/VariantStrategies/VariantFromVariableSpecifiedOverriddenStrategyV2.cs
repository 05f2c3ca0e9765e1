namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// CLASS Variant from Variable Specified Overridden Strategy for IData Integration
    /// </summary>
    [System.CLSCompliant(false)]
    public class VariantFromVariableSpecifiedOverriddenStrategyV2 : VariableStrategyBaseV2
    {
        /// <summary>
        /// Gets the Variant of given Variable Instance.
        /// </summary>
        /// <param name="simObject">The Variable Instance for which Variant is to be retrieved.</param>
        /// <param name="itemDescription">the item Description.</param>
        /// <param name="lockValue">the lock value.</param>
        /// <returns>Marshaled Type of specification type in Variant.</returns>
        public override Variant GetVariant(IVariableInstance simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            // The inputs are validated before the flag is read, so a bad item fails before any
            // change tracking is updated.
            Validate(simObject, itemDescription);
            var specificationType = GetVariantValue(simObject);
            // Only a change of the overridden flag produces a data value; an unchanged flag
            // returns null.
            if (!VariantComparer.IsLastValueChanged(itemDescription, specificationType))
            {
                return null;
            }

            return VariantFactory.MakeVariantValue(specificationType);
        }
        #region private methods

        /// <summary>
        /// Gets the Variant of given Simulation Instance.
        /// </summary>
        /// <param name="simObject">The Simulation Instance for which Variant is to be retrieved.</param>
        /// <returns>Marshaled Type of specificationType in Variant.</returns>
        private static bool GetVariantValue(IVariableInstance simObject)
        {
            // One call covers both scalar and array variables, so the element name in the item
            // description is not used here.
            return simObject.IsSpecifiedOverriddenForScalarAndArray();
        }
        #endregion
    }
}
