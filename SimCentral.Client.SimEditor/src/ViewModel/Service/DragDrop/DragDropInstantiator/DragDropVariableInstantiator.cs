/*
 * Handles drops of "Variable_Content" by creating a Variable and a VariableReference together on
 * the flowsheet, the reference placed with the drop's graphics, named "@Temp" and with empty
 * units, and forcing the properties popup to show.
 */
using System.ComponentModel.Composition;
using System.Collections.Generic;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.DataServices.Helpers;

namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.DragDropInstantiator
{
    [Export(typeof(IDragDropInstantiator))]
    [PartCreationPolicy(CreationPolicy.NonShared)]

    public class DragDropVariableInstantiator : IDragDropInstantiator
    {
        [Import]
        public IObjectPropertiesService VariablePropertiesService { get; set; }
        public string ObjectType { get { return "Variable_Content"; } }

        public bool Instantiate(IFlowsheet flowsheet, GraphicalContainerInfo dropNodeInfo)
        {
            // Set before the objects are created, on the imported properties service.
            VariablePropertiesService.IsForceShowPopUp = true;
            // The drop strings are copied into a new dictionary before the extra entries are
            // added, so the drop info itself is not changed; if the drop strings already hold
            // "Name", "VarRefDisplayUnit" or "VarRefUnit", the initializer's Add throws.
            var baseStrings = dropNodeInfo.Strings;
            //Unit should be blank for Variables dropped from palette.
            var refAttributes  = new Dictionary<string, string>(baseStrings){ { "Name", "@Temp" }, { "VarRefDisplayUnit" , "" }, { "VarRefUnit", "" } };

            // The three lists are matched by index: the Variable gets no graphics and VarType
            // "Real", and the VariableReference gets the drop graphics and the reference
            // attributes.
            return flowsheet.CreateObjects(new List<string>{ "Variable", "VariableReference" },
                                                    new List<Dictionary<string, double>> { null, dropNodeInfo.GraphicalDoubles },
                                                    new List<Dictionary<string, string>> { new Dictionary<string, string> { { "VarType", "Real" } }, refAttributes });
        }
    }
}
