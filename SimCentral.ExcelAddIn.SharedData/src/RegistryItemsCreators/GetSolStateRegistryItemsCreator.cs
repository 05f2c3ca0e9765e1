using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;
using System;
using System.Globalization;

namespace SimCentral.ExcelAddIn.SharedData.RegistryItemsCreators
{
    /// <summary>
    /// Provides services to deal with GetSolState registry items
    /// </summary>
    class GetSolStateRegistryItemsCreator : IRegistryItemsCreator<ZaldeLinFormula>
    {
        /// <summary>
        /// Builds the simulation-wide solution status. The snapshot suffix is appended only when a
        /// snapshot is named.
        /// </summary>
        private const string SimSolStatus = "Sim::{0}:SolnStatus";

        private const string FormatWithSnapshot = "@\"{0}\"";

        /// <summary>
        /// Create a Get solution state item registry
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
            // create get solution state registry item            
            string result;

            if (string.IsNullOrEmpty(formula.SnapshotName))
            {
                result = string.Format(
                        CultureInfo.InvariantCulture,
                        SimSolStatus,
                        formula.SimulationName);
            }
            else
            {
                // The snapshot is substituted into its suffix, which is appended after the
                // simulation name is formatted, so braces in the snapshot name stay literal text.
                string snapshotFormat = string.Format(
                                                      CultureInfo.InvariantCulture,
                                                      FormatWithSnapshot,
                                                      formula.SnapshotName);
                // Sim1 with snapshot S1 gives Sim::Sim1:SolnStatus@"S1".
                result = string.Format(
                        CultureInfo.InvariantCulture,
                        SimSolStatus,
                        formula.SimulationName) + snapshotFormat;
            }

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
