/*
 * Holds the element names used for a heat curve's data in a simulation file; each constant's value
 * is exactly its own name, so code that writes and reads the file can refer to one shared spelling
 * instead of repeating literals.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
    /// <summary>
    /// Element names of a heat curve in the simulation file (HeatCurveImportExportMethods), named like the
    /// other thermo diagrams' elements.
    /// </summary>
    public static class HeatCurveXmlTags
    {
        public const string Components = "Components";

        public const string Curves = "Curves";

        /// <summary>
        /// Temperature, pressure and connection names each come as a start and end pair; keep both
        /// sides in step when renaming either.
        /// </summary>
        public const string EndPres = "EndPres";

        public const string EndTemp = "EndTemp";

        public const string EndingConnection = "EndingConnection";

        public const string FluidReportType = "FluidReportType";

        public const string FluidType = "FluidType";

        public const string IntervalSpacing = "IntervalSpacing";

        public const string Legend = "Legend";

        public const string MarginPercentage = "MarginPercentage";

        public const string Phase = "Phase";

        public const string Points = "Points";

        public const string ReportOptions = "ReportOptions";

        public const string Specifications = "Specifications";

        public const string StartPres = "StartPres";

        public const string StartTemp = "StartTemp";

        public const string StartingConnection = "StartingConnection";

        public const string Title = "Title";

        public const string Transport = "Transport";
    }
}
