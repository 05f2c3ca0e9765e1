using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    /// <summary>
    /// The strategy to align straight streams.
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AlignStraightStrategy : IStreamStrategy
    {
        /// <summary>
        /// The editor
        /// </summary>
        private ISimulationEditorDiagramViewModel editor;

        /// <summary>
        /// Gets the menu order.
        /// </summary>
        /// <value>
        /// The menu order.
        /// </value>
        public double MenuOrder
        {
            // Menu strategies are sorted ascending by this value when a menu is assembled, so 351
            // places this item among the other stream strategies.
            get { return 351; }
        }

        /// <summary>
        /// Gets the menu configuration.
        /// </summary>
        /// <param name="menuType">Type of the menu.</param>
        /// <returns>Returns the list of menu item pertaining to this strategy</returns>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Offered only for group menus, and only when at least one selected node has exactly
            // one inlet and one outlet that are both attached at each end.
            if (this.CanAlignStraight(menuType))
            {
                return new List<IMenuItem> { ContextMenuUtility.GetMenuItem(this.editor.GetPlugin<ISimEditorCacheMenu>(), SimEditorResources.AlignStraight, new DelegateCommand(async _ => await this.AlignStraight().ConfigureAwait(false))) };
            }

            // Returning null rather than an empty list tells the menu builder to add nothing for
            // this strategy.
            return null;
        }

        /// <summary>
        /// Determines whether this instance [can align straight] the specified menu Type.
        /// </summary>
        /// <param name="menuType">Type of the menu.</param>
        /// <returns><c>true</c> if this instance [can align straight] the specified menu Type; otherwise, <c>false</c>.</returns>
        private bool CanAlignStraight(MenuType menuType)
        {
            return (menuType == MenuType.ConnectorGroup || menuType == MenuType.ModelGroup) && this.GetSelectedModels().Any();
        }

        /// <summary>
        /// Gets the selected models.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<INode> GetSelectedModels()
        {
            // The cast to INodeInfo assumes every selected node carries that info type; any other
            // info type throws here.
            return this.editor.GetSelectedNodes().OfType<INode>().Where(item => NodeConnectorIsValidForAlignment(((INodeInfo)item.Info).InConnectors) && NodeConnectorIsValidForAlignment(((INodeInfo)item.Info).OutConnectors));
        }

        /// <summary>
        /// this instance is valid.
        /// </summary>
        /// <param name="connectors">The connectors.</param>
        /// <returns><c>true</c> if this instance [node is valid] the specified info; otherwise, <c>false</c>.</returns>
        private static bool NodeConnectorIsValidForAlignment(IEnumerable<IConnector> connectors)
        {
            // A node with zero or several connectors on either side is skipped, because the single
            // inlet and outlet define the line to align along.
            return connectors != null && connectors.Count() == 1 && IsFullyConnected(connectors.First());
        }

        /// <summary>
        /// Determines whether [is fully connected] [the specified connector].
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <returns><c>true</c> if [is fully connected] [the specified connector]; otherwise, <c>false</c>.</returns>
        private static bool IsFullyConnected(IConnector connector)
        {
            return connector.SourceNode != null && connector.TargetNode != null;
        }

        /// <summary>
        /// Aligns the straight.
        /// </summary>
        /// <returns></returns>
        private async Task AlignStraight()
        {
            var models = this.GetSelectedModels();
            // Selected models are aligned concurrently; each model moves only through its own two
            // streams.
            await Task.WhenAll(models.Select(async model =>
            {
                var info = (INodeInfo)model.Info;
                // Safe to take First because GetSelectedModels already guaranteed exactly one
                // inlet and one outlet connector.
                var sourceConnector = info.InConnectors.First();
                var targetConnector = info.OutConnectors.First();

                // The node must be rotated and moved before rerouting, so the straight segments
                // are computed from the final port positions.
                UpdateRotateAngleAndPositions(model, sourceConnector, targetConnector);
                await UpdateConnectorRoutingToStraightLine(sourceConnector, targetConnector);
            })).ConfigureAwait(true);
        }

        /// <summary>
        /// Updates the rotate angle and positions.
        /// </summary>
        /// <param name="selectedModel">The selected model.</param>
        /// <param name="sourceConnector">The source connector.</param>
        /// <param name="targetConnector">The target connector.</param>
        internal static void UpdateRotateAngleAndPositions(INode selectedModel, IConnector sourceConnector, IConnector targetConnector)
        {
            // The far ends of the two streams: the inlet's source port and the outlet's target
            // port.
            var startPoint = GetPagePoint(sourceConnector, true);
            var endPoint = GetPagePoint(targetConnector, false);
            // The midpoint of the far ends becomes the provisional node offset, e.g. ends at (0,0)
            // and (100,40) give (50,20).
            var offset = new Point(Math.Abs(startPoint.X - endPoint.X) / 2, Math.Abs(startPoint.Y - endPoint.Y) / 2);
            offset.X += Math.Min(startPoint.X, endPoint.X);
            offset.Y += Math.Min(startPoint.Y, endPoint.Y);
            var straightAngle = FindAngle(startPoint, endPoint);

            // The node's own ports measured at zero rotation give the port-to-port angle inherent
            // to the symbol, which is subtracted so the ports end up on the straight line.
            var originStartPoint = GetPagePoint(sourceConnector, false, 0.0);
            var originendPoint = GetPagePoint(targetConnector, true, 0.0);
            var originStraightAngle = FindAngle(originStartPoint, originendPoint);
            selectedModel.RotateAngle = straightAngle - originStraightAngle;
            selectedModel.OffsetX = offset.X;
            selectedModel.OffsetY = offset.Y;

            // Port positions are measured again after the rotation and move, because rotating
            // about the pivot shifts where the ports lie.
            originStartPoint = GetPagePoint(sourceConnector, false);
            originendPoint = GetPagePoint(targetConnector, true);
            var newOffset = new Point(Math.Min(originStartPoint.X, originendPoint.X) + Math.Abs(originStartPoint.X - originendPoint.X) / 2, Math.Min(originStartPoint.Y, originendPoint.Y) + Math.Abs(originStartPoint.Y - originendPoint.Y) / 2);
            // Shifts the node by the gap between the target midpoint and the port midpoint so the
            // ports are centred between the far ends.
            selectedModel.OffsetX += selectedModel.OffsetX - newOffset.X;
            selectedModel.OffsetY += selectedModel.OffsetY - newOffset.Y;
        }

        /// <summary>
        /// Gets the page point.
        /// </summary>
        /// <param name="con">The con.</param>
        /// <param name="source">The source.</param>
        /// <param name="angle">The angle.</param>
        /// <returns></returns>
        private static Point GetPagePoint(IConnector con, bool source, double? angle = null)
        {
            var port = source ? con.SourcePort : con.TargetPort;
            var node = (INode)(source ? con.SourceNode : con.TargetNode);
            var matrix = Matrix.Identity;
            var point = new Point();
            // Rotation is about the pivot scaled to node size; an explicit angle of zero measures
            // the ports as if the node were unrotated.
            matrix.RotateAt(angle ?? node.RotateAngle, node.Pivot.X * node.UnitWidth, node.Pivot.Y * node.UnitHeight);
            matrix.Translate(node.OffsetX, node.OffsetY);
            if (port is INodePort)
            {
                var iport = (INodePort)port;
                point = CreatePoint(iport.NodeOffsetX, iport.NodeOffsetY, node, matrix);
            }
            else if (port is IConnectorPort && ((IConnectorPort)port).Connector is IDockPort)
            {
                var iport = (IConnectorPort)port;
                var portInfo = (IConnectorPortInfo)iport.Info;
                point = new Point(portInfo.OffsetX, portInfo.OffsetY);
            }
            else
            {
                // Any other port kind has no known page position, so alignment of this model stops
                // with an exception.
                throw new InvalidOperationException();
            }

            return point;
        }

        /// <summary>
        /// Creates the point.
        /// </summary>
        /// <param name="nodeOffsetX">The node offset x.</param>
        /// <param name="nodeOffsetY">The node offset y.</param>
        /// <param name="node">The node.</param>
        /// <param name="matrix">The matrix.</param>
        /// <returns></returns>
        internal static Point CreatePoint(double nodeOffsetX, double nodeOffsetY, INode node, Matrix matrix)
        {
            // A flip mirrors the port about the pivot, e.g. pivot 0.5 and offset 0.2 become 0.8.
            if ((node.Flip & Flip.HorizontalFlip) != 0)
            {
               nodeOffsetX = (2 * node.Pivot.X) - nodeOffsetX;
            }

            if ((node.Flip & Flip.VerticalFlip) != 0)
            {
                nodeOffsetY = (2 * node.Pivot.Y) - nodeOffsetY;
            }

            var point = new Point(nodeOffsetX * node.UnitWidth, nodeOffsetY * node.UnitHeight);
            point = matrix.Transform(point);
            // Subtracting the scaled pivot turns the transformed point back into the node's
            // top-left frame, matching how the offsets are stored.
            point.X -= node.Pivot.X * node.UnitWidth;
            point.Y -= node.Pivot.Y * node.UnitHeight;
            return point;
        }

        /// <summary>
        /// Finds the angle.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <param name="e">The e.</param>
        /// <returns></returns>
        private static double FindAngle(Point s, Point e)
        {
            // Coincident points would divide zero by zero in Asin, so they are given an angle of
            // zero.
            if (s.Equals(e))
            {
                return 0.0;
            }

            var point1 = new Point(e.X, s.Y);
            var len1 = FindLength(point1, e);
            var len2 = FindLength(e, s);
            // Opposite over hypotenuse gives an acute angle from 0 to 90 degrees, which the
            // quadrant checks below expand to a full 0 to 360 range.
            var x = Math.Asin(len1 / len2);
            x = (x * 180) / Math.PI;

            if (s.X < e.X)
            {
                // With y growing downward, a target at or above the start on the right maps to 360
                // minus the angle.
                if (!(s.Y < e.Y))
                {
                    x = 360 - x;
                }
            }
            else
            {
                if (s.Y < e.Y)
                {
                    x = 180 - x;
                }
                else
                {
                    x = 180 + x;
                }
            }

            return x;
        }

        /// <summary>
        /// Finds the length.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <param name="e">The e.</param>
        /// <returns></returns>
        private static double FindLength(Point s, Point e)
        {
            // Rounded to four decimals so the ratio in FindAngle stays within Asin's domain
            // despite floating-point noise.
            var len = Math.Sqrt(Math.Pow(s.X - e.X, 2) + Math.Pow(s.Y - e.Y, 2));
            return Math.Round(len, 4);
        }

        /// <summary>
        /// Updates the connector routing to straight line.
        /// </summary>
        /// <param name="sourceConnector">The source connector.</param>
        /// <param name="targetConnector">The target connector.</param>
        /// <returns></returns>
        private static async Task UpdateConnectorRoutingToStraightLine(IConnector sourceConnector, IConnector targetConnector)
        {
            // Each stream is reduced to a single straight segment before the route update so no
            // earlier bends survive.
            sourceConnector.Segments = new System.Collections.ObjectModel.ObservableCollection<IConnectorSegment> { new StraightSegment() };
            targetConnector.Segments = new System.Collections.ObjectModel.ObservableCollection<IConnectorSegment> { new StraightSegment() };
            // Both connectors must also implement ISimConnectorViewModel; otherwise the cast
            // throws.
            var sourceSimConnector = (ISimConnectorViewModel)sourceConnector;
            var targetSimConnector = (ISimConnectorViewModel)targetConnector;
            await Task.WhenAll(sourceSimConnector.UpdateConnectorRoute("Straight"), targetSimConnector.UpdateConnectorRoute("Straight")).ConfigureAwait(true);
        }

        /// <summary>
        /// Initializes the strategy.
        /// </summary>
        /// <param name="canvas">The diagram canvas.</param>
        /// <param name="viewModel">The view model.</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.editor = viewModel;
        }

        /// <summary>
        /// Clean up object to be garbage collected.
        /// </summary>
        public void Dispose()
        {
            this.editor = null;
        }
    }
}
