namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Variant from Variable Fixable or Freeable Strategy for URL Extraction.
    /// </summary>
    [System.CLSCompliant(false)]
    public class VariantFromVariableFixableOrFreeableStrategyV2 : VariableStrategyBaseV2
    {
        /// <summary>
        /// Gets the Variant of given Variable Instance.
        /// </summary>
        /// <param name="simObject">The Variable Instance for which Variant is to be retrieved.</param>
        /// <param name="itemDescription">the item Description.</param>
        /// <param name="lockValue">the lock value.</param>
        /// <returns>Marshaled Type of Fixable or Freeable in Variant.</returns>
        public override Variant GetVariant(IVariableInstance simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            Validate(simObject, itemDescription);
            bool isFixableOrFreeable;
            // The per-element flag is read only when an element name is given and the variable is
            // an array; a scalar variable always uses the whole-variable flag, even when an
            // element name is given.
            if (!string.IsNullOrEmpty(itemDescription.ArrayElementName) && !simObject.IsScalar)
            {
                isFixableOrFreeable = simObject.GetIsSpecificationWrong(itemDescription.ArrayElementName);
            }
            else
            {
                isFixableOrFreeable = simObject.IsSpecificationWrong;
            }

            // The flag is sent only when it differs from the last sent value, so an unchanged true
            // or false produces null.
            if (!VariantComparer.IsLastValueChanged(itemDescription, isFixableOrFreeable))
            {
                return null;
            }

            return VariantFactory.MakeVariantValue(isFixableOrFreeable);
        }
    }
}
