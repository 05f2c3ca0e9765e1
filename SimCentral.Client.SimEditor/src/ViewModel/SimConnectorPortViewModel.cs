using System;
using System.Windows;
using SimCentral.Client.DataServices.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// A node's port with a stub: the connector attached to it starts at the stub's end, the
    /// stub's length away from the port.
    /// </summary>
    internal class SimConnectorPortViewModel : SimPortViewModel, ISimConnectorPortViewModel
    {
        private object connector;
        private double length;

        public SimConnectorPortViewModel(IPortInstance port, INode node)
            : base(port, node)
        {
        }

        /// <summary>
        /// Gets or sets the connector attached to the port.
        /// </summary>
        public object Connector
        {
            get => connector;
            set => SetProperty(ref connector, value);
        }

        public double Length
        {
            get => length;
            set => SetProperty(ref length, value);
        }

        /// <summary>
        /// Gets the port's position on the canvas: its place on the node, in the node's size, from
        /// the node's top-left corner (the node's offset is its centre).
        /// </summary>
        public Point Position
        {
            get
            {
                var owner = (INode)Node;
                var width = double.IsNaN(owner.UnitWidth) ? 0 : owner.UnitWidth;
                var height = double.IsNaN(owner.UnitHeight) ? 0 : owner.UnitHeight;
                return new Point(owner.OffsetX + (NodeOffsetX - 0.5) * width, owner.OffsetY + (NodeOffsetY - 0.5) * height);
            }
        }

        /// <summary>
        /// Sets the stub's length so that it reaches the given point, the connector's stored end.
        /// </summary>
        public void SetLength(double x, double y)
        {
            var position = Position;
            Length = Math.Round(Math.Sqrt(Math.Pow(x - position.X, 2) + Math.Pow(y - position.Y, 2)), 2);
        }
    }
}
