/*
 * Handles drops of "VariableReference_Content" by creating only a reference at the drop position,
 * named "@Temp" with an empty last argument, and returns the flowsheet's result.
 */
using System.ComponentModel.Composition;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.Helpers;

namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.DragDropInstantiator
{
    [Export(typeof(IDragDropInstantiator))]
    [PartCreationPolicy(CreationPolicy.NonShared)]

    public class DragDropVariableReferenceInstantiator : IDragDropInstantiator
    {
        public string ObjectType { get { return "VariableReference_Content"; } }

        /// <summary>
        /// Unlike the variable instantiator, this creates no Variable and leaves the properties
        /// popup setting unchanged.
        /// </summary>
        public bool Instantiate(IFlowsheet flowsheet, GraphicalContainerInfo dropNodeInfo)
        {
            return flowsheet.CreateReference(dropNodeInfo.GraphicalDoubles, dropNodeInfo.Strings, "@Temp", string.Empty);
        }
    }
}
