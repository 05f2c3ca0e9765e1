namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Variant from Variable Specification Strategy for IData Integration
    /// </summary>
    [System.CLSCompliant(false)]
    public class VariantFromVariableSpecificationStrategyV2 : VariableStrategyBaseV2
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
            Validate(simObject, itemDescription);

            // The lock value is used as the simulation when it is an ISimulation; otherwise the
            // variable's own simulation is used, so callers may pass any object or null.
            var sim = lockValue as ISimulation ?? (ISimulation)simObject.GetSimulation();
            var isSpecifiedValue = GetVariantValue(simObject, itemDescription, sim);

            if (!VariantComparer.IsLastValueChanged(itemDescription, isSpecifiedValue))
            {
                return null;
            }
            return VariantFactory.MakeVariantValue(isSpecifiedValue);
        }
        #region private methods

        /// <summary>
        /// Gets the Variant of given Simulation Instance.
        /// </summary>
        /// <param name="simObject">The Simulation Instance for which Variant is to be retrieved.</param>
        /// <param name="itemDescription">the item Description.</param>
        /// <param name="simulation">The simulation.</param>
        /// <returns>Marshaled Type of specification type in Variant.</returns>
        private static bool GetVariantValue(IVariableInstance simObject, ItemDescriptionV2 itemDescription, ISimulation simulation)
        {
            // This stays false when the array element cannot be read, so a missing element is
            // reported as not specified.
            bool isSpecifiedValue = false;
            if (!string.IsNullOrEmpty(itemDescription.ArrayElementName))
            {
                // Both branches cast to ISimulationInternal, so a simulation that does not
                // implement it throws here.
                simObject.TryGetArrayElementIsSpecifiedInMode(((ISimulationInternal)simulation).CurrentSimulationMode, itemDescription.ArrayElementName, ref isSpecifiedValue);
            }
            else
            {
                // The specified state depends on the current simulation mode, so a mode change
                // alone can change the value that is sent.
                isSpecifiedValue = simObject.IsSpecifiedInMode(((ISimulationInternal)simulation).CurrentSimulationMode);
            }

            return isSpecifiedValue;
        }
        #endregion
    }
}
