using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// A node on the flowsheet canvas that shows a thermo diagram (the diagram is its own graphical object);
    /// a fluid type dragged over it shows its message on the node.
    /// </summary>
    internal abstract class SimThermoDiagramViewModel : SimGraphicalObjectViewModel, ISimThermoDiagramViewModel
    {
        private string modelChangeMessage;

        protected SimThermoDiagramViewModel(IThermoDiagram diagram, IServerWriter assignedWriter)
            : base(diagram, assignedWriter)
        {
            ThermoDiagram = diagram;
        }

        public IThermoDiagram ThermoDiagram { get; }

        public override ISimObject SimObject => ThermoDiagram;

        /// <summary>
        /// Gets the message shown on the node while a fluid type is dragged over it.
        /// </summary>
        public string ModelChangeMessage
        {
            get => modelChangeMessage;
            private set => SetProperty(ref modelChangeMessage, value);
        }

        public void ShowModelChangeMessage(string msg)
        {
            ModelChangeMessage = msg;
        }
    }
}
