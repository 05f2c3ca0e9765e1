using Infragistics.Windows.Controls;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.ViewModel.ThermoDiagrams;

namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.PhaseEnvelope
{
    /// <summary>
    /// The PhaseEnvelopeController class will create and add view objects
    /// to the phase envelope flipview control.  Either the plot itself or the
    /// plot along with controls to display and change data.  The controller also
    /// is responsible for the view/viewmodel coordination.
    /// </summary>
    public class PhaseEnvelopeController : ThermoDiagramController
    {
        #region Public Interface

        ///<summary>
        /// Create the controller object
        ///</summary>
        /// <param name="control">the xamtabcontrol on the view</param>
        /// <param name="phaseEnvelope">the phase envelope object</param>
        public PhaseEnvelopeController(XamTabControl control,
                                       IPhaseEnvelope phaseEnvelope)
            : base(control, phaseEnvelope)
        {
        }

        #endregion

        protected override IThermoDiagramChartTemplate CreateChartTemplate()
        {
            // The phase envelope uses the heat curve chart template.
            return new HeatCurveChartTemplate();
        }
    }
}
