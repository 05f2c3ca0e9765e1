/*
 * A case study entity with its run state, the variables and parameters it uses, a chart title and
 * axis scaling, table and JSON plot data, and its error state: a message plus parser, stale and
 * variable-parameter flags.
 */
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using System.ComponentModel;
using System.Threading.Tasks;
using System;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ICaseStudy : ISimObjectEntity
    {

        CaseStudyRunState RunState { get; set; }

        SimObjectCollection<ICaseStudyVarParamData> VariableParameters { get; }

        /// <summary>
        /// Adding a variable parameter is asynchronous; await the task for its bool result.
        /// </summary>
        Task<bool> AddCaseStudyVariableParameter();

        string AxisScalingMode { get; set; }

        TableAggregateData CaseStudyAggregateData { get; set; }

        string ChartTitle { get; set; }

        string ErrorMessage { get; set; }

        bool IsParserError { get; set; }

        bool IsStaleError { get; set; }

        /// <summary>
        /// The plot data is a raw JSON array, unlike the typed table held in
        /// CaseStudyAggregateData.
        /// </summary>
        JArray PlotData { get; set; }

        string Snapshot { get; set; }

        VariableStatusType VariableParamsError { get; set; }
    }
}
