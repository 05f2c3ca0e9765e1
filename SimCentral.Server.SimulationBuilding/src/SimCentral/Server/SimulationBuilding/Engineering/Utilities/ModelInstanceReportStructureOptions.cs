/*
 * Holds the formatting choices for a model instance report: which content to include and the
 * number format for values, both fixed at construction, plus name and value column widths kept as
 * strings that can be changed afterwards.
 */
using System.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Utilities
{
    using SimCentral.Server.SimulationBuilding.Interfaces;

    public class ModelInstanceReportStructureOptions : IModelInstanceReportStructureOptions
    {
        public ModelInstanceReportOptions ModelInstanceReportOptions { get; private set; }
        public string ValueNumberFormat { get; private set; }

        public string VariableOrParameterNameWidth { get; set; }
        public string VariableOrParameterValueWidth { get; set; }

        /// <summary>
        /// The defaults include everything and use the .NET "G3" format of three significant
        /// digits, so 0.012345 prints as 0.0123 and 1234.5 as 1.23E+03; the widths start at "11"
        /// and "9".
        /// </summary>
        public ModelInstanceReportStructureOptions(ModelInstanceReportOptions includeOptions = ModelInstanceReportOptions.All, string valueNumberFormat = "G3")
        {
            this.ModelInstanceReportOptions = includeOptions;
            this.ValueNumberFormat = valueNumberFormat;

            this.VariableOrParameterNameWidth = "11";
            this.VariableOrParameterValueWidth = "9";
        }
    }
}
