/*
 * Small formula helpers: one picks the snapshot name that applies to a formula, the other checks
 * formula text against a fixed pattern.
 */
using System.Text.RegularExpressions;

using SimCentral.ExcelAddIn.ViewModel;

namespace SimCentral.ExcelAddIn.Helpers
{
    public static class SimCentralRibbonHelper
    {
        public static string GetSnapshotName(string formulaName, FormulaEditorViewModel formulaEditorViewModel)
        {
            return GetSnapshotName(formulaName, formulaEditorViewModel.SnapshotValue);
        }

        public static string GetSnapshotName(string formulaName, string snapshotValue)
        {
            // Exact, case-sensitive names; every other formula gets an empty snapshot.
            if (formulaName == "SCVALUE" || formulaName == "SCSOLSTATE" || formulaName == "SCDYNVALUE")
            {
                return snapshotValue;
            }

            return string.Empty;
        }

        public static bool ValidSCValueFormula(string formula)
        {
            // Case-sensitive and not anchored at the start: "=SCValue(A1,B1)" matches,
            // "=SCVALUE(A1)" does not, and any text ending in "()" matches through the second
            // branch.
            var regex = new Regex(@"(=SCValue?\w+)\((?<Parameters>.[^()]*)\)$|(\(()\))$");
            return regex.Match(formula).Success;
        }
    }
}
