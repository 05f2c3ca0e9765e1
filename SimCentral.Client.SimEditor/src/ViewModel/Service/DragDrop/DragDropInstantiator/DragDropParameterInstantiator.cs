namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.DragDropInstantiator
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.Shared.Interfaces;

    /// <summary>
    /// DragDropParameterInstantiator Drag Drop Handler Class.
    /// </summary>
    [Export(typeof(IDragDropInstantiator))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DragDropParameterInstantiator : IDragDropInstantiator
    {
        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        /// <value>
        /// The type of the object.
        /// </value>
        public string ObjectType
        {
            get { return "Parameter_Content"; }
        }

         /// <summary>
        /// Gets or sets the parameter properties service.
        /// </summary>
        /// <value>
        /// The parameter properties service.
        /// </value>
        [Import]
        public IObjectPropertiesService ParameterPropertiesService { get; set; }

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
            // The flag is set before creation so the properties popup is forced open for the new
            // parameter.
            this.ParameterPropertiesService.IsForceShowPopUp = true;

            // The strings are copied so the caller's drop info is left unchanged.
            // Collection-initializer Add throws if the drop strings already contain Name,
            // VarRefDisplayUnit or VarRefUnit.
            var variableReferenceStrings = new Dictionary<string, string>(dropNodeInfo.Strings)
            {
                { "Name", "@Temp" },
                { "VarRefDisplayUnit", string.Empty },
                { "VarRefUnit", string.Empty }
            };

            // The three lists are paired by index. The Parameter gets no graphics and is typed
            // Real, while the VariableReference takes the drop position and the placeholder name
            // "@Temp".
            return flowsheet.CreateObjects(
                new List<string> { "Parameter", "VariableReference" },
                new List<Dictionary<string, double>> { null, dropNodeInfo.GraphicalDoubles },
                new List<Dictionary<string, string>> { new Dictionary<string, string> { { "ServerParameterType", "Real" } }, variableReferenceStrings });
        }
    }
}
