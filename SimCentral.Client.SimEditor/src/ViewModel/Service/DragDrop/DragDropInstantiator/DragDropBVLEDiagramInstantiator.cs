namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.DragDropInstantiator
{
    using System.ComponentModel.Composition;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// DragDropBVLEDiagramInstantiator Drag Drop Handler Class.
    /// </summary>
    [Export(typeof(IDragDropInstantiator))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DragDropBVLEDiagramInstantiator : IDragDropInstantiator
    {
        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        /// <value>
        /// The type of the object.
        /// </value>
        public string ObjectType
        {
             // This key must match the Name of the palette item's drop info, and it must be unique
             // among instantiators.
             get { return "BVLEDiagram_Content"; }
        }

        /// <summary>
        /// Instantiates the specified new object.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        /// <param name="dropNodeInfo">The drop node information.</param>
        /// <returns>Whether the create was successful</returns>
        public bool Instantiate(IFlowsheet flowsheet, GraphicalContainerInfo dropNodeInfo)
        {
            // The server type comes from the drop info's Type, and no name is passed, so the
            // flowsheet decides the name.
            return flowsheet.CreateObject(dropNodeInfo.Type, null, dropNodeInfo.GraphicalDoubles, dropNodeInfo.Strings);
        }
    }
}
