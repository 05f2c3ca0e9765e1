/*
 * Feeds a case study's PlotData JSON into a chart through BasePlotController, parsing it once at
 * construction and again whenever the case study reports a PlotData change. Dispose detaches that
 * handler and drops the case study reference.
 */
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.ThermoDiagrams;
using System;
using System.ComponentModel;
using Newtonsoft.Json.Linq;

namespace SimCentral.Client.ViewModel.CaseStudy
{
    public class CaseStudyPlotController : BasePlotController, IDisposable
    {
        private ICaseStudy caseStudy;

        public CaseStudyPlotController(ChartController chartControl, ICaseStudy caseStudy)
            : base(chartControl)
        {
            this.caseStudy = caseStudy;
            this.caseStudy.PropertyChanged += CaseStudyPropertyChanged;
            ParseJSon(this.caseStudy.PlotData);
        }

        protected override void SetConfigurationProperties(JToken configurationToken)
        {
            // Forwards the configuration to the chart control with the flag set to false.
            chartControl.SetConfigurationProperties(configurationToken, false);
        }

        private void CaseStudyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name is compared case-insensitively.
            if (String.Equals(e.PropertyName, nameof(ICaseStudy.PlotData), StringComparison.OrdinalIgnoreCase))
            {
                ParseJSon(caseStudy.PlotData);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // Runs after the base dispose and detaches the handler, so the case study no longer
            // references this controller.
            caseStudy.PropertyChanged -= CaseStudyPropertyChanged;
            caseStudy = null;
        }
    }
}
