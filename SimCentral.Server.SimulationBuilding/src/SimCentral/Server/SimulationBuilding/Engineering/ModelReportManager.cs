/*
 * Builds plain-text diagnostic reports for a model and stores the result in the simulation's log
 * under the name "Model Report". GenerateReport chooses the kind of report. The keyword-style
 * report is assembled by KeywordViewLikeReports, which runs the variables, conditions and
 * equations sections in turn into one shared pooled builder. Each section writes a "### ... ###"
 * header, lists its entries sorted (by name, or by formula for equations) and ends with a blank
 * line. The instantiation report is produced by the model itself.
 */
using Ixvoto.Utilities;
using NewCode;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Text;
using Ixvoto.Utilities.Telemetry;

namespace SimCentral.Server.SimulationBuilding.Engineering
{
    /// <summary>
    /// Exported through MEF as a single shared instance, so one object serves every importer and
    /// keeps no per-report state.
    /// </summary>
    [Export(typeof(IModelReportManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ModelReportManager : IModelReportManager
    {
        /// <summary>
        /// Imported with AllowDefault, so this may be null when no telemetry service is composed;
        /// every use goes through the null-conditional operator.
        /// </summary>
        private readonly ITelemetryService telemetryService;

        #region Constructors

        [ImportingConstructor]
        public ModelReportManager([Import(AllowDefault = true)] ITelemetryService telemetryService)
        {
            this.telemetryService = telemetryService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// generate the report for models based on the given report type
        /// </summary>
        /// <param name="simulation">simulation</param>
        /// <param name="modelBase">model base</param>
        /// <param name="reportType">report type</param>
        public void GenerateReport(ISimulation simulation, IIntModelBase modelBase, ReportType reportType)
        {
            string report;

            // Each supported type records a telemetry view and fills report. Any other value
            // throws NotImplementedException before anything is logged, so the simulation log is
            // left unchanged.
            switch (reportType)
            {
                case ReportType.KeywordViewLikeReport:
                    this.telemetryService?.TrackView("ReportType.KeywordViewLikeReport");
                    report = KeywordViewLikeReports(simulation, modelBase);
                    break;
                case ReportType.ModelInstantiationReport:
                    this.telemetryService?.TrackView("ReportType.ModelInstantiationReport");
                    // This branch casts the simulation to ISimulationInternal, so a simulation
                    // that does not implement it fails here with InvalidCastException.
                    report = modelBase.ModelInstanceReportWithOptions((ISimulationInternal)simulation, new ModelInstanceReportStructureOptions(ModelInstanceReportOptions.All, "G3"), "Nothing");
                    break;
                default:
                   throw new NotImplementedException();
            }

            // The log entry is written only after a report was produced, under the fixed name
            // "Model Report".
            simulation.GetLogManager().SetLog("Model Report", report);
        }

        /// <summary>
        /// Sections always appear in the order variables, conditions, equations, all written into
        /// the same builder. ToStringAndFree returns the text and frees the pooled builder, so the
        /// builder must not be touched after this line.
        /// </summary>
        public string KeywordViewLikeReports(ISimulation simulation, IIntModelBase modelBase)
        {
            var reportBuilder = PooledStringBuilder.GetInstance();
            GenerateVariablesReport(simulation, modelBase, reportBuilder.Builder);
            GenerateConditionsReport(simulation, modelBase, reportBuilder.Builder);
            GenerateEquationsReport(simulation, modelBase, reportBuilder.Builder);
            return reportBuilder.ToStringAndFree();
        }

        /// <summary>
        /// Emits one " - name : value" line per condition, sorted by name and formatted with the
        /// invariant culture. When there are no conditions, only the header and a blank line are
        /// written.
        /// </summary>
        public void GenerateConditionsReport(ISimulation simulation, IIntModelBase modelBase, StringBuilder stringBuilder)
        {
            
            // regenerate the condition report for a model's variables, ordered them by the name and print it out
            stringBuilder.AppendLine("### Conditions ###");
            var conditionInstances = modelBase.GetConditions().OrderBy(a => a.Name);
            foreach (IConditionInstance conditionInstance in conditionInstances)
            {
                stringBuilder.AppendLine(CultureInfo.InvariantCulture, $" - {conditionInstance.Name} : {conditionInstance.Value}");
            }

            stringBuilder.AppendLine();
        }

        /// <summary>
        /// generate the variable's report, based on the variable's properties
        /// </summary>
        /// <param name="simulation">the simulation</param>
        /// <param name="model">the model</param>
        /// <param name="stringBuilder">the string builder to be updated</param>
        public void GenerateVariablesReport(ISimulation simulation, IModelBase model, StringBuilder stringBuilder)
        {
            // Writes a header line "'name'(description) : type" for one variable. For a scalar it
            // adds a value line and a flag line and returns. For an array it instead writes one
            // block per element, where the default, range and unit still come from the variable
            // and only the value and flags come from the element.
            void generateVariableReport(IVariableInstance variable, StringBuilder k)
            {
                // an aux function to update the string build for a given variable
                k.AppendLine(CultureInfo.InvariantCulture, $"'{variable.Name}'({variable.Description}) : {variable.VarType}");
                if (variable.IsScalar)
                {
                    k.AppendLine(CultureInfo.InvariantCulture, $"\tValue : {variable.Value} ({variable.DefaultValue})[{variable.MinValue},{variable.MaxValue}] {variable.DefaultUnit}");
                    var flagsList = new List<string>();
                    // The flags are joined with "|" and the solved status always comes last. For
                    // example, a favourite variable specified in the current mode prints
                    // "IsSpecified|IsFavorite|" followed by its status. IsChangeRequired is
                    // printed as "IsRequired".
                    if (variable.IsSpecifiedInMode(simulation.CurrentSimulationMode)) flagsList.Add(nameof(variable.IsSpecified));
                    if (variable.IsChangeRequired) flagsList.Add("IsRequired");
                    if (variable.IsFavorite) flagsList.Add(nameof(variable.IsFavorite));
                    if (variable.IsSetByUser) flagsList.Add(nameof(variable.IsSetByUser));
                    if (variable.IsInvariant) flagsList.Add(nameof(variable.IsInvariant));
                    flagsList.Add(variable.SolvedStatus.ToString());
                    k.AppendLine(CultureInfo.InvariantCulture, $"\t{string.Join("|", flagsList)}");
                    return;
                }


                // Element flags are a smaller set than the scalar flags: only specified-in-mode,
                // set-by-user and solved status. With ArraySize 0, only the header line is written
                // for the variable.
                int arraySize = variable.ArraySize;
                for (int index = 0; index < arraySize; index++)
                {
                    IVariableData variableData = variable.GetArrayElement(index);
                    k.AppendLine(CultureInfo.InvariantCulture, $"\t'{variable.Name}[{variableData.Index}]");
                    k.AppendLine(CultureInfo.InvariantCulture, $"\t\tValue : {variableData.Value} ({variable.DefaultValue})[{variable.MinValue},{variable.MaxValue}] {variable.DefaultUnit}");

                    var flagsList = new List<string>();
                    if (variableData.IsSpecifiedInMode(simulation.CurrentSimulationMode)) flagsList.Add(nameof(variableData.IsSpecified));
                    if (variableData.IsSetByUser) flagsList.Add(nameof(variableData.IsSetByUser));
                    flagsList.Add(variableData.SolvedStatus.ToString());
                    k.AppendLine(CultureInfo.InvariantCulture, $"\t\t{string.Join("|", flagsList)}");
                }

            }

            // Variables are sorted by name before printing, so the report order does not depend on
            // the order the model returns them in.
            stringBuilder.AppendLine("### Variables ###");
            var VariableInstances = model.GetVariables().OrderBy(a => a.Name);
            foreach (IVariableInstance variableInstance in VariableInstances)
            {
                generateVariableReport(variableInstance, stringBuilder);
            }

            stringBuilder.AppendLine();
        }

     

        /// <summary>
        /// Lists each equation's formula, sorted by formula text. Under it come the per-element
        /// formulas from GetFormula(i, simulation), each prefixed with a tab and sorted as strings,
        /// so the output stays stable across runs.
        /// </summary>
        private static void GenerateEquationsReport(ISimulation simulation, IModelBase model, StringBuilder stringBuilder)
        {
            stringBuilder.AppendLine("### Equations ###");
            foreach (var equation in model.GetEquations().OrderBy(a => a.Formula))
            {
                stringBuilder.AppendLine(CultureInfo.InvariantCulture, $"{equation.Formula}");
                var stringList = new List<string>();

                for (var i = 0; i < equation.ElementSize; i++)
                {
                    stringList.Add($"\t{equation.GetFormula(i, simulation)}");
                }

                // The element lines are joined with newlines and appended as one block. When
                // ElementSize is 0 the joined string is empty, so an empty line follows the
                // formula.
                stringBuilder.AppendLine(string.Join(Environment.NewLine, 
                                                     stringList.OrderBy(a => a)));
            }

            stringBuilder.AppendLine();
        }


        #endregion


    }
}
