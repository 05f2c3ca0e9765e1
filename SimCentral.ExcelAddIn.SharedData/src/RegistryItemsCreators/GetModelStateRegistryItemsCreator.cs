using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;
using System;
using System.Globalization;

namespace SimCentral.ExcelAddIn.SharedData.RegistryItemsCreators
{
    /// <summary>
    /// Provides services to deal with GetModelState registry items
    /// </summary>
    class GetModelStateRegistryItemsCreator : IRegistryItemsCreator<ZaldeLinFormula>
    {
        /// <summary>
        /// Argument order is reversed: {1} is the simulation and {0} the model, giving
        /// "Sim::Sim1.M:SolnStatus".
        /// </summary>
        private const string ModelSolStatus = "Sim::{1}.{0}:SolnStatus";
        /// <summary>
        /// Create a Get Model state item registry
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
            // create get model state registry item            
            var result = string.Format(
                        CultureInfo.InvariantCulture,
                        ModelSolStatus,
                        formula.ModelName,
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
            // The model is required here because this format always writes the dot before it.
            return !string.IsNullOrEmpty(formula.SimulationName) && !string.IsNullOrEmpty(formula.ModelName);
        }
    }
}
