using Ixvoto.Utilities.Logging;
using Microsoft.Office.Interop.Excel;
using SimCentral.ExcelAddIn;
using SimCentral.ExcelAddIn.ExtensionMethods;
using SimCentral.ExcelAddIn.Presenter;
using SimCentral.ExcelAddIn.SharedData;
using SimCentral.ExcelAddIn.Utilities.View.Exceptions;
using SimCentral.ExcelAddIn.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace SimCentral.ExcelAddIn.Helpers
{
    /// <summary>
    /// Static class that has various helpers to read and write the Sim Central formulas of the cells
    /// </summary>
    public static class FormulaEditorHelper
    {
        #region Constants and Static declarations
        /// <summary>
        /// Defines all the indexes of the parameters in the SCValue Formula
        /// </summary>
        public enum SCValueFormulaIndex : int
        {
            /// <summary>
            /// The model index
            /// </summary>
            Model = 0,
            /// <summary>
            /// The variable index
            /// </summary>
            Variable,
            /// <summary>
            /// The uom index
            /// </summary>
            Uom,
            /// <summary>
            /// The simulation index
            /// </summary>
            Simulation,
            /// <summary>
            /// The snapshot index
            /// </summary>
            Snapshot
        };

        /// <summary>
        /// Defines the index of the parameters in the SCModelState Formula
        /// </summary>
        public enum SCModelState : int
        {
            /// <summary>
            /// The simulation index
            /// </summary>
            Simulation = 0,
            /// <summary>
            /// The model index
            /// </summary>
            Model
        };

        /// <summary>
        /// Defines the index of the parameters in the SCSolState Formula
        /// </summary>
        public enum SCSolState : int
        {
            /// <summary>
            /// The simulation index
            /// </summary>
            Simulation = 0,
            /// <summary>
            /// The snapshot index
            /// </summary>
            Snapshot
        };

        /// <summary>
        /// Names FillFormulaProperties accepts. Names here that UpdateFormulaProperties does not
        /// switch on pass this check but leave the properties unchanged.
        /// </summary>
        private static ReadOnlyCollection<string> simCentralFormulas = new ReadOnlyCollection<string>(new List<string> { "SCVALUE", "SCUOM", "SCSOLSTATE", "SCMODELSTATE", "SCDEFUOMSLATE", "SCDEFSIM", "SCDEFSNAP", "SCDYNVALUE", "SCSETVALUE" });
        /// <summary>
        /// Gets the name of the sim central formulas. This also includes the supported hidden formulas as well.
        /// </summary>
        public static ReadOnlyCollection<string> SimCentralFormulas => simCentralFormulas;
        
        /// <summary>
        /// A regular expression for the three Sim Central formulas edited by the property window
        /// </summary>
        public static readonly Regex FormulaExpression = new Regex(@"=(?<FormulaName>\w+)\((?<Parameters>.*)\)");

        private const string ConstDoubleQuotesFormat = "\"{0}\"";
        private const int FlowsheetVariableLevel = 3;
        private const string DefaultMainFlowsheetName = "Main";
        #endregion
        
        /// <summary>
        /// Retrieves the content of ActiveCell in string format
        /// </summary>
        /// <returns></returns>
        public static string GetActiveCellValue(Microsoft.Office.Interop.Excel.Application excelApplication)
        {
            dynamic value = excelApplication.ActiveCell.Value;
            
            // An empty cell gives a null Value, so callers get "" and never null.
            return value != null ? value.ToString() : "";
        }

        /// <summary>
        /// Gets the type of the active cell formula.
        /// It returns null if there is no Sim Central Formula
        /// </summary>
        /// <returns></returns>
        private static string GetActiveCellFormulaName(Microsoft.Office.Interop.Excel.Application excelApplication)
        {
            // If the cell is empty, use the default SCValue Formula
            if (string.IsNullOrEmpty(GetActiveCellValue(excelApplication)))
            {
                // An empty active cell is treated as a new SCVALUE, so the editor can write a
                // fresh formula into it.
                return "SCVALUE";
            }

            dynamic activeCellFormula = excelApplication.ActiveCell.Formula;
            return GetFormulaName(activeCellFormula);
        }

        /// <summary>
        /// Gets the name of the formula from the ExpressionText
        /// </summary>
        /// <param name="formula">The expression text to get the formula name from</param>
        /// <returns>The name of the formula. It will return empty string if the expression text is not a valid Formula Expression</returns>
        public static string GetFormulaName(string formula)
        {
            // The pattern is not anchored at the end and ".*" is greedy, so Parameters runs up to
            // the last ")" in the text. The name must follow "=" directly.
            Match t = FormulaExpression.Match(formula);
            if (t.Success)
            {
                // Upper-cased so the case labels match however the user typed the name, for
                // example "=scValue(...)".
                return t.Groups["FormulaName"].Value.ToUpperInvariant();
            }

            return string.Empty;
        }

        #region Updating Active Cell with Formula after it has been edited from the window

        /// <summary>
        /// Updates the content of Active cell
        /// </summary>
        /// <param name="excel">The instance of excel</param>
        /// <param name="formulaProperties">The properties collection</param>
        public static void UpdateActiveCellSWithFormulaText(Microsoft.Office.Interop.Excel.Application excel, ObservableCollection<FormulaProperty> formulaProperties)
        {
            string formulaName = GetActiveCellFormulaName(excel);

            // Only SCVALUE is written back. The other supported names leave the cell as it is.
            switch (formulaName)
            {
                case "SCVALUE":
                    UpdateActiveCellScValueFormula(excel, formulaProperties);
                    break;

                case "SCUOM":
                    break;

                case "SCSOLSTATE":
                    break;

                case "SCMODELSTATE":
                    break;
            }
        }

        /// <summary>
        /// Updates the content of the active cell with SCValue Function
        /// </summary>
        /// <param name="excel">The instance of excel</param>
        /// <param name="formulaProperties">The properties collection</param>
        public static void UpdateActiveCellScValueFormula(Microsoft.Office.Interop.Excel.Application excel, ObservableCollection<FormulaProperty> formulaProperties)
        {
            // Built before the check so the string is ready, but it is only used when at least one
            // field holds a value or a reference.
            string scValueFormula = GetScValueFormula(excel, formulaProperties);
            // If the user click on OK with this empty, And Active Cell has some content, 
            // That content will be removed. Formula will only be applied if user has entered something
            if (formulaProperties.Any(item => !string.IsNullOrEmpty(item.PropertyValue) || !string.IsNullOrEmpty(item.CellReference)))
            {
                // A string that starts with "=" assigned to Value is entered as a formula, not as
                // text.
                excel.ActiveCell.Value = scValueFormula;
                // Calculate the Active Cell, so the Cell will have the correct value, according to old value
                // and the new assigned formula attributes
                excel.ActiveCell.Calculate();

                dynamic value = "";

                if (GetUomActive(formulaProperties, (int) SCValueFormulaIndex.Uom))
                {
                    // When the displayed value is the reference text itself, the unit is read from
                    // the referenced cell instead of being written out literally.
                    value = formulaProperties[(int)SCValueFormulaIndex.Uom].PropertyValue.Equals(formulaProperties[(int)SCValueFormulaIndex.Uom].CellReference, StringComparison.Ordinal) ? GetCellValue(excel, excel.ActiveCell, formulaProperties[(int)SCValueFormulaIndex.Uom].CellReference) : formulaProperties[(int)SCValueFormulaIndex.Uom].PropertyValue;
                }

                // Insert runs before Clear. If both flags are set, the neighbouring cell ends up
                // empty.
                if (formulaProperties[(int) SCValueFormulaIndex.Uom].InsertUom)
                {
                    SetUomNextToActiveCell(excel, value);
                }
                if (formulaProperties[(int) SCValueFormulaIndex.Uom].ClearUom)
                {
                    SetUomNextToActiveCell(excel, "");
                }
            }
        }

        /// <summary>
        /// Gets the SC value formula using the properties show on the window.
        /// </summary>
        /// <param name="excel">The instance of excel</param>
        /// <param name="formulaProperties">The properties collection</param>
        /// <returns>The function as a string</returns>
        public static string GetScValueFormula(Microsoft.Office.Interop.Excel.Application excel, ObservableCollection<FormulaProperty> formulaProperties)
        {
            // One slot per SCValueFormulaIndex entry. The order Model, Variable, Uom, Simulation,
            // Snapshot is the argument order of the formula.
            string[] propertyValue = new string[5];

            for (int i = 0; i < propertyValue.Length; i++)
            {
                switch (i)
                {
                    case (int)SCValueFormulaIndex.Model:
                        AddParameterValue(propertyValue, formulaProperties, (int)SCValueFormulaIndex.Model);
                        break;
                    case (int)SCValueFormulaIndex.Variable:
                        AddParameterValue(propertyValue, formulaProperties, (int)SCValueFormulaIndex.Variable);
                        break;
                    case (int)SCValueFormulaIndex.Uom:
                        AddParameterValue(propertyValue, formulaProperties, (int)SCValueFormulaIndex.Uom);
                        break;
                    case (int)SCValueFormulaIndex.Simulation:
                        AddParameterValue(propertyValue, formulaProperties, (int)SCValueFormulaIndex.Simulation);
                        break;
                    case (int)SCValueFormulaIndex.Snapshot:
                        AddParameterValue(propertyValue, formulaProperties, (int)SCValueFormulaIndex.Snapshot);
                        break;
                }
            }

            return BuildScValueFormulaString(propertyValue);
        }

        private static void AddParameterValue(string[] propertyValue, ObservableCollection<FormulaProperty> formulaProperties, int index)
        {
            string parameterValue = GetParameterValue(formulaProperties, index);

            // An empty parameter leaves its slot null. StringBuilder.Append(null) adds nothing, so
            // that argument becomes an empty position.
            if (!string.IsNullOrEmpty(parameterValue))
            {
                propertyValue[index] = parameterValue;
            }
        }

        public static string BuildScValueFormulaString(string[] propertyValue)
        {
            StringBuilder sb = new StringBuilder("=SCValue(");
            // Build Default Function with parameters
            // I.E.   1221.Main.Variable
            sb.Append(propertyValue[(int)SCValueFormulaIndex.Model]);
            sb.Append(",");
            sb.Append(propertyValue[(int)SCValueFormulaIndex.Variable]);
            sb.Append(",");

            // All three optional arguments are present, so they are written in order and each is
            // followed by a comma.
            if (!string.IsNullOrEmpty(propertyValue[(int)SCValueFormulaIndex.Uom]) && !string.IsNullOrEmpty(propertyValue[(int)SCValueFormulaIndex.Simulation]) && !string.IsNullOrEmpty(propertyValue[(int)SCValueFormulaIndex.Snapshot]))
            {
                // All Parameters are filled
                sb.Append(propertyValue[(int)SCValueFormulaIndex.Uom]);
                sb.Append(",");
                sb.Append(propertyValue[(int)SCValueFormulaIndex.Simulation]);
                sb.Append(",");
                sb.Append(propertyValue[(int)SCValueFormulaIndex.Snapshot]);
                sb.Append(",");
            }
            else
            {
                // Uom is written whenever any later argument exists, so Simulation and Snapshot
                // keep their positions. An empty Uom still leaves its comma.
                if (!string.IsNullOrEmpty(propertyValue[(int)SCValueFormulaIndex.Simulation]) || !string.IsNullOrEmpty(propertyValue[(int)SCValueFormulaIndex.Snapshot]) || !string.IsNullOrEmpty(propertyValue[(int)SCValueFormulaIndex.Uom]))
                {
                    // Add Uom because either Simulation or Snapshot parameters is filled
                    // I.E.   1221.Main.Variable || UOM || DefaultSim
                    // I.E.   1221.Main.Variable || UOM || Sim1
                    // I.E.   1221.Main.Variable || UOM || Snap1
                    sb.Append(propertyValue[(int)SCValueFormulaIndex.Uom]);
                    sb.Append(",");
                }

                if (!string.IsNullOrEmpty(propertyValue[(int)SCValueFormulaIndex.Simulation]) && !string.IsNullOrEmpty(propertyValue[(int)SCValueFormulaIndex.Snapshot]))
                {
                    // We have both
                    // I.E.   1221.Main.Variable || UOM || Sim1 || Snap1
                    sb.Append(propertyValue[(int)SCValueFormulaIndex.Simulation]);
                    sb.Append(",");
                    sb.Append(propertyValue[(int)SCValueFormulaIndex.Snapshot]);
                    sb.Append(",");
                }
                else if (!string.IsNullOrEmpty(propertyValue[(int)SCValueFormulaIndex.Snapshot]))
                {
                    // We have Snapshot only
                    // I.E.   1221.Main.Variable || UOM || || Snap1
                    sb.Append(propertyValue[(int)SCValueFormulaIndex.Simulation]);
                    // Simulation is empty here, so its comma alone keeps Snapshot in the fifth
                    // position. With Model M, Variable V and Snapshot S this gives
                    // =SCValue(M,V,,,S).
                    sb.Append(",");
                    sb.Append(propertyValue[(int)SCValueFormulaIndex.Snapshot]);
                    sb.Append(",");
                }
                else if (!string.IsNullOrEmpty(propertyValue[(int)SCValueFormulaIndex.Simulation]))
                {
                    // We have Simulation Only
                    // I.E.   1221.Main.Variable || UOM || Sim1
                    sb.Append(propertyValue[(int)SCValueFormulaIndex.Simulation]);
                    sb.Append(",");
                }
            }

            // Every argument is followed by a comma, so the last character is always a comma and
            // is dropped before ")". Model "M" and Variable "V" alone give =SCValue("M","V").
            string formulaString = sb.ToString().Substring(0, sb.ToString().Length - 1);
            formulaString += ")";
            return formulaString;
        }

        private static void SetUomNextToActiveCell(Microsoft.Office.Interop.Excel.Application excel, string uomValue)
        {
            // Range.Next is the cell to the right on an unprotected sheet, which is where the unit
            // is shown.
            excel.ActiveCell.Next.Value = uomValue;
        }

        private static string GetUomNextToActiveCell(Microsoft.Office.Interop.Excel.Application excel)
        {
            dynamic value = excel.ActiveCell.Next.Value;
            
            return value != null ? value.ToString() : "";
        }

        /// <summary>
        /// Extracts all the parameters from the property window and return them as a string representing one parameter. The
        /// String is enclosed with quote for all parameter except when the property is empty. This function can return an empty
        /// string when the parameter is empty.
        /// </summary>
        /// <param name="formulaProperties">The properties collection</param>
        /// <param name="index">The index of the Parameter to retrieve</param>
        /// <returns></returns>
        private static string GetParameterValue(ObservableCollection<FormulaProperty> formulaProperties, int index)
        {
            string parameterValue = "";

            // A cell reference takes precedence and stays unquoted so Excel evaluates it. A typed
            // value is quoted as a string literal. If both are empty the result is "".
            if (!string.IsNullOrEmpty(formulaProperties[index].CellReference))
            {
                parameterValue = formulaProperties[index].CellReference;
            }
            else if (!string.IsNullOrEmpty(formulaProperties[index].PropertyValue))
            {
                parameterValue = string.Format(CultureInfo.InvariantCulture, ConstDoubleQuotesFormat, formulaProperties[index].PropertyValue);
            }

            return parameterValue;
        }

        private static string GetDoubleQuotedParameterValue(string parameterValue)
        {
            // Empty input stays empty rather than becoming a pair of quotes, so
            // BuildScValueFormulaString treats the argument as absent.
            return !string.IsNullOrEmpty(parameterValue) ? string.Format(CultureInfo.InvariantCulture, ConstDoubleQuotesFormat, parameterValue) : string.Empty;
        }

        private static bool GetUomActive(ObservableCollection<FormulaProperty> formulaProperties, int index)
        {
            return formulaProperties[index].InsertUom;
        }

        #endregion

        #region Filling up UI with formula when it needs editing
        /// <summary>
        /// This will parse the Formula String of the type SCVALUE(Model.Variable,UOM,Simulation,Snapshot), 
        /// SCUOM(Model.Variable) || SCSOLSTATE(SolutionState,[Snapshot) and adequately fill the values inside
        /// the the formula property collection by parsing them 
        /// </summary>
        /// <remarks>
        /// This method relate to BUG 72216 
        /// We now take the current selection and try to fill in the property grid using the current selection, allowing the user to navigate 
        /// from a formula cell to another without having to close the property window
        /// </remarks>
        /// <param name="excel">The excel application.</param>
        /// <param name="cell">The range of cells currently selected.</param>
        /// <param name="dataContext">The simulation data context.</param>
        /// <param name="formulaProperties">The formula properties.</param>
        public static void FillFormulaProperties(Microsoft.Office.Interop.Excel.Application excel, Range cell, ISimulationDataContext dataContext, ObservableCollection<FormulaProperty> formulaProperties, bool isUomUpdateNeeded = true)
        {
            // Get the formula from the active cell
            dynamic formulaString = cell.Formula;
            // A blank cell gives an empty formula string, which fails the match below and throws.
            string formula = formulaString.ToString();

            Match t = FormulaExpression.Match(formula);

            if (!t.Success)
            {
                // This is thrown for any text that is not "=Name(...)", including plain values.
                throw new InvalidFormulaException("unexpected formula syntax");
            }
            
            // Get the Formula Name
            string formulaName = t.Groups["FormulaName"].Value.ToUpperInvariant();

            // Get the Formula Parameters
            string[] formulaParameters = t.Groups["Parameters"].Value.Split(',');

            // Check the formula name is in the list of supported Sim Central Formulas
            if (!SimCentralFormulas.Contains(formulaName))
            {
                // The name is checked after parsing but before any property is changed, so an
                // unknown name leaves the UI untouched.
                throw new InvalidFormulaException("missing formula name");
            }

            UpdateFormulaProperties(excel, cell, dataContext, formulaProperties, formulaParameters, formulaName, isUomUpdateNeeded);
        }

        /// <summary>
        /// Takes a selected range of cells and set the properties accordingly for Sc funtion formulas.
        /// The Sc function formulas handled are SCValue, SCUOM, SCMODELSTATE and SCSOLSTATE. 
        /// </summary>
        /// <param name="excel">The excel.</param>
        /// <param name="cell">The range of cells currently selected</param>
        /// <param name="dataContext">The SimCentral data context.</param>
        /// <param name="formulaProperties">The formula properties in the UI</param>
        /// <param name="formulaParameters">The Parameters of the Formula</param>
        /// <param name="formulaName">The name of the Sim Central Formula</param>
        private static void UpdateFormulaProperties(Microsoft.Office.Interop.Excel.Application excel, Range cell, ISimulationDataContext dataContext, ObservableCollection<FormulaProperty> formulaProperties, string[] formulaParameters, string formulaName, bool isUomUpdateNeeded = true)
        {
            // Check the formula is one of the supported Sim Central Formulas            
            switch (formulaName)
            {
                case "SCVALUE":
                    UpdateFormulaPropertyForScValue(excel, cell, formulaProperties, formulaParameters, isUomUpdateNeeded);
                    break;

                case "SCUOM":
                    UpdateFormulaPropertyForScUom(excel, cell, formulaProperties, formulaParameters);
                    // The defaults are filled only after parsing and only where parsing left the
                    // field empty, so explicit arguments always win.
                    UpdateFormulaPropertiesWithDefaultSimulation(formulaProperties, dataContext, excel.ActiveWorkbook.GetUniqueName());
                    UpdateFormulaPropertiesWithDefaultUomSlate(formulaProperties, dataContext, excel.ActiveWorkbook.GetUniqueName());
                    break;

                case "SCSOLSTATE":
                    UpdateFormulaPropertyForScSolState(excel, cell, formulaProperties, formulaParameters);
                    break;

                case "SCMODELSTATE":
                    UpdateFormulaPropertyForScModelState(excel, cell, formulaProperties, formulaParameters);
                    break;
            }
        }

        private static void UpdateFormulaPropertyForScValue(Microsoft.Office.Interop.Excel.Application excel, Range cell, ObservableCollection<FormulaProperty> formulaProperties, string[] formulaParameters, bool isUomUpdateNeeded = true)
        {
            UpdateFormulaPropertyForScUom(excel, cell, formulaProperties, formulaParameters);

            // SCVALUE fills its first four properties through the SCUOM routine. The snapshot is
            // read only when all five arguments are present.
            if (formulaParameters.Length == 5)
            {
                UpdateFormulaProperty(excel, cell, formulaProperties[(int)SCValueFormulaIndex.Snapshot], formulaParameters[(int)SCValueFormulaIndex.Snapshot]);
            }

            if (isUomUpdateNeeded)
            {
                // Can be skipped when the caller does not want the Insert UOM flag derived from
                // the neighbouring cell.
                UpdateInsertUom(formulaProperties, GetUomNextToActiveCell(excel));
            }
        }
        #endregion
               
        #region Drag/Drop of Sim Central Objects into the ExcelAddIn (ON Cell)
        /// <summary>
        /// Converts the dragged content to a SCValue formula
        /// </summary>
        /// <param name="workbookName">Name of the workbook.</param>
        /// <param name="cell">The cell.</param>
        /// <param name="reportPresenter">The report presenter.</param>
        public static void ConvertDraggedContentIntoScValueFormula(string workbookName, Range cell, IReportPresenter reportPresenter = null)
        {
            // Value2 as string gives null for numbers, dates and empty cells, so only dropped text
            // is converted.
            string draggedContent = cell.Value2 as string;
            if (!string.IsNullOrEmpty(draggedContent))
            {
                var draggedObjectContent = draggedContent.Split(';');
                if (IsValidContentForScValueConversion(draggedContent))
                {
                    if (reportPresenter == null)
                    {
                        // Looked up only when the caller supplied no presenter. Without one the
                        // drop is left as it is.
                        reportPresenter = Globals.Report.GetReportPresenter(workbookName);
                        if (reportPresenter == null)
                        {
                            return;
                        }
                    }

                    string formula = GetScValueFormula(reportPresenter.DataContext, workbookName, draggedObjectContent);
                    if (!string.IsNullOrEmpty(formula))
                    {
                        // Cleared before the formula is assigned, so the dropped text never
                        // remains alongside it.
                        cell.ClearContents();
                        cell.Value = formula;
                    }
                }
            }
        }

        private static bool IsValidContentForScValueConversion(string draggedContent)
        {
            var arr = draggedContent.Split(';');
            var t = arr[0].Split('.');

            // More than three ';' parts are required because part index 2 is read as the unit. At
            // least three '.' parts are required for model, flowsheet and variable.
            if (arr.Length > 3 && t.Length >= 3)
            {
                // An empty segment, as in "M..V", makes the content invalid.
                if (!t.Any(string.IsNullOrEmpty))
                {
                    // The simulation should be the main flowsheet. We need to check for that else it becomes an scValue
                    return t[1].Equals(DefaultMainFlowsheetName, StringComparison.Ordinal);
                }
            }

            return false;
        }

        /// <summary>
        /// This will parse the content of the dragged item on the Excel Cell and return the equivalent SCValueFunction as a string
        /// </summary>
        /// <remarks>
        /// THIS FUNCTION IS CALLED EVERYTIME A SIM CENTRAL OBJECT IS DROPPED IN A CELL
        /// Therefor we need to be efficient.
        /// </remarks>
        /// <param name="dataContext">The data context.</param>
        /// <param name="workbookName">The workbook name.</param>
        /// <param name="draggedObjectContent">Content of the dragged object.</param>
        /// <returns>The associated SCValueFormula</returns>
        internal static string GetScValueFormula(ISimulationDataContext dataContext, string workbookName, IList<string> draggedObjectContent)
        {
            // Snapshot Parameter of the formula.
            string snapshot = string.Empty;

            //
            // The content of the dragged cell has the following structure
            // Model.Flowsheet.Innerflowsheet.Variable;...
            //
            string content = draggedObjectContent[0];
            // A path of the form Model.Flowsheet[.Inner...].Variable.
            string[] splitContent = content.Split('.');
            
            if (splitContent.Length >= 3)
            {
                // Inner Flowsheet are Optional, one should check if there are any
                int nonInnerFlowsheet = splitContent[0].Length +
                                        splitContent[1].Length + 2;
 
                // This skips the model, the flowsheet and their two dots. For "M.Main.Inner.V" the
                // offset is 1+4+2=7, which leaves "Inner.V".
                string onlyInner = content.Substring(nonInnerFlowsheet);
                // Only paths with more than three parts have inner flowsheets. "M.Main.Inner.V"
                // gives "\"Inner\"", while "M.Main.V" gives "".
                string simulation = splitContent.Length > 3 ? GetDoubleQuotedParameterValue(onlyInner.Substring(0, onlyInner.LastIndexOf('.'))) : "";
                // The last segment is the variable, so "Inner.V" gives "\"V\"".
                string variable = GetDoubleQuotedParameterValue(onlyInner.Split('.').Last());
           
                // The unit is the third ';' field of the dropped content.
                // IsValidContentForScValueConversion guarantees that it exists.
                string uom = draggedObjectContent[0 + 2];
                uom = GetDoubleQuotedParameterValue(uom);

                string model = GetDoubleQuotedParameterValue(splitContent[0]);
                // This runs on every successful conversion, before the string is built.
                dataContext.UnSelectDefaultSnapshot(workbookName);

                // The snapshot is always empty here, so the dropped formula never carries a
                // snapshot argument.
                return BuildScValueFormulaString(new[] { simulation, variable, uom, model, snapshot });
            }

            // Fewer than three path parts give "", and the caller then leaves the cell unchanged.
            return string.Empty;
        }
        #endregion

        #region Update of Formula Properties when Sim Central Inside Custom Formula Exists
        private static void UpdateFormulaPropertyForScUom(Microsoft.Office.Interop.Excel.Application excel, Range cell, ObservableCollection<FormulaProperty> formulaProperties, string[] formulaParameters)
        {
            // Only indices 0 to 3 are mapped. Extra arguments are ignored, and missing ones leave
            // their properties as they were.
            for (int i = 0; i < formulaParameters.Length; i++)
            {
                switch (i)
                {
                    case (int)SCValueFormulaIndex.Model:
                        UpdateFormulaProperty(excel, cell, formulaProperties[(int)SCValueFormulaIndex.Model], formulaParameters[(int)SCValueFormulaIndex.Model]);
                        break;
                    case (int)SCValueFormulaIndex.Variable:
                        UpdateFormulaProperty(excel, cell, formulaProperties[(int)SCValueFormulaIndex.Variable], formulaParameters[(int)SCValueFormulaIndex.Variable]);
                        break;
                    case (int)SCValueFormulaIndex.Uom:
                        UpdateFormulaProperty(excel, cell, formulaProperties[(int)SCValueFormulaIndex.Uom], formulaParameters[(int)SCValueFormulaIndex.Uom]);
                        break;
                    case (int)SCValueFormulaIndex.Simulation:
                        UpdateFormulaProperty(excel, cell, formulaProperties[(int)SCValueFormulaIndex.Simulation], formulaParameters[(int)SCValueFormulaIndex.Simulation]);
                        break;
                }
            }
        }

        private static void UpdateFormulaPropertyForScSolState(Microsoft.Office.Interop.Excel.Application excel, Range cell, ObservableCollection<FormulaProperty> formulaProperties, string[] formulaParameters)
        {
            // The first SCSOLSTATE argument is shown in the Simulation field of the shared
            // SCValue-indexed property list.
            UpdateFormulaProperty(excel, cell, formulaProperties[(int)SCValueFormulaIndex.Simulation], formulaParameters[(int)SCSolState.Simulation]);

            // SCSOLSTATE can have one argument, in that case we have to ensure that the fragment:"[, Simulation, ]" remains disabled.
            if (formulaParameters.Length == 2)
            {
                // The snapshot is read only when exactly two arguments are present.
                UpdateFormulaProperty(excel, cell, formulaProperties[(int)SCValueFormulaIndex.Snapshot], formulaParameters[(int)SCSolState.Snapshot]);
            }
        }

        private static void UpdateFormulaPropertyForScModelState(Microsoft.Office.Interop.Excel.Application excel, Range cell, ObservableCollection<FormulaProperty> formulaProperties, string[] formulaParameters)
        {
            UpdateFormulaProperty(excel, cell, formulaProperties[(int)SCValueFormulaIndex.Simulation], formulaParameters[(int)SCModelState.Simulation]);

            // SCMODELSTATE can have one argument, in that case we have to ensure that the fragment:"[, Simulation, ]" remains disabled.
            if (formulaParameters.Length == 2)
            {
                // The second SCMODELSTATE argument goes into the Model field of the same list.
                UpdateFormulaProperty(excel, cell, formulaProperties[(int)SCValueFormulaIndex.Model], formulaParameters[(int)SCModelState.Model]);
            }
        }

        private static void UpdateFormulaPropertiesWithDefaultSimulation(ObservableCollection<FormulaProperty> formulaProperties, ISimulationDataContext dataContext, string workbookName)
        {
            // We need to populate the default Simulation if it's empty (In case of SCUOM, we don't get a default Simulation from the above function).
            if (string.IsNullOrEmpty(formulaProperties[(int)SCValueFormulaIndex.Simulation].PropertyValue))
            {
                // Only an empty value is replaced, so a simulation parsed from the formula is
                // kept.
                formulaProperties[(int)SCValueFormulaIndex.Simulation].PropertyValue = dataContext.WorkbookManager.GetDefaultSimulationName(workbookName);
            }
        }

        private static void UpdateFormulaPropertiesWithDefaultUomSlate(ObservableCollection<FormulaProperty> formulaProperties, ISimulationDataContext dataContext, string workbookName)
        {
            // We need to populate the default Uom Slate if it's empty.
            if (string.IsNullOrEmpty(formulaProperties[(int)SCValueFormulaIndex.Uom].PropertyValue))
            {
                // Only an empty unit is replaced by the workbook default.
                formulaProperties[(int)SCValueFormulaIndex.Uom].PropertyValue = dataContext.WorkbookManager.GetDefaultUomSlate(workbookName);
            }
        }

        private static void UpdateInsertUom(ObservableCollection<FormulaProperty> formulaProperties, string uomNextCellValue)
        {
            if (!string.IsNullOrEmpty(formulaProperties[(int)SCValueFormulaIndex.Uom].PropertyValue))
            {
                // The flag is set only when the neighbouring cell shows exactly the same unit,
                // compared ordinally. An empty unit leaves the flag unchanged.
                formulaProperties[(int)SCValueFormulaIndex.Uom].InsertUom = formulaProperties[(int)SCValueFormulaIndex.Uom].PropertyValue.Equals(uomNextCellValue, StringComparison.Ordinal);
            }
        }

        private static void UpdateFormulaProperty(Microsoft.Office.Interop.Excel.Application excel, Range cell, FormulaProperty formulaProperty, string formulaParameter)
        {
            // A leading quote marks a literal. All quotes are removed and the text is trimmed, and
            // CellReference is not set.
            if (formulaParameter.Trim().StartsWith("\"", StringComparison.OrdinalIgnoreCase))
            {
                formulaProperty.PropertyValue = formulaParameter.Replace("\"", "").Trim();
                return;
            }

            try
            {
                // Anything unquoted is treated as a cell address. The value is read first, so
                // CellReference is set only if the read does not throw.
                formulaProperty.PropertyValue = FormulaEditorHelper.GetCellValue(excel, cell, formulaParameter);
                formulaProperty.CellReference = formulaParameter;
            }
            catch (COMException ex)
            {
                LogUtilities.WriteLine(ex);
                // When the COM read fails, the raw argument text is shown as the value and no
                // reference is recorded.
                formulaProperty.PropertyValue = formulaParameter;
            }
        }
        #endregion

        #region Get Cell Value
        /// <summary>
        /// Retrieves the value of a cell, which could be a referenced cell
        /// </summary>
        /// <param name="excel">The excel application</param>
        /// <param name="cell">The cell from where the expression is made</param>
        /// <param name="cellNumber">The address of the cell to get the value from</param>
        /// <returns>The value of the cell addressed in the arguments</returns>
        public static string GetCellValue(Microsoft.Office.Interop.Excel.Application excel, Range cell, string cellNumber)
        {
            // By default, we get the current worksheet
            Worksheet workingSheet = cell.Worksheet;

            // No "!", it's the current worksheet, we directly retrieve content from the cell
            if (!cellNumber.Contains("!"))
            {
                // Without "!" the address is resolved on the sheet of the given cell, not on the
                // active sheet.
                return ReadCellValue(workingSheet, cellNumber);
            }
            else
            {
                return GetCellValueFromReferenceWorksheet(excel, cellNumber);
            }
        }

        /// <summary>
        /// Determines whether [is single cell range] [the specified cell reference].
        /// </summary>
        /// <param name="cellRef">The cell reference.</param>
        /// <returns></returns>
        public static bool IsSingleCellRange(string cellRef)
        {
            return cellRef.Contains(":");
        }

        private static string GetCellValueFromReferenceWorksheet(Microsoft.Office.Interop.Excel.Application excel, string cellnumber)
        {
            if (cellnumber.Contains("!"))
            {
                // The Workbook is unique. The specification of the spreadsheet is always a singe element and 
                // the "!" character is the separator.
                var arr = cellnumber.Split('!');

                // Only a single "!" separator is accepted. Anything else returns "".
                if (arr.Length == 2)
                {
                    // Sheets is resolved against the active workbook, by the name before "!".
                    dynamic worksheet = excel.Sheets[ZaldeLinFormulaFactory.UnquoteSheetName(arr[0])];
                    if (worksheet != null)
                    {
                        return FormulaEditorHelper.ReadCellValue(worksheet, arr[1]);
                    }
                }
            }

            return string.Empty;
        }

        private static string ReadCellValue(Worksheet worksheet, string cellnumber)
        {
            try
            {
                // this is the cell name ex: D6 or $A$6 and this is the value in that cell
                // Another subtelty but be careful about the value of a cell, 
                // Value property will return the displayed value.
                // If you want the real (value + formatting info) use getValueXY method of worksheet returned object.
                // As getValueXY is not an officially supported exposed method, we are forced to use the Value property
                dynamic cellValue = worksheet.get_Range(cellnumber).Value;
                return cellValue != null ? cellValue.ToString() : string.Empty;
            }
            catch (COMException)
            {
                // An invalid address gives an empty string instead of propagating the COM error.
                return string.Empty;
            }
        }
        #endregion
    }
}
