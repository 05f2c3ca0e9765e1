/*
 * Gives a simulation its case-study collection lazily. The first call, finding no extension, asks
 * the service provider to build one for that simulation and attaches it, and later calls find the
 * attached instance through GetExtension.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Client.DataServices.Interfaces
{
    public static class CaseStudyAddInHelper
    {
        public static ISimulationCaseStudies GetSimulationCaseStudies(this ISimulation _this)
        {
            ISimulationCaseStudies caseStudies = _this.GetExtension<ISimulationCaseStudies>();
            if (caseStudies == null)
            {
                caseStudies = ServiceProvider.Instance.GetInstance<ISimulationCaseStudies, ISimulation>(_this);
                _this.AddExtension<ISimulationCaseStudies>(caseStudies);
            }
            return caseStudies;
        }
    }
}
