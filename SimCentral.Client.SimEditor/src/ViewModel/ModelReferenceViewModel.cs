using System;
using System.Collections;
using System.Linq;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// The node on the flowsheet canvas behind a reference (graphical object) of a submodel: the
    /// model's ports as the node's ports. The main reference ("ParentCanvas") is known by the
    /// model's name, any other by the model's name, "#" and the reference's name, the form the
    /// connectors' ends name their nodes in.
    /// </summary>
    internal class ModelReferenceViewModel : SimGraphicalObjectViewModel, IModelReferenceViewModel
    {
        private const string ParentCanvas = "ParentCanvas";
        private string modelChangeMessage;

        public ModelReferenceViewModel(IGraphicalObject instance, IServerWriter assignedWriter, IDictionary resourceDictionary, IUserPreferences preferences, IClientDataAccess dataAccess)
            : base(instance, assignedWriter)
        {
            Model = (IModel)instance.Owner;
            Ports = new SimPortsViewModel(this, Model);
        }

        public IModel Model { get; }

        public override ISimObject SimObject => Model;

        /// <summary>
        /// The model's port that a dock port stands for: the dock port's id is the port's "Model.Port" name.
        /// </summary>
        public IPortInstance GetDockPortInstance(object dockPortId)
        {
            return Model.PortInstances.FirstOrDefault(port =>
                $"{port.Owner?.Name}.{port.Name}".Equals(dockPortId?.ToString(), StringComparison.OrdinalIgnoreCase));
        }

        public override string GraphicalObjectName => Model.Name;

        public override object ID
        {
            get => string.IsNullOrEmpty(GraphicalObject.Name) || GraphicalObject.Name == ParentCanvas ? Model.Name : Model.Name + "#" + GraphicalObject.Name;
            set { }
        }

        public override JObject ItemStatus => JObject.FromObject(new { Model.Name, Model.FullModelType, Model.IsError });

        /// <summary>
        /// Gets the message shown on the node while a model type is dragged over it.
        /// </summary>
        public string ModelChangeMessage
        {
            get => modelChangeMessage;
            private set => SetProperty(ref modelChangeMessage, value);
        }

        public void ShowModelChangeMessage(string msg)
        {
            ModelChangeMessage = msg;
        }
    }
}
