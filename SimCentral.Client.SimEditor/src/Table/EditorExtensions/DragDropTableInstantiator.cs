using System.ComponentModel.Composition;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.DragDropInstantiator;

namespace SimCentral.Client.SimEditor.Table.EditorExtensions
{
    /// <summary>
    /// Provides a drag drop Table Instantiation Strategy.
    /// </summary>
    [Export(typeof(IDragDropInstantiator))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DragDropTableInstantiator : IDragDropInstantiator
    {
        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        /// <returns> A string, which if matching will inform the DragDropService to use this class Instantiate. </returns>
        public string ObjectType
        {
            // Drops whose object type is exactly "Table_Content" are handled by this class.
            get { return "Table_Content"; }
        }

        /// <summary>
        /// Instantiates a new Table using the DragDropService.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        /// <param name="dropNodeInfo">The drop node information.</param>
        /// <returns>True if successfull, false otherwise.</returns>
        public bool Instantiate(IFlowsheet flowsheet, GraphicalContainerInfo dropNodeInfo)
        {
            // Type, graphics and strings from the drop are passed through unchanged; the return
            // value reports whether the flowsheet created the object.
            return flowsheet.CreateObject(dropNodeInfo.Type, null, dropNodeInfo.GraphicalDoubles, dropNodeInfo.Strings);
        }
    }
}
