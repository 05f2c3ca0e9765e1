using System;
using System.Globalization;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;

namespace SimCentral.ExcelAddIn.SharedData.RegistryItemsCreators
{
    /// <summary>
    /// Provides services to deal with GetSnapshotDesc registry items
    /// </summary>
    public class GetSnapshotDescRegistryItemsCreator : IRegistryItemsCreator<ZaldeLinFormula>
    {
        private const string SnapshotDesc = "Sim::{0}:SNAPSHOTDESC";
        
        private const string FormatWithSnapshot = "@\"{1}\"";

        /// <summary>
        /// Create a Get Snapshot description item registry
        /// </summary>
        /// <param name="formula">The ZaldeLin formula.</param>
        /// <returns>The formed registry item from the specified formula</returns>
        public string Create(ZaldeLinFormula formula)
        {
            // Check if the formula not null
            formula.ThrowIfNullArgument( "formula");
            formula.Trim();
            
            // With snapshot S1 this gives Sim::Sim1:SNAPSHOTDESC@"S1".
            string snapshotFormat = !string.IsNullOrEmpty(formula.SnapshotName)
                ? "Sim::{0}:SNAPSHOTDESC@\"{1}\""
                : SnapshotDesc;

            string registryItem = !string.IsNullOrEmpty(formula.SnapshotName) ? string.Format(CultureInfo.InvariantCulture, snapshotFormat, formula.SimulationName, formula.SnapshotName) : string.Format(CultureInfo.InvariantCulture, snapshotFormat, formula.SimulationName);
            
            return registryItem;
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
            formula.ThrowIfNullArgument( "formula" );
            // The simulation name is required; the snapshot name is optional.
            return !string.IsNullOrEmpty(formula.SimulationName);
        }
    }
}
