using System;
using System.Globalization;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;

namespace SimCentral.ExcelAddIn.SharedData.RegistryItemsCreators
{
    /// <summary>
    /// Provides services to deal with GetVaule registry items
    /// </summary>
    class GetValueRegistryItemsCreator : IRegistryItemsCreator<ZaldeLinFormula>
    {
        /// <summary>
        /// Argument order: 0 model, 1 variable, 2 unit, 3 simulation, 4 separator. The unitless
        /// format ignores {2}.
        /// </summary>
        private const string ItemRegistryFormatWithoutUOM = "Sim::{3}.{0}{4}{1}:Value";
        
        /// <summary>
        /// The doubled braces write literal braces around the unit, giving Value{...}.
        /// </summary>
        private const string ItemRegistryFormat = "Sim::{3}.{0}{4}{1}:Value{{{2}}}";
        
        private const string FormatWithSnapshot = "@\"{0}\"";

        /// <summary>
        /// Create a Get Value item registry
        /// </summary>
        /// <param name="formula">The ZaldeLin formula.</param>
        /// <returns>The formed registry item from the specified formula</returns>
        public string Create(ZaldeLinFormula formula)
        {
            // Check if the formula not null
            if (formula == null)
            {
                throw new ArgumentNullException("formula");
            }

            formula.Trim();
            string registryWithoutUomFormat = ItemRegistryFormatWithoutUOM;
            string registryFormat = ItemRegistryFormat;

            // The snapshot is appended to both formats before formatting. Its name is substituted
            // at once, with braces doubled so the later Format call writes them literally.
            if (!string.IsNullOrEmpty(formula.SnapshotName))
            {
                string valueSnapshot = string.Format(
                                              CultureInfo.InvariantCulture,
                                                 FormatWithSnapshot,
                                                formula.SnapshotName.Replace("{", "{{").Replace("}", "}}"));
                registryWithoutUomFormat = ItemRegistryFormatWithoutUOM + valueSnapshot;
                registryFormat = ItemRegistryFormat + valueSnapshot;

            }
            // Create get value registry item
            string uom = formula.Uom;
            // GetUom is virtual, so a subclass can change the unit text and decide which format is
            // used.
            uom = GetUom(formula, uom);

                //if model name is not specified then we need to remove that extra "."
            string dotExpression = ".";
            if (string.IsNullOrEmpty(formula.ModelName)){
                dotExpression = "";
            }

            string registryItem = string.IsNullOrWhiteSpace(uom)
                                      ? string.Format(CultureInfo.InvariantCulture, registryWithoutUomFormat,
                                                      formula.ModelName, formula.VariableName, uom,
                                                      formula.SimulationName, dotExpression)
                                      : string.Format(CultureInfo.InvariantCulture, registryFormat, formula.ModelName,
                                                      formula.VariableName,
                                                      uom, formula.SimulationName, dotExpression);
            return registryItem;
        }

        /// <summary>
        /// The base version always adds "slate:", so uom is never blank. Uom "kg" and slate SI give
        /// "kg,slate:SI".
        /// </summary>
        protected virtual string GetUom(ZaldeLinFormula formula, string uom)
        {
            if (string.IsNullOrEmpty(uom))
            {
                uom = "slate:" + formula.DefaultUOMSlate;
            }
            else
            {
                uom = uom + ",slate:" + formula.DefaultUOMSlate;
            }
            return uom;
        }

        /// <summary>
        /// Gets the actual item value.
        /// </summary>
        /// <param name="itemValue">The item value.</param>
        /// <returns>The actual value of the specifed item value</returns>
        public object GetActualValue(Variant itemValue)
        {
            VariantReader reader = new VariantReader(itemValue);

            // Unlike the history reader, a missing value also gives NaN here rather than null.
            if (reader.Value?.Payload == null)
            {
                return double.NaN;
            }

            return GetObjectTypeValue(new VariantReader(itemValue));
        }

        private static object GetObjectTypeValue(VariantReader reader)
        {
            if (reader != null)
            {
                object objValue;
                // Text results that look numeric are returned as doubles, so the cell gets a
                // number rather than a string.
                if (reader.Value.Type == VariantType.VariantTypeString)
                {
                    var strValue = (string)reader.GetAsString();

                    // see BugNo: 83609 for more information
                    var doubleStyles = NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign |
                                     NumberStyles.AllowTrailingSign | NumberStyles.AllowLeadingWhite |
                                     NumberStyles.AllowTrailingWhite;

                    double doubleValue;

                    if (
                        !double.TryParse(strValue, doubleStyles, CultureInfo.InvariantCulture,
                            out doubleValue))
                    {
                        return strValue;
                    }
                    return doubleValue;
                }

                // A non-string value that GetAsDouble gives as null falls through to NaN.
                objValue = reader.GetAsDouble();
                if (objValue != null)
                {
                    return objValue;
                }
            }

            // By default we should send Double.NaN if anything goes wrong
            return double.NaN;
        }

        /// <summary>
        /// Determines whether the specified item is valid.
        /// </summary>
        /// <param name="formula">The ZaldeLin formula.</param>
        /// <returns>
        /// 	<c>true</c> if [is valid item] [the specified formula]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValidItem(ZaldeLinFormula formula)
        {
            // Checks whether the formula is null
            if (formula == null)
            {
                throw new ArgumentNullException("formula");
            }

            // Simulation and variable are both required, and model, unit and snapshot are
            // optional.
            return !string.IsNullOrEmpty(formula.SimulationName) && !string.IsNullOrEmpty(formula.VariableName);
        }
    }
}
