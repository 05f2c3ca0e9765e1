/*
 * Feeds the formula factory a workbook built in memory, as sheet name to cell address to formula
 * and value, and checks the single formula it returns for a Write or a Refresh. Write picks up
 * SCSETVALUE cells and takes the value from the cell their first argument refers to. Refresh picks
 * up SCVALUE and SCDYNVALUE cells and fills in the default simulation, snapshot and slate.
 * Arguments given as cell references, including references to other sheets and to quoted sheet
 * names, are read from the value of the referenced cell.
 */
using System.Collections.Generic;
using SimCentral.ExcelAddIn.Helpers;
using SimCentral.ExcelAddIn.ViewModel;
using Xunit;

namespace SimCentral.ExcelAddIn.Tests
{
    /// <summary>
    /// How the ribbon's Write and Refresh read a sheet's formulas into the items it sends to the
    /// server (the sheet as the ribbon reads it: each cell's formula and value by address).
    /// </summary>
    public class WorksheetFormulaTests
    {
        /// <summary>
        /// Builds a single sheet named Sheet1, and Dictionary.Add throws on a repeated address, so
        /// each address may appear only once. Tests that need a second sheet take the inner
        /// dictionary from another call and add it under a new name.
        /// </summary>
        private static IDictionary<string, IDictionary<string, ExcelCellDataHolder>> Sheet(params (string Address, string Formula, string Value)[] cells)
        {
            var sheet = new Dictionary<string, ExcelCellDataHolder>();
            foreach (var cell in cells)
            {
                sheet.Add(cell.Address, new ExcelCellDataHolder(cell.Formula, cell.Value));
            }

            return new Dictionary<string, IDictionary<string, ExcelCellDataHolder>> { { "Sheet1", sheet } };
        }

        [Fact]
        public void WriteSendsTheValueOfTheReferencedCellToTheNamedVariable()
        {
            // D1's SCVALUE is not part of a Write, so exactly one formula is expected.
            var sheet = Sheet(("B1", "42", "42"), ("C1", "=SCSETVALUE(B1,\"M1\",\"T\",\"degC\")", "0"), ("D1", "=SCVALUE(\"M1\",\"P\")", "1"));

            var formulas = ZaldeLinFormulaFactory.CreateFormulas("Write", sheet, "S1", "Snap", "SI");

            var formula = Assert.Single(formulas);
            // 42 comes from B1's value, not from C1's own value 0, and the snapshot is empty on a
            // Write even though Snap was passed.
            Assert.Equal(("SCSETVALUE", "S1", "M1", "T", "degC", "42", ""), (formula.ItemKey, formula.SimulationName, formula.ModelName, formula.VariableName, formula.Uom, formula.ItemValue, formula.SnapshotName));
        }

        [Fact]
        public void WriteOfACellHoldingAnExcelErrorSendsNotAvailable()
        {
            // B1's formula is =NA(), and the assert below shows the factory sends #N/A instead of
            // B1's value string.
            var sheet = Sheet(("B1", "=NA()", "-2146826246"), ("C1", "=SCSETVALUE(B1,\"M1\",\"T\")", "0"));

            var formula = Assert.Single(ZaldeLinFormulaFactory.CreateFormulas("Write", sheet, "S1", string.Empty, "SI"));

            Assert.Equal("#N/A", formula.ItemValue);
        }

        [Fact]
        public void WriteOfACellOnAnotherSheetHoldingAnExcelErrorSendsNotAvailable()
        {
            var sheets = Sheet(("C1", "=SCSETVALUE(Other!B1,\"M1\",\"T\")", "0"));
            // Other!B1 must be looked up on the sheet named Other, because Sheet1 has no B1.
            sheets.Add("Other", Sheet(("B1", "=NA()", "-2146826246"))["Sheet1"]);

            var formula = Assert.Single(ZaldeLinFormulaFactory.CreateFormulas("Write", sheets, "S1", string.Empty, "SI"));

            Assert.Equal("#N/A", formula.ItemValue);
        }

        [Fact]
        public void RefreshReadsValueFormulasInTheDefaultSimulationAndSnapshot()
        {
            // A1's value is the model name, so C1's reference resolves to M1, and D1's SCSETVALUE
            // is left out of a Refresh.
            var sheet = Sheet(("A1", "M1", "M1"), ("C1", "=SCVALUE(A1,\"T\")", "0"), ("D1", "=SCSETVALUE(\"1\",\"M1\",\"T\")", "0"));

            var formula = Assert.Single(ZaldeLinFormulaFactory.CreateFormulas("Refresh", sheet, "S1", "Snap", "SI"));

            Assert.Equal(("SCVALUE", "S1", "M1", "T", "Snap", true, "SI"), (formula.ItemKey, formula.SimulationName, formula.ModelName, formula.VariableName, formula.SnapshotName, formula.IncludeInCache, formula.DefaultUOMSlate));
        }

        [Fact]
        public void RefreshReadsAnArgumentFromASheetWhoseNameIsQuoted()
        {
            // The sheet name contains a space and is quoted in the reference, and the lookup must
            // still find the sheet named Other Sheet.
            var sheets = Sheet(("C1", "=SCVALUE('Other Sheet'!A1,\"T\")", "0"));
            sheets.Add("Other Sheet", Sheet(("A1", "M1", "M1"))["Sheet1"]);

            var formula = Assert.Single(ZaldeLinFormulaFactory.CreateFormulas("Refresh", sheets, "S1", "Snap", "SI"));

            Assert.Equal("M1", formula.ModelName);
        }

        [Fact]
        public void DynamicValueTakesItsTimeFromTheReferencedCell()
        {
            // SCDYNVALUE's first argument is the time, so A1's value string 2.5 becomes the double
            // 2.5.
            var sheet = Sheet(("A1", "2.5", "2.5"), ("C1", "=SCDYNVALUE(A1,\"M1\",\"T\")", "0"));

            var formula = Assert.Single(ZaldeLinFormulaFactory.CreateFormulas("Refresh", sheet, "S1", "Snap", "SI"));

            Assert.Equal(2.5, formula.TimeValue);
        }
    }
}
