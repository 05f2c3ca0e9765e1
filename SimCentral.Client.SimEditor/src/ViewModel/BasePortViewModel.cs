using System.ComponentModel;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// A port of a model's node on the flowsheet canvas. Its ID is the one connectors name their
    /// ends by ("model.port"), and its place on the node is the X and Y (fractions of the node's
    /// size) the server keeps on the port's graphical object.
    /// </summary>
    internal abstract class BasePortViewModel : NotificationObject, IBasePortViewModel
    {
        private const string ParentCanvas = "ParentCanvas";
        private object node;

        protected BasePortViewModel(IPortInstance port, INode node)
        {
            Port = port;
            this.node = node;
            PortGraphicalObject.PropertyChanged += PortGraphicalObjectPropertyChanged;
        }

        public IPortInstance Port { get; }

        /// <summary>
        /// Gets the port as the client model's object.
        /// </summary>
        public ISimObject SimObject => Port;

        public object ID
        {
            get => Port.Owner == null ? Port.Name : Port.Owner.Name + "." + Port.Name;
            set { }
        }

        /// <summary>
        /// Gets or sets what the diagram knows of the port while it shows it.
        /// </summary>
        public object Info { get; set; }

        /// <summary>
        /// Whether the port is shown as one a connection's end being moved may go to (on each node showing its model).
        /// </summary>
        public bool IsAvailableWhileConnectionChange { get; private set; }

        /// <summary>
        /// Shows the port as it is again, once a connection's end has been moved or a connector being drawn from it
        /// is dropped.
        /// </summary>
        public void SetPortVisibility()
        {
            IsAvailableWhileConnectionChange = false;
            OnPropertyChanged(nameof(IsAvailableWhileConnectionChange));
        }

        public void SetIsAvailableWhileConnectionChange()
        {
            IsAvailableWhileConnectionChange = true;
            OnPropertyChanged(nameof(IsAvailableWhileConnectionChange));
        }

        public object Node
        {
            get => node;
            set => SetProperty(ref node, value);
        }

        public double NodeOffsetX
        {
            get => PortGraphicalObject.GetDValue("X");
            set { }
        }

        public double NodeOffsetY
        {
            get => PortGraphicalObject.GetDValue("Y");
            set { }
        }

        private IGraphicalObject PortGraphicalObject => Port.GetGraphicalObject(ParentCanvas) ?? Port;

        private void PortGraphicalObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "X" || e.PropertyName == "Y")
            {
                OnPropertyChanged("NodeOffset" + e.PropertyName);
            }
        }
    }
}
