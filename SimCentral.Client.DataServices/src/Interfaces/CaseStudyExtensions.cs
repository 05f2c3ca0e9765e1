/*
 * Starts and stops monitoring of a case study's parameter evaluation status through the generic
 * monitoring calls, with both calls naming the same monitor. The scoped class passes that same
 * monitor to ScopedMonitoring.
 */
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;

namespace SimCentral.Client.DataServices.Interfaces
{
    public static class CaseStudyExtensions
    {
        public static void SetupMonitorForCaseStudyVariableParameter(this IMonitoringService monitoringService, ICaseStudy caseStudy)
        {
            monitoringService.GenericSetupMonitorForObject(caseStudy, IBrowseMonitors.CaseStudyParameterEvaluationStatus);
        }

        public static void UnsubscribeMonitoForCaseStudyVariableParameter(this IMonitoringService monitoringService, ICaseStudy caseStudy)
        {
            monitoringService.GenericUnsubscribeMonitorForObject(caseStudy, IBrowseMonitors.CaseStudyParameterEvaluationStatus);
        }
    }
    /// <summary>
    /// Its behaviour comes from ScopedMonitoring; this class only fixes the case study's
    /// evaluation-status monitor as the one it uses.
    /// </summary>
    public class ScopedCaseStudyMonitoring : ScopedMonitoring<ICaseStudy>
    {
        public ScopedCaseStudyMonitoring(IMonitoringService monitoringService, ICaseStudy caseStudy)
            : base(monitoringService, caseStudy, IBrowseMonitors.CaseStudyParameterEvaluationStatus) { }
    }
}
