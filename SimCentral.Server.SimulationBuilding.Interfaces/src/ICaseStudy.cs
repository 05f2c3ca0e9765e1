/*
 * Describes a case study: a set of variable parameters, sampled into cases that are run and
 * plotted. Run returns a task with a bool outcome, and RequestStop asks a run to end, while
 * RunState and CaseSamplesRunPercentage report progress. Each sample is recorded through
 * UpdateCaseSample with its duration and convergence. The samples and the plot data are also
 * exposed as JSON strings, and renames of models or of the simulation are passed in through the
 * update methods.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.Shared;
using SimCentral.Server.Shared.Plot2D;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface ICaseStudy : ISimObject, IErrorReport
    {
        [JsonProperty]
        string Snapshot { get; set; }

        [JsonProperty]
        CaseStudyRunState RunState { get; }

        [JsonProperty]
        string CaseSamplesJsonString { get; }

        [JsonProperty]
        double CaseSamplesRunPercentage { get; }

        [JsonProperty]
        string ChartTitle { get; set; }

        [JsonProperty]
        string AxisScalingMode { get; set; }

        [JsonProperty]
        string CaseStudyPlotDataJsonString { get; }

        void ResetToNeverRun();

        void UpdateOnModelRename(string oldName, string newName);

        ICaseStudyVariableParameterData AddVariableParameterData(string variableName);

        void RemoveVariableParameterData(ICaseStudyVariableParameterData variable);
        void RequestStop();

        IReadOnlyList<ICaseStudyVariableParameterData> VariableParameters { get; }

        IReadOnlyList<ICaseStudySampleData> CaseStudySamples { get; }

        bool HasError { get; }

        bool CanCaseStudyRunWithWarnings { get; }

        [JsonProperty]
        string ErrorMessage { get; }

        [JsonProperty]
        string VariableParamsErrorMessage {
            get;
            set;
        }

        [JsonProperty]
        VariableStatusType VariableParamsError { get; }

        /// <summary>
        /// This is the only plot member with a setter; the JSON string form of the plot data is
        /// read-only.
        /// </summary>
        IReadOnlyList<PlotData> CaseStudyPlotChartData { get; set; }

        System.Threading.Tasks.Task<bool> Run();

        ICaseStudySampleData AddCaseStudySampleData();

        /// <summary>
        /// The first argument is an ICaseStudySampleData, not a string; the int and bool match that
        /// type's DurationInMs and IsConverged.
        /// </summary>
        void UpdateCaseSample(ICaseStudySampleData caseName, int duration, bool isCoverged);

        void ProcessChildrenChange();

        void GeneratePlotData();

        void UpdateOnSimRename();

        [JsonProperty]
        bool IsConfigurationChanged { get; }

        void UpdateConfigurationChangedState();
        void ResetConfigurationChangedState();
    }
}
