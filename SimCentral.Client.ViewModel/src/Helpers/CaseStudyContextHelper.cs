/*
 * Gives a simulation one case study editor context: it is built from the simulation's case studies
 * on first request and attached as an extension so later calls reuse it.
 */
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.CaseStudy;

namespace SimCentral.Client.ViewModel.Helpers
{
    public static class CaseStudyContextHelper
    {
        public static ICaseStudyEditorContext GetCaseStudyEditorContext(this ISimulation simulation)
        {
            var result = simulation.GetExtension<ICaseStudyEditorContext>();

            if (result == null)
            {
                result = new CaseStudyEditorContext(simulation.GetSimulationCaseStudies());
                // Attaching the new context is what lets the lookup above return it next time
                // instead of building another.
                simulation.AddExtension(result);
            }
            return result;
        }
    }
}
