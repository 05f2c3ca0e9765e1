using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// The node on the flowsheet canvas that shows a heat curve (the canvas draws it with its own
    /// node view), at the place and size of the graphical object it is drawn as.
    /// </summary>
    internal class SimHeatCurveViewModel : SimGraphicalObjectViewModel
    {
        public SimHeatCurveViewModel(IHeatCurve diagram, IGraphicalObject graphicalObject, IServerWriter assignedWriter)
            : base(graphicalObject, assignedWriter)
        {
            Diagram = diagram;
        }

        public IHeatCurve Diagram { get; }

        public override ISimObject SimObject => Diagram;
    }
}
