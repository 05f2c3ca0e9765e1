using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;
using System;
using System.Globalization;

namespace SimCentral.ExcelAddIn.SharedData.RegistryItemsCreators
{
    /// <summary>
    /// Builds the path that reads a simulation's revision as text. Snapshot and model are not part
    /// of it.
    /// </summary>
    class GetSimulationRevisionRegistryItemsCreator : IRegistryItemsCreator<ZaldeLinFormula>
    {
        private const string SimRevision = "Sim::{0}:REVISION";

        /// <summary>
        /// Create a Get Simulation Revision item registry
        /// </summary>
        /// <param name="formula">The ZaldeLin formula.</param>
        /// <returns>The formed registry item from the specified formula</returns>
        public string Create(ZaldeLinFormula formula)
        {
            if (formula == null)
            {
                throw new ArgumentNullException("formula");
            }

            formula.Trim();
            // Sim1 gives "Sim::Sim1:REVISION".
            var result = string.Format(
                        CultureInfo.InvariantCulture,
                        SimRevision,
                        formula.SimulationName);

            return result;
        }

        /// <summary>
        /// Gets the actual item value.
        /// </summary>
        /// <param name="itemValue">The item value.</param>
        /// <returns>The actual item value of the specified itemValue</returns>
        public object GetActualValue(Variant itemValue)
        {
            // If the data source does not have the value then it returns null
            VariantReader reader = new VariantReader(itemValue);
            // A missing value and a missing payload both give null.
            if (reader.Value?.Payload == null)
            {
                return null;
            }

            return reader.GetAsString();
        }

        /// <summary>
        /// Determines whether the specified item is valid.
        /// </summary>
        /// <param name="formula">The ZaldeLin formula.</param>
        /// <returns>
        ///   <c>true</c> if [is valid item] [the specified formula]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValidItem(ZaldeLinFormula formula)
        {
            if (formula == null)
            {
                throw new ArgumentNullException("formula");
            }
            // Only the simulation is required.
            return !string.IsNullOrEmpty(formula.SimulationName);
        }
    }
}
