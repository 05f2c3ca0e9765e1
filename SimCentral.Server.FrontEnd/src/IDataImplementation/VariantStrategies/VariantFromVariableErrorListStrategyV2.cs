namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixvoto.Utilities.Errors;
    using Ixvoto.Utilities.IData;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
    using SimCentral.Server.SimulationBuilding.Interfaces;


    /// <summary>
    /// Variant from Variable Error List Strategy for URL Extraction.
    /// </summary>
    [System.CLSCompliant(false)]
    public class VariantFromVariableErrorListStrategyV2 : VariableStrategyBaseV2
    {
        /// <summary>
        /// Gets the Variant of given Variable Instance.
        /// </summary>
        /// <param name="simObject">The Variable Instance for which Variant is to be retrieved.</param>
        /// <param name="itemDescription">the item Description.</param>
        /// <param name="lockValue">the lock value.</param>
        /// <returns>Marshaled Type of Error Description in Variant.</returns>
        public override Variant GetVariant(IVariableInstance simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            return GetVariantValue(simObject, itemDescription);
        }
        #region private methods

        /// <summary>
        /// Gets the Variant of given Simulation Instance.
        /// </summary>
        /// <param name="varInstance">The Variable Instance for which Variant is to be retrieved.</param>
        /// <param name="itemDescription">the item Description.</param>
        /// <returns>Marshaled Type of Error Description in Variant.</returns>
        private static Variant GetVariantValue(IVariableInstance varInstance, ItemDescriptionV2 itemDescription)
        {
            // A null or empty element name is passed through, and the variable decides which
            // errors to return for it.
            var elementName = itemDescription.ArrayElementName;
            IReadOnlyList<ErrorInfo<ModelErrorType>> errorDetailsObject = null;
            errorDetailsObject = varInstance.GetVariableErrors(elementName);

            // A null error list is treated as no change, so the last sent error list stays in
            // place.
            if (errorDetailsObject != null)
            {
                // The stored last value is cast to a List, so it must always be stored as a List;
                // another list type fails the cast here. SequenceEqual compares the entries in
                // order, so the same errors in a new order count as a change.
                if (itemDescription.LastObjectValue == null ||
                    !errorDetailsObject.SequenceEqual((List<ErrorInfo<ModelErrorType>>)itemDescription.LastObjectValue))
                {
                    // The new list is stored before the data value is built, so the next read
                    // compares against this list.
                    itemDescription.LastObjectValue = errorDetailsObject;
                    return VariantFactory.MakeVariantValue(errorDetailsObject.GetErrorDetails());
                }
            }

            return null;
        }
        #endregion
    }
}
