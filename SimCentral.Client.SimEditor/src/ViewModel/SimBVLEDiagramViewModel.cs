using System.Collections;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// The node on the flowsheet canvas that shows a binary VLE diagram (the canvas draws it with its own node view).
    /// </summary>
    internal class SimBVLEDiagramViewModel : SimThermoDiagramViewModel
    {
        public SimBVLEDiagramViewModel(IBVLEDiagram diagram, IServerWriter assignedWriter, IDictionary resourceDictionary, IClientDataAccess dataAccess)
            : base(diagram, assignedWriter)
        {
            Diagram = diagram;
        }

        public IBVLEDiagram Diagram { get; }
    }
}
