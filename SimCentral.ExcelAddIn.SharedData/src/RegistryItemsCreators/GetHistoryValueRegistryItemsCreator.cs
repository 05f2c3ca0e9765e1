using System;
using System.Globalization;
using Ixvoto.Utilities.Logging;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;

namespace SimCentral.ExcelAddIn.SharedData.RegistryItemsCreators
{
    /// <summary>
    /// Provides services to deal with GetHistoryValue registry items
    /// </summary>
    public class GetHistoryValueRegistryItemsCreator : IRegistryItemsCreator<ZaldeLinFormula>
    {
        /// <summary>
        /// Argument order: 0 model, 1 variable, 2 simulation, 3 snapshot suffix, 4 time, 5
        /// separator.
        /// </summary>
        private const string ItemRegistryFormatWithoutUom = "Sim::{2}.{0}{5}{1}:HISTORYVALUE{3}:{4}";

        /// <summary>
        /// The doubled braces write literal braces around the unit text in {2}, giving
        /// HISTORYVALUE{...}.
        /// </summary>
        private const string ItemRegistryFormat = "Sim::{3}.{0}{6}{1}:HISTORYVALUE{{{2}}}{4}:{5}";
        
        private const string FormatWithSnapshot = "@\"{0}\"";

        /// <summary>
        /// Create a Get history value item registry
        /// </summary>
        /// <param name="formula">The ZaldeLin formula.</param>
        /// <returns>returns RegistryItem for GetHistoryValue</returns>
        public string Create(ZaldeLinFormula formula)
        {
            // Trim runs before any field is read, so the built path uses the trimmed values.
            formula.Trim();
            string snapshotFormat = string.Empty;
            if (!string.IsNullOrEmpty(formula.SnapshotName))
            {
                snapshotFormat = string.Format(CultureInfo.InvariantCulture, FormatWithSnapshot, formula.SnapshotName);
            }

            string uom = formula.Uom;
            // The slate is always appended. Uom "m" with slate "SI" gives "m,slate:SI", and an
            // empty Uom gives "slate:SI".
            if (string.IsNullOrEmpty(uom))
            {
                uom = "slate:" + formula.DefaultUOMSlate;
            }
            else
            {
                uom = uom + ",slate:" + formula.DefaultUOMSlate;
            }
            return GetItemRegistry(uom, formula, snapshotFormat);
        }


        private static string GetItemRegistry(string uom, ZaldeLinFormula formula,
            string snapshotFormat)
        {
            
            //if model name is not specified then we need to remove that extra "."
            string dotExpression = ".";
            // With no model the path becomes "Sim::Sim1.Var" instead of "Sim::Sim1..Var".
            if (string.IsNullOrEmpty(formula.ModelName)){
                dotExpression = "";
            }
            // The "slate:" prefix means uom is never blank here, so the unitless format is only
            // taken if this method is called with a different uom.
            string registryItem = string.IsNullOrWhiteSpace(uom)
                                    ? string.Format(CultureInfo.InvariantCulture, ItemRegistryFormatWithoutUom, formula.ModelName,
                        formula.VariableName, formula.SimulationName, snapshotFormat, formula.TimeValue, dotExpression)
                                    : string.Format(CultureInfo.InvariantCulture, ItemRegistryFormat, formula.ModelName,
                        formula.VariableName, uom, formula.SimulationName, snapshotFormat, formula.TimeValue, dotExpression);
            return registryItem;
        }

        /// <summary>
        /// Gets the actual item value.
        /// </summary>
        /// <param name="itemValue">The item value.</param>
        /// <returns>The actual value of the specifed item value</returns>
        public object GetActualValue(Variant itemValue)
        {
            VariantReader reader = new VariantReader(itemValue);

            // if the value is null then should return null
            if (reader.Value == null)
            {
                return null;
            }

            // if the payload is null then the value should be double.NaN
            if (reader.Value.Payload == null)
            {
                return double.NaN;
            }

            return GetObjectTypeValue(new VariantReader(itemValue));
        }

        /// <summary>
        /// Gets the value of the object
        /// </summary>
        /// <param name="reader">The Variant Reader</param>
        /// <returns>The object type value of the variant reader</returns>
        private static object GetObjectTypeValue(VariantReader reader)
        {
            double result;

            // Non-numeric results come back as text instead of failing the cell.
            try
            {
                result = (double)reader.GetAsDouble();
            }
            catch (InvalidCastException e)
            {
                // Log this to the LogFile but don't show it in the UI
                LogUtilities.WriteLine(e);
                return reader.GetAsString();
            }

            return result;
        }

        /// <summary>
        /// Determines whether the specified item is valid.
        /// </summary>
        /// <param name="formula">The ZaldelinFormula</param>
        /// <returns>true if it is valid, otherwise false</returns>
        public bool IsValidItem(ZaldeLinFormula formula)
        {
            if (formula == null)
            {
                throw new ArgumentNullException("formula");
            }

            // A time is required because a history value is read at a point in time.
            return formula.TimeValue.HasValue &&
                   !string.IsNullOrEmpty(formula.SimulationName) &&
                   !string.IsNullOrEmpty(formula.VariableName);
        }
    }
}
