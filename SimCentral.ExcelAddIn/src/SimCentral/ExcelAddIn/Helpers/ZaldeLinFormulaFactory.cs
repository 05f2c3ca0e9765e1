/*
 * Turns the formulas cached for each worksheet into ZaldeLinFormula requests for a given action
 * name. CreateFormulas walks every sheet's cells whose formula text starts with "=",
 * ProcessFormula parses each one and keeps only names listed for the action, and GetFormula builds
 * the request through CreateFormula and then fills defaults for simulation, snapshot, cache
 * inclusion and unit slate. CreateFormula maps argument positions onto request fields, and
 * GetValue resolves each argument as a quoted literal, a number or a cell reference looked up in
 * the same cache. The cache maps worksheet name to cell key to a holder with formula text and
 * value, and is only read here.
 */
using SharedData = SimCentral.ExcelAddIn.SharedData;

using Ixvoto.Utilities.Logging;

using SimCentral.ExcelAddIn.Properties;
using SimCentral.ExcelAddIn.SharedData;
using SimCentral.ExcelAddIn.Utilities.View.Exceptions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SimCentral.ExcelAddIn.ViewModel;

namespace SimCentral.ExcelAddIn.Helpers
{
    public static class ZaldeLinFormulaFactory
    {
        /// <summary>
        /// For each formula name, the list gives, for fields 0 to 5 (model, variable, unit,
        /// simulation, snapshot, time), the argument position that feeds the field, with -1 meaning
        /// none. SCSOLSTATE "-1, -1, -1, 0, 1" takes simulation from argument 0 and snapshot from
        /// argument 1; SCDYNVALUE takes time from argument 0 and the other five fields from
        /// arguments 1 to 5. Only names listed here produce a request.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, string> FormulaParameterIndexes = new Dictionary<string, string>
        {
            { "SCVALUE", "0, 1, 2, 3, 4" },
            { "SCDYNVALUE", "1, 2, 3, 4, 5, 0" },
            { "SCUOM", "0, 1, 2, 3, 4" },
            { "SCSOLSTATE", "-1, -1, -1, 0, 1" },
            { "SCMODELSTATE", "1, -1, -1, 0, -1" },
            { "SCSETVALUE", "0, 1, 2, 3, 4" },
        };

        /// <summary>
        /// Names whose requests get IncludeInCache set to false in GetFormula; all other names get
        /// true.
        /// </summary>
        private static readonly IReadOnlyList<string> FormulasExcluedFromCache = new List<string>
        {
            "SCDEFSIM",
            "SCDEFSNAP",
            "SCDEFUOMSLATE",
            "SCSOLSTATE",
        };

        /// <summary>
        /// Numeric texts that SetFormulaForSetValue treats as an error result in the SCSETVALUE
        /// value cell.
        /// </summary>
        private static readonly List<string> ExcelErrorCodes = new List<string>
        {
            "-2146826288",
            "-2146826281",
            "-2146826273",
            "-2146826265",
            "-2146826259",
            "-2146826252",
            "-2146826246",
        };

        /// <summary>
        /// Maps an action name to the formula names it handles. ProcessFormula uses string Contains
        /// on the whole list text, so membership is a substring test, and an action name missing
        /// here throws KeyNotFoundException.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, string> RefreshFormulas = new Dictionary<string, string>
        {
            { "Simulation", "SCDEFSIM, SCMODELSTATE, SCSOLSTATE, SCUOM, SCVALUE, SCDYNVALUE" },
            { "Snapshot", "SCDEFSNAP, SCSOLSTATE, SCSOLSTATE, SCVALUE, SCDYNVALUE" },
            { "Slate", "SCDEFUOMSLATE, SCUOM, SCVALUE, SCDYNVALUE" },
            { "Refresh", "SCDEFSIM, SCDEFSNAP, SCDEFUOMSLATE, SCMODELSTATE, SCSOLSTATE, SCUOM, SCVALUE, SCDYNVALUE" },
            { "Write", "SCSETVALUE" }
        };

        /// <summary>
        /// Walks the field slots of the formula's index list; a slot is filled only when its
        /// position is at least 0 and within the arguments given, so -1 slots and missing trailing
        /// arguments leave the field untouched. Example: SCVALUE with the quoted arguments "M1" and
        /// "V1" fills ModelName with M1 and VariableName with V1, and nothing else.
        /// </summary>
        private static SimCentral.ExcelAddIn.SharedData.ZaldeLinFormula CreateFormula(IDictionary<string, IDictionary<string, ExcelCellDataHolder>> zaldelinCellCache, string currentWorksheetName, string formulaName, string[] formulaParameters, string defaultUOMSlate )
        {
            ValidateParameters(zaldelinCellCache, currentWorksheetName, formulaName);
            // int.Parse accepts the spaces left after splitting on commas, so " 1" reads as 1.
            var parameterIndices = FormulaParameterIndexes[formulaName].Split(',').Select(int.Parse).ToArray();
            var retVal = new SharedData.ZaldeLinFormula();
            for(int i = 0; i < parameterIndices.Length; i++)
            {
                var position = parameterIndices[i];
                if(position >= 0 && position < formulaParameters.Length)
                {
                    string formulaParameter = formulaParameters[parameterIndices[i]];

                    // For SCSETVALUE this swaps in the next argument, because argument 0 holds the
                    // value to write; for any other name formulaParameter comes back unchanged.
                    formulaParameter = SetFormulaForSetValue(zaldelinCellCache, currentWorksheetName, formulaName, formulaParameters, parameterIndices, retVal, i, position, formulaParameter);

                    // The switch is on the field slot i, not on the argument position, so the
                    // index list decides which argument each field reads.
                    switch (i)
                    {
                        case 0:
                            retVal.ModelName = GetValue(zaldelinCellCache, currentWorksheetName, position, formulaParameter);
                            break;
                        case 1:
                            retVal.VariableName = GetValue(zaldelinCellCache, currentWorksheetName, position, formulaParameter);
                            break;
                        case 2:
                           retVal.Uom = GetValue(zaldelinCellCache, currentWorksheetName, position, formulaParameter);
                            break;
                        case 3:
                            retVal.SimulationName = GetValue(zaldelinCellCache, currentWorksheetName, position, formulaParameter);
                            break;
                        case 4:
                            retVal.SnapshotName = GetValue(zaldelinCellCache, currentWorksheetName, position, formulaParameter);
                            break;
                        case 5:
                            // The time argument is resolved like any other and then parsed; text
                            // that is not a number leaves TimeValue unchanged.
                            SetTimeValue(GetValue(zaldelinCellCache, currentWorksheetName, position, formulaParameter), retVal);
                            break;
                        default:
                            break;
                    }

                }
            }


            // Runs after the loop, so an SCUOM request carries the default slate in UomSlate
            // whatever its arguments were.
            SetUomSlate(formulaName, defaultUOMSlate, retVal);

            return retVal;
        }

        /// <summary>
        /// Called once per field slot. For SCSETVALUE it resolves argument 0 into ItemValue and
        /// returns the argument that feeds slot i. With all five arguments (value, model, variable,
        /// unit, simulation), slot i reads argument i+1 and both simulation and snapshot read
        /// argument 4. With three arguments (value, model, variable), slots 0 and 1 read arguments
        /// 1 and 2, and slot 2 gets an empty string.
        /// </summary>
        private static string SetFormulaForSetValue(IDictionary<string, IDictionary<string, ExcelCellDataHolder>> zaldelinCellCache, string currentWorksheetName, string formulaName, string[] formulaParameters, int[] parameterIndices, SimCentral.ExcelAddIn.SharedData.ZaldeLinFormula retVal, int i, int position, string formulaParameter)
        {
            if (formulaName.Equals("SCSETValue", StringComparison.OrdinalIgnoreCase))
            {
                var valueParameter = formulaParameters[parameterIndices[0]];
                // Resolved like any other argument, so a cell reference yields that cell's cached
                // value.
                var itemValue = GetValue(zaldelinCellCache, currentWorksheetName, position, valueParameter);

                // If the value cell holds an error code, it is reported as "#N/A" unless the
                // cached value equals its trimmed formula text. A value argument that is not a
                // plain cell key in the current sheet is always reported as "#N/A".
                if (ExcelErrorCodes.Contains(itemValue))
                {
                    var parameters = valueParameter.Replace("$", "");
                    ExcelCellDataHolder parameterCell;
                    if (!zaldelinCellCache[currentWorksheetName].TryGetValue(parameters, out parameterCell)
                        || parameterCell.CellValue != parameterCell.CellFormula.Trim())
                    {
                        itemValue = "#N/A";
                    }
                }

                retVal.ItemValue = itemValue;

                // Five arguments is the full SCSETVALUE form, which includes a simulation
                // argument.
                if (formulaParameters.Length == parameterIndices.Length)
                {
                    retVal.SimulationName = GetValue(zaldelinCellCache, currentWorksheetName, position, formulaParameters[parameterIndices[4]]);
                    // check whether or not there are explicit formula parameters with actual values
                    formulaParameter = parameterIndices.Length > (i + 1) ? formulaParameters[parameterIndices[i + 1]] : formulaParameter;
                }
                else
                {
                    // parameterIndices[i + 1] equals i+1 here because the SCSETVALUE list is 0 to
                    // 4 in order.
                    formulaParameter = formulaParameters.Length > parameterIndices[i + 1] ? formulaParameters[parameterIndices[i + 1]] : string.Empty;
                }
            }

            return formulaParameter;
        }

        private static void SetUomSlate(string formulaName, string defaultUOMSlate, SharedData.ZaldeLinFormula retVal)
        {
            if (formulaName == "SCUOM")
            {
                // get the default uom unit slate in the case of a scuom formula
                retVal.UomSlate = defaultUOMSlate;
            }
        }

        /// <summary>
        /// Parses with the invariant culture and allows exponents and thousands separators, so
        /// "1,500.5" gives 1500.5 and "1.5E3" gives 1500.
        /// </summary>
        private static void SetTimeValue(string value, SimCentral.ExcelAddIn.SharedData.ZaldeLinFormula retVal)
        {
            double time;
            if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out time))
            {
                retVal.TimeValue = time;
            }
        }

        private static void ValidateParameters(IDictionary<string, IDictionary<string, ExcelCellDataHolder>> zaldelinCellCache, string currentWorksheetName, string formulaName)
        {
        }

        /// <summary>
        /// Resolves one formula argument to text. Null or empty comes back as it is; otherwise the
        /// argument is trimmed, a leading double quote marks a literal with every quote removed, a
        /// number is returned as written, and anything else is a cell reference, optionally
        /// preceded by a sheet name and "!". Example: a quoted Pump gives Pump, "2.5" gives 2.5,
        /// and 'My Sheet'!$B$2 reads B2 from the My Sheet entry of the cache.
        /// </summary>
        internal static string GetValue(IDictionary<string, IDictionary<string, ExcelCellDataHolder>> zaldelinCellCache, string currentWorksheetName, int parameterIndex, string rawValue)
        {
            if (string.IsNullOrEmpty(rawValue))
            {
                return rawValue;
            }

            rawValue = rawValue.Trim();
            // Because this test comes first, an argument that starts with a quoted literal is
            // never split on "&": "a"&B1 becomes a&B1.
            if (rawValue.StartsWith("\"", StringComparison.OrdinalIgnoreCase))
            {
                return rawValue.Replace("\"", "").Trim();
            }

            // IsNumeric rejects exponents, so "1E3" falls through to the reference lookup.
            if (IsNumeric(rawValue))
            {
                return rawValue;
            }

            var worksheetName = currentWorksheetName;
            var reference = rawValue;
            if (rawValue.Contains("!"))
            {
                // Only the sheet name before the first "!" and the text up to any second "!" are
                // used; that text may still hold "&" pieces, which are all looked up in that
                // sheet.
                var refs = rawValue.Split('!');
                worksheetName = UnquoteSheetName(refs[0]);
                reference = refs[1];
            }

            return GetValueFromReference(zaldelinCellCache, worksheetName, reference);
        }

        /// <summary>
        /// Pieces joined by "&amp;" are trimmed and resolved one by one, quoted pieces as literals
        /// and the rest recursively, then concatenated: A1&amp;"_"&amp;B1 with A1 holding Pump and
        /// B1 holding 1 gives Pump_1. A single key has "$" removed, so $A$1 and A1 name the same
        /// cell; an unknown cell gives an empty string, while a sheet missing from the cache throws
        /// KeyNotFoundException from the indexer.
        /// </summary>
        private static string GetValueFromReference(IDictionary<string, IDictionary<string, ExcelCellDataHolder>> zaldelinCellCache, string worksheetName, string rawValue)
        {
            if (rawValue.Contains("&"))
            {
                var refs = rawValue.Split('&');
                var valueStringBuilder = new StringBuilder();
                foreach (var reference in refs.Select(a => a.Trim()))
                {
                    if (reference.StartsWith("\"", StringComparison.OrdinalIgnoreCase))
                    {
                        valueStringBuilder.Append(reference.Replace("\"", "").Trim());
                    }
                    else
                    {
                        valueStringBuilder.Append(GetValueFromReference(zaldelinCellCache, worksheetName, reference));
                    }
                }

                return valueStringBuilder.ToString();
            }

            if (!zaldelinCellCache[worksheetName].ContainsKey(rawValue.Replace("$", "")))
            {
                return string.Empty;
            }

            // A cell whose formula text contains "=" yields its CellValue; any other cell yields
            // its trimmed formula text.
            if (zaldelinCellCache[worksheetName][rawValue.Replace("$", "")].CellFormula.Contains("="))
            {
                return zaldelinCellCache[worksheetName][rawValue.Replace("$", "")].CellValue;
            }

            return zaldelinCellCache[worksheetName][rawValue.Replace("$", "")].CellFormula.Trim();
        }

        // 'Bob''s' becomes Bob's; an unquoted name is returned as it is.
        internal static string UnquoteSheetName(string sheetName)
        {
            return sheetName.Trim('\'').Replace("''", "'");
        }

        /// <summary>
        /// Accepts an optional sign at either end, a decimal point and surrounding spaces under the
        /// invariant culture, so "-2.5", "2.5-" and " 3 " count as numbers while "1E3" and "1,000"
        /// do not.
        /// </summary>
        public static bool IsNumeric(string rawValue)
        {
            return double.TryParse(
                rawValue,
                NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint,
                CultureInfo.InvariantCulture,
                out _);
        }

        /// <summary>
        /// An empty or null action name and a null cache both throw ArgumentNullException; an
        /// action name missing from RefreshFormulas throws KeyNotFoundException once a formula
        /// whose name is in FormulaEditorHelper.SimCentralFormulas reaches that check. Results
        /// follow the cache's sheet and cell enumeration order, with one entry per accepted
        /// formula.
        /// </summary>
        public static List<ZaldeLinFormula> CreateFormulas(string actionName, IDictionary<string, IDictionary<string, ExcelCellDataHolder>> zaldelinCellCache, string simulationValue, string snapshotValue, string defaultUom)
        {
            if(string.IsNullOrEmpty(actionName))
            {
                throw new ArgumentNullException("actionName");
            }

            if(zaldelinCellCache == null)
            {
                throw new ArgumentNullException("zaldelinCellCache");
            }

            var simsciformulas = new List<ZaldeLinFormula>();

            foreach(var worksheet in zaldelinCellCache.Keys)
            {
                // Only cells whose formula text begins with "=" are considered; constant cells are
                // skipped here but can still be read as argument values.
                var formulas = zaldelinCellCache[worksheet].Values.Where(f => f.CellFormula.StartsWith("=", StringComparison.OrdinalIgnoreCase)).Select(f => f.CellFormula);

                SplitFormulas(actionName, formulas, worksheet, zaldelinCellCache, simulationValue, defaultUom, snapshotValue, ref simsciformulas);
            }

            return simsciformulas;
        }

        private static void SplitFormulas(
            string actionName,
            IEnumerable<string> formulas,
            string worksheet,
            IDictionary<string, IDictionary<string, ExcelCellDataHolder>> zaldelinCellCache,
            string simulationValue, string defaultUom,
            string snapshotValue,
            ref List<ZaldeLinFormula> simsciformulas)
        {
            foreach(var formula in formulas)
            {
                ProcessFormula(actionName, worksheet, zaldelinCellCache, simulationValue, defaultUom, snapshotValue, simsciformulas, formula);
            }
        }

        private static void ProcessFormula(string actionName, string worksheet, IDictionary<string, IDictionary<string, ExcelCellDataHolder>> zaldelinCellCache, string simulationValue, string defaultUom, string snapshotValue, List<ZaldeLinFormula> simsciformulas, string formula)
        {
            // FormulaExpression supplies the FormulaName and Parameters groups; text it does not
            // match is skipped without any message.
            Match match = FormulaEditorHelper.FormulaExpression.Match(formula);
            if (!match.Success)
            {
                return;
            }

            // Upper-casing lets =scvalue( and =SCValue( both match the upper-case names used in
            // the lookups below.
            string formulaName = match.Groups["FormulaName"].Value.ToUpperInvariant();
            if (!FormulaEditorHelper.SimCentralFormulas.Contains(formulaName) || !RefreshFormulas[actionName].Contains(formulaName))
            {
                return;
            }

            // Arguments are split on every comma, including commas inside quoted text.
            var formulaParameters = match.Groups["Parameters"].Value.Split(',');
            // Names accepted for the action but absent from FormulaParameterIndexes produce no
            // request.
            if (FormulaParameterIndexes.ContainsKey(formulaName))
            {
                var zaldelinFormula = GetFormula(
                    zaldelinCellCache,
                    worksheet,
                    formulaName,
                    formulaParameters,
                    simulationValue,
                    snapshotValue,
                    defaultUom);

                simsciformulas.Add(zaldelinFormula);
            }
        }

        /// <summary>
        /// ItemKey gets the upper-case name, and an empty simulation falls back to simulationName.
        /// An empty snapshot becomes "$DefaultSnapshot" for SCDYNVALUE; otherwise it becomes
        /// snapshotName for SCVALUE and SCSOLSTATE and empty for every other name. SCSETVALUE
        /// always ends with an empty snapshot.
        /// </summary>
        private static SimCentral.ExcelAddIn.SharedData.ZaldeLinFormula GetFormula(
            IDictionary<string, IDictionary<string, ExcelCellDataHolder>> zaldelinCellCache,
            string currentWorksheetName,
            string formulaName,
            string[] formulaParameters,
            string simulationName,
            string snapshotName,
            string defaultUOMSlate)
        {
            SimCentral.ExcelAddIn.SharedData.ZaldeLinFormula retVal = null;
            try
            {
                retVal = CreateFormula(zaldelinCellCache, currentWorksheetName, formulaName, formulaParameters, defaultUOMSlate);
                // formula name
                retVal.ItemKey = formulaName;
                // simulation name
                if (string.IsNullOrEmpty(retVal.SimulationName))
                {
                    retVal.SimulationName = simulationName;
                }

                // snapshotName
                if (string.IsNullOrEmpty(retVal.SnapshotName))
                {
                    if (formulaName.Equals("SCDynValue", StringComparison.OrdinalIgnoreCase))
                    {
                        retVal.SnapshotName = "$DefaultSnapshot";
                    }
                    else
                    {
                        retVal.SnapshotName = SimCentralRibbonHelper.GetSnapshotName(formulaName, snapshotName);
                    }
                }

                if (formulaName.Equals("SCSetValue", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(retVal.SnapshotName))
                {
                    retVal.SnapshotName = string.Empty;
                }

                if (FormulasExcluedFromCache.Contains(formulaName))
                {
                    retVal.IncludeInCache = false;
                }
                else
                {
                    retVal.IncludeInCache = true;
                }

                // Every request carries the default slate here, while only SCUOM also gets it in
                // UomSlate.
                retVal.DefaultUOMSlate = defaultUOMSlate;
            }
            catch(InvalidFormulaException)
            {
                // Returns the request as it stood: null if CreateFormula threw, otherwise partly
                // filled.
                return retVal;
            }

            return retVal;
        }

    }
}
