namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.DragDropInstantiator
{
    using System.ComponentModel.Composition;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// DragDropShapeCircleInstantiator Drag Drop Handler Class.
    /// </summary>
    [Export(typeof(IDragDropInstantiator))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DragDropShapeCircleInstantiator : IDragDropInstantiator
    {
        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        /// <value>
        /// The type of the object.
        /// </value>
        public string ObjectType
        {
            // The key matches the palette item's Name. It must not repeat another ObjectType.
            get { return "Circle_Content"; }
        }

        /// <summary>
        /// Instantiates the specified new object.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        /// <param name="dropNodeInfo">The drop node information.</param>
        /// <returns>Whether the create was successful</returns>
        public bool Instantiate(IFlowsheet flowsheet, GraphicalContainerInfo dropNodeInfo)
        {
            // Circles are created as the generic "Shape" type. The palette Name is passed so the
            // flowsheet can tell which shape it is.
            return flowsheet.CreateObject("Shape", dropNodeInfo.Name, dropNodeInfo.GraphicalDoubles, dropNodeInfo.Strings);
        }
    }
}
