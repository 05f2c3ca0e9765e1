namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.DragDropInstantiator
{
    using System.ComponentModel.Composition;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// DragDropTextboxInstantiator Drag Drop Handler Class.
    /// </summary>
    [Export(typeof(IDragDropInstantiator))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DragDropTextboxInstantiator : IDragDropInstantiator
    {
        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        /// <value>
        /// The type of the object.
        /// </value>
        public string ObjectType
        {
            get { return "Textbox_Content"; }
        }

        /// <summary>
        /// Instantiates the specified new object.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        /// <param name="dropNodeInfo">The drop node information.</param>
        /// <returns>
        /// Whether the create was successful
        /// </returns>
        public bool Instantiate(IFlowsheet flowsheet, GraphicalContainerInfo dropNodeInfo)
        {
            // This changes the caller's Strings dictionary in place. Add throws if a "Text" entry
            // is already present.
            dropNodeInfo.Strings.Add("Text", "Enter Text here");
            // Text boxes are created as the generic "Shape" type and told apart by the palette
            // Name.
            return flowsheet.CreateObject("Shape", dropNodeInfo.Name, dropNodeInfo.GraphicalDoubles, dropNodeInfo.Strings);
        }
    }
}
