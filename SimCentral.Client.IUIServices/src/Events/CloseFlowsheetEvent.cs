using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.IUIServices.Events
{
    /// <summary>
    /// This event is raised just before closing the flowsheet and mainshell window
    /// </summary>
    public class CloseFlowsheetEvent
    {
        /// <summary>
        /// The flowsheet that is about to close.
        /// </summary>
        public IGraphicalFlowsheet Flowsheet { get; set; }
    }
}
