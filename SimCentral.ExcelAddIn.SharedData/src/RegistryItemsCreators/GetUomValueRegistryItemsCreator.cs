using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;
using System;
using System.Globalization;

namespace SimCentral.ExcelAddIn.SharedData.RegistryItemsCreators
{
    /// <summary>
    /// Builds the path that reads a variable's unit, optionally for a given slate.
    /// </summary>
    class GetUomValueRegistryItemsCreator : IRegistryItemsCreator<ZaldeLinFormula>
    {
        /// <summary>
        /// Argument order: 0 model, 1 variable, 2 slate, 3 simulation, 4 separator. The doubled
        /// braces write literal braces.
        /// </summary>
        private const string UomItemRegistryFormatWithSpecifiedValue = "Sim::{3}.{0}{4}{1}:UOM{{{2}}}";
        private const string UomItemRegistryFormat = "Sim::{2}.{0}{3}{1}:UOM";

        /// <summary>
        /// Create a Get Uom Value item registry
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

            // The formula's own slate wins, and the workbook default is used only when it is
            // empty.
            string uomSlate = string.IsNullOrEmpty(formula.UomSlate)
                                  ? formula.DefaultUOMSlate
                                  : formula.UomSlate;

            //If model name is not specified then we need to remove that extra "."
            string dotExpression = ".";
            if (string.IsNullOrEmpty(formula.ModelName))
            {
                dotExpression = "";
            }
            // A blank slate gives "Sim::Sim1.M.V:UOM". Slate SI gives "Sim::Sim1.M.V:UOM{SI}".
            string registryItem = string.IsNullOrWhiteSpace(uomSlate)
                                      ? string.Format(CultureInfo.InvariantCulture, UomItemRegistryFormat,
                                                      formula.ModelName, formula.VariableName, formula.SimulationName,
                                                      dotExpression)
                                      : string.Format(CultureInfo.InvariantCulture,
                                                       UomItemRegistryFormatWithSpecifiedValue, formula.ModelName,
                                                       formula.VariableName, uomSlate, formula.SimulationName, dotExpression);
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
            if (formula == null)
            {
                throw new ArgumentNullException("formula");
            }
            // Simulation and variable are both required. The model may be empty.
            return !string.IsNullOrEmpty(formula.SimulationName) && !string.IsNullOrEmpty(formula.VariableName);
        }
    }
}
