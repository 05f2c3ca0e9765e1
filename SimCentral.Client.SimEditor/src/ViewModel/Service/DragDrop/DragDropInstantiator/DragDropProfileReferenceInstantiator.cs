namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.DragDropInstantiator
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// DragDropProfileReferenceInstantiator Drag Drop Handler Class.
    /// </summary>
    [Export(typeof(IDragDropInstantiator))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DragDropProfileReferenceInstantiator : IDragDropInstantiator
    {
        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        /// <value>
        /// The type of the object.
        /// </value>
        public string ObjectType
        {
            get { return "ProfileReference_Content"; }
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
            // Only IsReference is set, marking the new object as a reference. The drop strings and
            // graphics are passed through unchanged.
            var variableReferenceStrings = new Dictionary<string, bool>
            {
                { "IsReference", true }
            };

            // The type is fixed as "ProfileReference" instead of the drop info's Type.
            return flowsheet.CreateReferenceObject("ProfileReference", dropNodeInfo.GraphicalDoubles, dropNodeInfo.Strings, variableReferenceStrings);
        }
    }
}
