namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Variant from Variable Badge Strategy for URL Extraction.
    /// </summary>
    [System.CLSCompliant(false)]
    public class VariantFromVariableBadgeStrategyV2 : VariableStrategyBaseV2
    {
        /// <summary>
        /// Gets the Variant of given Variable Instance.
        /// </summary>
        /// <param name="simObject">The Variable Instance for which Variant is to be retrieved.</param>
        /// <param name="itemDescription">the item Description.</param>
        /// <param name="lockValue">the value locked during read to be used for peer variable read</param>
        /// <returns>Marshaled Type of Badge Text in Variant.</returns>
        public override Variant GetVariant(IVariableInstance simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            // This strategy always returns null, so the Badge keyword never produces a data value.
            return null;
        }
        #region private methods

        /// <summary>
        /// Gets the Variant of given Simulation Instance.
        /// </summary>
        /// <param name="simObject">The Simulation Instance for which Variant is to be retrieved.</param>
        /// <param name="itemDescription">the item Description.</param>
        /// <returns>Marshaled Type of Badge Text in Variant.</returns>
        private static Variant GetVariantValue(IVariableInstance simObject, ItemDescriptionV2 itemDescription)
        {
            // The badge text starts empty and nothing assigns it before the check, so this method
            // always returns null.
            string badgeText = string.Empty;

            // An empty badge text is never sent, even when the previous text was not empty.
            if (!string.IsNullOrEmpty(badgeText))
            {
                if (!VariantComparer.IsLastValueChanged(itemDescription, badgeText))
                {
                    return null;
                }

                return VariantFactory.MakeVariantValue(badgeText);
            }

            return null;
        }
        #endregion
    }
}
