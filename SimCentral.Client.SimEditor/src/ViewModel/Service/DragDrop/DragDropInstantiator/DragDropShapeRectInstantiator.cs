namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.DragDropInstantiator
{
    using System.ComponentModel.Composition;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// DragDropShapeRectInstantiator Drag Drop Handler Class.
    /// </summary>
    [Export(typeof(IDragDropInstantiator))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DragDropShapeRectInstantiator : IDragDropInstantiator
    {
        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        /// <value>
        /// The type of the object.
        /// </value>
        public string ObjectType
        {
            // The key matches the palette item's Name. It must be unique among instantiators.
            get { return "Rectangle_Content"; }
        }

        /// <summary>
        /// Instantiates the specified new object.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        /// <param name="dropNodeInfo">The drop node information.</param>
        /// <returns>Whether the create was successful</returns>
        public bool Instantiate(IFlowsheet flowsheet, GraphicalContainerInfo dropNodeInfo)
        {
            // Rectangles share the generic "Shape" type and are told apart by the palette Name
            // passed along.
            return flowsheet.CreateObject("Shape", dropNodeInfo.Name, dropNodeInfo.GraphicalDoubles, dropNodeInfo.Strings);
        }
    }
}
