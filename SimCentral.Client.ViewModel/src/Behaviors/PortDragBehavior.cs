/*
 * Snaps a Syncfusion diagram connection port to the grid when a drag of it completes, and passes
 * the new position to its model. The IsActive attached property installs at most one
 * PortDragBehavior on a port whose Node sits in a ModelEditorViewModel. The behavior wires
 * DragCompleted on Loaded and unwires it on Unloaded. The completion handler converts the port's
 * Left/Top into canvas coordinates, snaps them, and converts them back. It then sends the
 * coordinates to the model only when they moved or the icon is not the default, and records
 * rounded PortX/PortY on the matching port view model.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.View.Syncfusion;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.ModelEditor;
using Syncfusion.Windows.Diagram;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace SimCentral.Client.ViewModel.Behaviors
{
    /// <summary>
    /// A behavior that enables dragging functionality for a <see cref="ConnectionPort"/>.
    /// </summary>
    public class PortDragBehavior : Behavior<ConnectionPort>
    {
        /// <summary>
        /// Setting IsActive to true may add the behavior, and setting it to false never removes an
        /// existing one.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.RegisterAttached("IsActive", typeof(bool), typeof(PortDragBehavior), new PropertyMetadata(false, OnIsActiveChanged));

        /// <summary>
        /// Port Left/Top are multiplied by ScaleFactor and added to the node offsets to get canvas
        /// coordinates, and the snapped result is divided by it again.
        /// </summary>
        private const double ScaleFactor = 2.0;
        public static bool GetIsActive(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsActiveProperty);
        }

        public static void SetIsActive(DependencyObject obj, bool value)
        {
            obj.SetValue(IsActiveProperty, value);
        }

        private static void OnIsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BehaviorCollection behaviors = Interaction.GetBehaviors(d);

            // The behavior collection is fetched before this check, so turning the property off
            // has no effect beyond the early return.
            if (!(bool)e.NewValue)
            {
                return;
            }

            if (CanAddBehavior(d, behaviors))
            {
                behaviors.Add(new PortDragBehavior());
            }
        }

        private static bool CanAddBehavior(DependencyObject d, IEnumerable<Behavior> behaviors)
        {
            ConnectionPort? connectionPort = d as ConnectionPort;
            AssertUtilities.IsNotNull(connectionPort);
            Node? parentNode = connectionPort.DataContext as Node;

            if (parentNode == null)
            {
                return false;
            }

            // A port that already has a PortDragBehavior is skipped, which prevents duplicate
            // DragCompleted handlers.
            return !behaviors.OfType<PortDragBehavior>().Any() && parentNode.DataContext is ModelEditorViewModel;
        }

        /// <summary>
        /// Called when this behaviour instance is attached to an instance of <see cref="ConnectionPort"/>.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Loaded += AssociatedObjectLoaded;
            AssociatedObject.Unloaded += AssociatedObjectUnloaded;
        }

        /// <summary>
        /// Called when the behaviour is detached from an instance of <see cref="ConnectionPort"/>.
        /// </summary>
        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= AssociatedObjectLoaded;
            AssociatedObject.Unloaded -= AssociatedObjectUnloaded;

            base.OnDetaching();
        }

        /// <summary>
        /// Detaches the drag complete event when the associated object is unloaded.
        /// </summary>
        private void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.DragCompleted -= PortDragCompleted;
        }

        /// <summary>
        /// Attaches the drag complete event to when the associated object is loaded.
        /// </summary>
        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            // The handler is static and reads everything from the sender, so it keeps no
            // per-instance state.
            AssociatedObject.DragCompleted += PortDragCompleted;
        }

        private static void PortDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // The sender is used instead of AssociatedObject because the handler is static.
            AssertUtilities.IsKindOf(sender, typeof(ConnectionPort));
            ConnectionPort connectionPort = (ConnectionPort)sender;
            AssertUtilities.IsNotNull(connectionPort);
            Node iconNode = connectionPort.Node;
            AssertUtilities.IsNotNull(iconNode);

            double renderTransformOffsetX = GetRenderTransformOffsetX(iconNode);
            double renderTransformOffsetY = GetRenderTransformOffsetY(iconNode);

            // Example: with Left 10, OffsetX 100 and a render transform offset of 0, the pre-snap
            // X is 10*2+100+0 = 120. If snapping returns 130, leftDelta is (130-100)/2 = 15.
            Point snappedCoordinates = PortUtilities.CalculateSnappedCoordinates(PortUtilities.GridOffsetX, PortUtilities.GridOffsetY,
                GetConnectionPortInitialX(connectionPort, iconNode, renderTransformOffsetX), GetConnectionPortInitialY(connectionPort, iconNode, renderTransformOffsetY));

            double snappedX = snappedCoordinates.X;
            double snappedY = snappedCoordinates.Y;

            double leftDelta = (snappedX - (iconNode.OffsetX + renderTransformOffsetX)) / ScaleFactor;
            // A value that IsValidDouble rejects sets the coordinate to 0.
            connectionPort.Left = IsValidDouble(leftDelta, out double leftUInt) ? leftUInt : 0;

            double topDelta = (snappedY - (iconNode.OffsetY + renderTransformOffsetY)) / ScaleFactor;
            connectionPort.Top = IsValidDouble(topDelta, out double topUInt) ? topUInt : 0;

            ModelEditorViewModel? parentViewModel = iconNode.DataContext as ModelEditorViewModel;
            AssertUtilities.IsNotNull(parentViewModel);

            // The port view model is the first whose model SubmodelName equals the port's Uid
            // (ordinal); the assert covers the case where none matches.
            ModelEditorModelViewModel? thisPortViewModel = FirstUidOfPortsEditorViewModels(parentViewModel, connectionPort);
            AssertUtilities.IsNotNull(thisPortViewModel);

            PortDragCompletedSetPortXandY(thisPortViewModel, connectionPort, parentViewModel, iconNode, renderTransformOffsetX, renderTransformOffsetY);
        }

        private static double GetRenderTransformOffsetY(Node iconNode)
        {
            return iconNode.RenderTransform.Value.OffsetY;
        }

        private static double GetRenderTransformOffsetX(Node iconNode)
        {
            return iconNode.RenderTransform.Value.OffsetX;
        }

        private static bool IsValidDouble(double inDbl, out double outDbl)
        {
            // The double is written as an invariant-culture string and parsed back with the same
            // culture, and the parsed value becomes the output.
            return double.TryParse(inDbl.ToString(CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out outDbl);
        }

        private static ModelEditorModelViewModel? FirstUidOfPortsEditorViewModels(IPortViewModelBase parentViewModel, UIElement connectionPort)
        {
            return parentViewModel.PortsEditorViewModels.FirstOrDefault(v => v.Model.SubmodelName.Equals(connectionPort.Uid, StringComparison.Ordinal));
        }

        private static double GetConnectionPortInitialX(ConnectionPort connectionPort, Node iconNode, double leftDelta)
        {
            // The parameter named leftDelta receives the render transform X offset. The result is
            // rounded to 2 decimals.
            return Math.Round((connectionPort.Left * ScaleFactor) + (iconNode.OffsetX + leftDelta), 2);
        }

        private static double GetConnectionPortInitialY(ConnectionPort connectionPort, Node iconNode, double topDelta)
        {
            return Math.Round((connectionPort.Top * ScaleFactor) + (iconNode.OffsetY + topDelta), 2);
        }

        private static void PortDragCompletedSetPortXandY(ModelEditorModelViewModel thisPortViewModel, ConnectionPort connectionPort, ModelEditorViewModel parentViewModel, Node iconNode,
                            double leftDelta, double topDelta)
        {
            var simObject = thisPortViewModel.Model;

            // Nothing is sent or recorded when the port view model has no model.
            if (simObject is not null)
            {
                SendPortCoordinatesUpdateForIconToServer(parentViewModel.IconsEditor.IconKey, simObject, connectionPort);
                // This recomputes the same formula as GetConnectionPortInitialX from the updated
                // Left. Continuing the example: 15*2+100+0 = 130, the snapped X.
                thisPortViewModel.PortX = Math.Round((connectionPort.Left * ScaleFactor) + (iconNode.OffsetX + leftDelta), 2);
                thisPortViewModel.PortY = Math.Round((connectionPort.Top * ScaleFactor) + (iconNode.OffsetY + topDelta), 2);
            }
        }

        private static void SendPortCoordinatesUpdateForIconToServer(string iconKey, IModel port, ConnectionPort connectionPort)
        {
            AssertUtilities.IsNotNull(port);

            // The model receives Left/Top in port units (not scaled), Z is fixed at 0, and
            // Height/Width come from the model itself.
            var coordinates = new Dictionary<string, double>
            {
                { "X", connectionPort.Left },
                { "Y", connectionPort.Top },
                { "Z", 0 },
                { "Height", port.Height },
                { "Width", port.Width }
            };

            // Without a graphical object on "ParentCanvas", there is nothing to compare against,
            // so no update is sent.
            var graphicalObject = port.GetGraphicalObject("ParentCanvas");

            if (graphicalObject is null)
            {
                return;
            }

            // An update is sent when either axis differs from the canvas object's offset by more
            // than 0.1, or for any icon key other than "Default".
            if (Math.Abs(connectionPort.Left - graphicalObject.OffsetX) > 0.1 ||
                Math.Abs(connectionPort.Top - graphicalObject.OffsetY) > 0.1 ||
                iconKey != "Default")
            {
                port.MoveIconOnParentCanvas(iconKey, coordinates);
            }
        }
    }
}
