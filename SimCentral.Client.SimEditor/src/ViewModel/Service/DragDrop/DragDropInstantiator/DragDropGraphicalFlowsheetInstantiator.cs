namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.DragDropInstantiator
{
    using System.ComponentModel.Composition;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// DragDropGraphicalFlowsheetInstantiator Drag Drop Handler Class.
    /// </summary>
    [Export(typeof(IDragDropInstantiator))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DragDropGraphicalFlowsheetInstantiator : IDragDropInstantiator
    {
        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        /// <value>
        /// The type of the object.
        /// </value>
        public string ObjectType
        {
             // The key matches the palette item's Name. It must be unique, or the instantiate
             // handler fails when built.
             get { return "GraphicalFlowsheet_Content"; }
        }

        /// <summary>
        /// Instantiates the specified new object.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        /// <param name="dropNodeInfo">The drop node information.</param>
        /// <returns>Whether the create was successful</returns>
        public bool Instantiate(IFlowsheet flowsheet, GraphicalContainerInfo dropNodeInfo)
        {
            // The object is created from the drop info's Type. The null name lets the flowsheet
            // assign one.
            return flowsheet.CreateObject(dropNodeInfo.Type, null, dropNodeInfo.GraphicalDoubles, dropNodeInfo.Strings);
        }
    }
}
