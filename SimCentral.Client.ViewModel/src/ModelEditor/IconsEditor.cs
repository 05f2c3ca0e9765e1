namespace SimCentral.Client.ViewModel.ModelEditor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;
    using Syncfusion.Windows.Diagram;

    /// <summary>
    /// The icon editor of a model, port or fluid editor. It lists the type's icons (from its
    /// "Icons" graphical object), shows one of them (<see cref="IconKey"/>, the default one at
    /// first), and keeps one connection port per port declaration on the icon node the editor's
    /// view gives: a port's place is the one its icon keeps for it (or its place on the parent
    /// canvas), shown in the port rows at the icon editor's scale from the node's corner, and a
    /// place the user sets is snapped to the grid and sent to the server for the icon shown.
    /// </summary>
    public class IconsEditor : IEditorIcons
    {
        private const double ScaleFactor = 2.0;
        private const string DefaultIconKey = "Default";

        private readonly IGraphicalContainer template;
        private readonly IClientDataModel clientDataModel;
        private readonly Dictionary<IPortDeclaration, ConnectionPort> ports = new Dictionary<IPortDeclaration, ConnectionPort>();
        private readonly GraphicalObject icons;
        private Node iconNode;

        public IconsEditor(string editorName, IGraphicalContainer template, IClientDataModel clientDataModel)
        {
            this.EditorName = editorName;
            this.template = template;
            this.clientDataModel = clientDataModel;
            this.icons = template.GetGraphicalObject("Icons") as GraphicalObject;
            this.IconViewModel = new GraphicalItemViewModel(template);
            this.IconKey = DefaultIconKey;
            if (this.icons != null)
            {
                this.icons.PropertyChanged += this.IconsPropertyChanged;
                this.RefreshIconViewModels();
            }
        }

        public event EventHandler IconLoaded;

        /// <summary>The editor view the icon editor belongs to (ModelEditor, PortEditor, FluidEditor).</summary>
        public string EditorName { get; }

        public string IconKey { get; set; }

        public ObservableCollection<ModelEditorIconViewModel> IconsViewModels { get; } = new ObservableCollection<ModelEditorIconViewModel>();

        public GraphicalItemViewModel IconViewModel { get; }

        /// <summary>
        /// The icon node the editor's view shows the icon in; the ports are put on it and the port
        /// rows are told their places once it is there.
        /// </summary>
        public void SetIconNode(Node node)
        {
            this.iconNode = node;
            foreach (var pair in this.ports)
            {
                pair.Value.Node = node;
            }

            this.IconLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool HasNode() => this.iconNode != null;

        public double GetNodeOffset(string name)
        {
            if (this.iconNode == null)
            {
                return 0;
            }

            switch (name)
            {
                case "OffsetX":
                    return this.iconNode.OffsetX;
                case "OffsetY":
                    return this.iconNode.OffsetY;
                case "Width":
                    return this.iconNode.ActualWidth > 0 ? this.iconNode.ActualWidth : this.iconNode.Width;
                case "Height":
                    return this.iconNode.ActualHeight > 0 ? this.iconNode.ActualHeight : this.iconNode.Height;
                case "RenderTransformOffsetX":
                    return this.iconNode.RenderTransform.Value.OffsetX;
                case "RenderTransformOffsetY":
                    return this.iconNode.RenderTransform.Value.OffsetY;
                default:
                    return 0;
            }
        }

        public object AddConnectionPort(IPortDeclaration port)
        {
            if (!this.ports.TryGetValue(port, out var connectionPort))
            {
                connectionPort = new ConnectionPort { Uid = port.SubmodelName ?? port.Name, Node = this.iconNode };
                this.ports[port] = connectionPort;
            }

            this.PlacePort(port, connectionPort);
            return port;
        }

        public void RemoveConnectionPort(object port)
        {
            if (port is IPortDeclaration declaration)
            {
                this.ports.Remove(declaration);
            }
        }

        public void ClearPorts()
        {
            this.ports.Clear();
        }

        /// <summary>Shows the port's place in its row: its place on the icon at the editor's scale, from the node's corner.</summary>
        public void UpdatePortScaleFactor(ModelEditorModelViewModel port)
        {
            if (port?.Model is IPortDeclaration declaration && this.ports.TryGetValue(declaration, out var connectionPort))
            {
                port.PortX = Math.Round((connectionPort.Left * ScaleFactor) + this.GetNodeOffset("OffsetX") + this.GetNodeOffset("RenderTransformOffsetX"), 2);
                port.PortY = Math.Round((connectionPort.Top * ScaleFactor) + this.GetNodeOffset("OffsetY") + this.GetNodeOffset("RenderTransformOffsetY"), 2);
            }
        }

        public void AddIconsData(IEnumerable<ModelEditorModelViewModel> ports)
        {
            this.RefreshIconViewModels();
            foreach (var port in ports)
            {
                this.UpdatePortScaleFactor(port);
            }
        }

        /// <summary>A single icon picked in the icons list becomes the one shown; the ports move to its places.</summary>
        public void UpdateSelectedIcon(IList<IxvotoViewModelBase> selectedItems, IEnumerable<ModelEditorModelViewModel> ports)
        {
            if (selectedItems == null || selectedItems.Count != 1 || !(selectedItems[0] is ModelEditorIconViewModel icon))
            {
                return;
            }

            this.IconKey = this.icons != null && icon.Name == this.icons.DefaultIcon ? DefaultIconKey : icon.Name;
            foreach (var pair in this.ports)
            {
                this.PlacePort(pair.Key, pair.Value);
            }

            foreach (var port in ports ?? Enumerable.Empty<ModelEditorModelViewModel>())
            {
                this.UpdatePortScaleFactor(port);
            }
        }

        /// <summary>Sends the place set in the port's row (snapped to the grid) as the port's place on the icon shown.</summary>
        public void SendPortPositionToServer(ModelEditorModelViewModel port)
        {
            if (!(port?.Model is IPortDeclaration declaration) || !this.ports.TryGetValue(declaration, out var connectionPort))
            {
                return;
            }

            var snapped = PortUtilities.CalculateSnappedCoordinates(PortUtilities.GridOffsetX, PortUtilities.GridOffsetY, port.PortX, port.PortY);
            connectionPort.Left = (snapped.X - this.GetNodeOffset("OffsetX") - this.GetNodeOffset("RenderTransformOffsetX")) / ScaleFactor;
            connectionPort.Top = (snapped.Y - this.GetNodeOffset("OffsetY") - this.GetNodeOffset("RenderTransformOffsetY")) / ScaleFactor;
            port.Model.MoveIconOnParentCanvas(this.IconKey, this.GetCoordinates(port.Model, connectionPort, null), null);
        }

        /// <summary>Sends a multiple-connection port's kind (point or line) with its place and second end.</summary>
        public void UpdateMultiPortCoordinatesInServer(ModelEditorModelViewModel port)
        {
            if (!(port?.Model is IPortDeclaration declaration) || !this.ports.TryGetValue(declaration, out var connectionPort))
            {
                return;
            }

            var coordinates = this.GetCoordinates(port.Model, connectionPort, port);
            port.Model.MoveIconOnParentCanvas(this.IconKey, coordinates, new Dictionary<string, bool> { { "IsPointPort", port.IsPointPort } });
        }

        /// <summary>The server changed whether the port is a point; its connection port is placed again.</summary>
        public void UpdateMultiPortVisibility(IPortDeclaration port)
        {
            if (port != null && this.ports.TryGetValue(port, out var connectionPort))
            {
                this.PlacePort(port, connectionPort);
            }
        }

        /// <summary>
        /// Sends the port's new connection kind (single or multiple) with the place it keeps on the
        /// icon shown, and shows that place in the port's row.
        /// </summary>
        public void UpdatePortDeclarationConnectionAndDefaultCoordinates(PortDeclaration port, string connections, ModelEditorModelViewModel portViewModel)
        {
            if (port == null || !this.ports.TryGetValue(port, out var connectionPort))
            {
                return;
            }

            port.UpdateIconCoordinatesWhenSwitchingPortType(this.IconKey, connections, this.GetCoordinates(port, connectionPort, portViewModel));
            this.UpdatePortScaleFactor(portViewModel);
        }

        public void CleanUp()
        {
            if (this.icons != null)
            {
                this.icons.PropertyChanged -= this.IconsPropertyChanged;
            }

            foreach (var icon in this.IconsViewModels)
            {
                icon.CleanUp();
            }

            this.IconsViewModels.Clear();
            this.ports.Clear();
            this.iconNode = null;
        }

        private Dictionary<string, double> GetCoordinates(IModel port, ConnectionPort connectionPort, ModelEditorModelViewModel portViewModel)
        {
            var coordinates = new Dictionary<string, double>
            {
                { "X", connectionPort.Left },
                { "Y", connectionPort.Top },
                { "Z", 0 },
                { "Height", port.Height },
                { "Width", port.Width }
            };
            if (portViewModel != null && !portViewModel.IsPointPort)
            {
                coordinates["X2"] = (portViewModel.PortX2 - this.GetNodeOffset("OffsetX") - this.GetNodeOffset("RenderTransformOffsetX")) / ScaleFactor;
                coordinates["Y2"] = (portViewModel.PortY2 - this.GetNodeOffset("OffsetY") - this.GetNodeOffset("RenderTransformOffsetY")) / ScaleFactor;
            }

            return coordinates;
        }

        /// <summary>The port's place on the icon shown: the one the icon keeps for it, else its place on the parent canvas.</summary>
        private void PlacePort(IPortDeclaration port, ConnectionPort connectionPort)
        {
            NamedPoint point = null;
            if (this.icons != null && this.IconKey != DefaultIconKey && this.icons.PortsData.TryGetValue(this.IconKey, out var points))
            {
                point = points.FirstOrDefault(p => string.Equals(p.Name, port.Name, StringComparison.OrdinalIgnoreCase));
            }

            if (point != null)
            {
                connectionPort.Left = point.X;
                connectionPort.Top = point.Y;
                return;
            }

            var canvas = port.GetGraphicalObject("ParentCanvas");
            connectionPort.Left = canvas?.OffsetX ?? port.Left;
            connectionPort.Top = canvas?.OffsetY ?? port.Top;
        }

        private void IconsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != null && (e.PropertyName.StartsWith("Icon", StringComparison.Ordinal) || e.PropertyName == "Default"))
            {
                this.RefreshIconViewModels();
            }
        }

        /// <summary>One row per icon of the type, in the icons' order.</summary>
        private void RefreshIconViewModels()
        {
            if (this.icons == null)
            {
                return;
            }

            var names = this.icons.Icons.Keys.ToList();
            foreach (var stale in this.IconsViewModels.Where(vm => !names.Contains(vm.Name)).ToList())
            {
                stale.CleanUp();
                this.IconsViewModels.Remove(stale);
            }

            foreach (var name in names.Where(n => this.IconsViewModels.All(vm => vm.Name != n)))
            {
                this.icons.Conditions.TryGetValue(name, out string condition);
                this.icons.Descriptions.TryGetValue(name, out string description);
                int sequenceId = this.icons.SequenceIds.TryGetValue(name, out int id) ? id : this.IconsViewModels.Count + 1;
                this.IconsViewModels.Add(new ModelEditorIconViewModel(name, condition, description, sequenceId, this.icons, this, this.clientDataModel));
            }
        }
    }
}
