using System.Globalization;

namespace SimCentral.ExcelAddIn.SharedData
{
    /// <summary>
    /// One worksheet function call (SCVALUE, SCSETVALUE, SCUOM, ...) with its arguments, as the
    /// add-in collects it from a cell or a user function builds it: the registry item creator of
    /// its ItemKey turns it into the server item name, and the builders keep the value read or to
    /// write in ItemValue.
    /// </summary>
    public class ZaldeLinFormula : IRegistryItem
    {
        public string ItemKey { get; set; }

        public string ItemName { get; set; }

        public object ItemValue { get; set; }

        public bool IsValid { get; set; }

        public string SimulationName { get; set; }

        public string ModelName { get; set; }

        public string VariableName { get; set; }

        public string Uom { get; set; }

        public string UomSlate { get; set; }

        public string DefaultUOMSlate { get; set; }

        public string SnapshotName { get; set; }

        /// <summary>
        /// The time of a history value (SCDYNVALUE); none for the other functions.
        /// </summary>
        public double? TimeValue { get; set; }

        public bool IsSimulationOpend { get; set; }

        /// <summary>
        /// Whether a refresh may answer this formula from the bulk cache.
        /// </summary>
        public bool IncludeInCache { get; set; }

        /// <summary>
        /// Set once the cell has taken its value from the bulk cache.
        /// </summary>
        public bool IsFormulaCalculated { get; set; }

        /// <summary>
        /// Removes the white space around the names, which the cells may carry.
        /// </summary>
        public void Trim()
        {
            SimulationName = SimulationName?.Trim();
            ModelName = ModelName?.Trim();
            VariableName = VariableName?.Trim();
            Uom = Uom?.Trim();
            UomSlate = UomSlate?.Trim();
            DefaultUOMSlate = DefaultUOMSlate?.Trim();
            SnapshotName = SnapshotName?.Trim();
        }

        /// <summary>
        /// The formula as text: the function and every argument that names the item, so that two
        /// formulas for the same item give the same text (a missing argument and an empty one
        /// alike). The value is not part of it.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0}(\"{1}\",\"{2}\",\"{3}\",\"{4}\",\"{5}\",\"{6}\",\"{7}\",{8})",
                ItemKey,
                SimulationName,
                ModelName,
                VariableName,
                Uom,
                SnapshotName,
                UomSlate,
                DefaultUOMSlate,
                TimeValue?.ToString("R", CultureInfo.InvariantCulture));
        }
    }
}
