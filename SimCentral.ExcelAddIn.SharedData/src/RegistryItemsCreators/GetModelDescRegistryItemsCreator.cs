using System;
using System.Globalization;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;

namespace SimCentral.ExcelAddIn.SharedData.RegistryItemsCreators
{
    /// <summary>
    /// Provides services to deal with GetModelDesc registry items
    /// </summary>
    public class GetModelDescRegistryItemsCreator : IRegistryItemsCreator<ZaldeLinFormula>
    {
        /// <summary>
        /// With model M this yields "Sim::Sim1.M:MODELDESC". With no model the dot is left out,
        /// giving "Sim::Sim1:MODELDESC".
        /// </summary>
        private const string ModelDesc = "Sim::{0}{1}{2}:MODELDESC";

        /// <summary>
        /// Create a Get Model description item registry
        /// </summary>
        /// <param name="formula">The ZaldeLin formula.</param>
        /// <returns>The formed registry item from the specified formula</returns>
        public string Create(ZaldeLinFormula formula)
        {
            // Check if the formula not null
            formula.ThrowIfNullArgument("formula");
            formula.Trim();

            string registryItem = string.Format(
                                                    CultureInfo.InvariantCulture, ModelDesc,
                                                    formula.SimulationName,
                                                    string.IsNullOrEmpty(formula.ModelName) ? string.Empty : ".",
                                                    formula.ModelName);
            return registryItem;
        }

        /// <summary>
        /// Gets the actual item value.
        /// </summary>
        /// <param name="itemValue">The item value.</param>
        /// <returns>The actual item value of the specified itemValue</returns>
        public object GetActualValue(Variant itemValue)
        {
            // If the data source does not have the value then it return null
            VariantReader reader = new VariantReader(itemValue);
            // A missing value and a missing payload both give null, so the cell is left empty.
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
            formula.ThrowIfNullArgument("formula");
            // Only the simulation is required, and the model may be empty.
            return !string.IsNullOrEmpty(formula.SimulationName);
        }
    }
}
