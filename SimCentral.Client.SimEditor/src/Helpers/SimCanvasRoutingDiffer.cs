using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.Helpers
{
    /// <summary>
    /// Stores the bend points that the diagram gave the canvas's automatically routed connectors
    /// (every route but Straight and Manual) on their graphical objects, which sends them to the
    /// server (the server keeps them without an undo step). <see cref="DifferAlgorithm.Canvas"/>
    /// sends only the connectors whose points differ from the ones the client model holds;
    /// <see cref="DifferAlgorithm.Server"/> sends them all and leaves the comparison to the server.
    /// </summary>
    internal sealed class SimCanvasRoutingDiffer : ISimCanvasRoutingDiffer
    {
        private readonly ISimCanvas canvas;
        private readonly DifferAlgorithm algorithm;

        public SimCanvasRoutingDiffer(ISimCanvas canvas, DifferAlgorithm algorithm)
        {
            canvas.ThrowIfNullArgument(nameof(canvas));
            this.canvas = canvas;
            this.algorithm = algorithm;
        }

        public Task QueueUpdateAutomaticRouting(HashSet<IConnector> excludedConnectors)
        {
            // The diagram routes the connectors again as it lays itself out after a change, so on
            // the canvas's thread the points are read once it is idle.
            return canvas is DispatcherObject dispatcherObject
                ? QueueOnDispatcher(dispatcherObject.Dispatcher, excludedConnectors)
                : UpdateAutomaticRouting(excludedConnectors);
        }

        private Task QueueOnDispatcher(Dispatcher dispatcher, HashSet<IConnector> excludedConnectors)
        {
            return dispatcher.InvokeAsync(() => UpdateAutomaticRouting(excludedConnectors), DispatcherPriority.ContextIdle).Task.Unwrap();
        }

        private Task UpdateAutomaticRouting(HashSet<IConnector> excludedConnectors)
        {
            var updates = new List<Task>();
            var connectors = (canvas.Connectors as IEnumerable)?.OfType<ISimConnectorViewModel>() ?? Enumerable.Empty<ISimConnectorViewModel>();
            foreach (var connector in connectors.ToList())
            {
                if (excludedConnectors?.Contains(connector) == true
                    || connector.RoutingType == RoutingType.Straight || connector.RoutingType == RoutingType.Manual)
                {
                    continue;
                }

                var points = connector.GetIntermediatePoints();
                var innerPoints = points.Skip(1).Take(points.Count - 2).ToList();
                var stored = connector.ConnectorGraphicalObject.ConnectorProperties.IntermediatePointsCoordinates;
                if (algorithm == DifferAlgorithm.Canvas && stored.SequenceEqual(innerPoints.SelectMany(p => new[] { p.X, p.Y })))
                {
                    continue;
                }

                updates.Add(connector.SaveIntermediatePoints(innerPoints, (connector as SimConnectorViewModel)?.AssignedWriter));
            }

            return Task.WhenAll(updates);
        }
    }
}
