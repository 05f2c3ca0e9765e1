namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.DragDropInstantiator
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// DragDropTrendReferenceInstantiator Drag Drop Handler Class.
    /// </summary>
    [Export(typeof(IDragDropInstantiator))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DragDropTrendReferenceInstantiator : IDragDropInstantiator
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
            get { return "TrendReference_Content"; }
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
            // Only IsReference is set, which marks the new object as a reference rather than a
            // standalone trend.
            var variableReferenceStrings = new Dictionary<string, bool>
            {
                { "IsReference", true }
            };

            // The type is fixed as "TrendReference", whatever the drop info's Type says.
            return flowsheet.CreateReferenceObject("TrendReference", dropNodeInfo.GraphicalDoubles, dropNodeInfo.Strings, variableReferenceStrings);
        }
    }
}
