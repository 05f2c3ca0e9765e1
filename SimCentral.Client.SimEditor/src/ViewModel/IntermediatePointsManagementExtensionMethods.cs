using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using SimCentral.Client.SimEditor.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// The bend points of a connector whose route keeps them (DamBuster): read from the diagram's
    /// segments and stored on the connector's graphical object as IntermediatePointPositionX{i}
    /// and IntermediatePointPositionY{i}, the keys the client model reads them back from.
    /// </summary>
    internal static class IntermediatePointsManagementExtensionMethods
    {
        private const string PointX = "IntermediatePointPositionX";
        private const string PointY = "IntermediatePointPositionY";

        /// <summary>
        /// Whether the connector's route keeps the bend points the user made.
        /// </summary>
        internal static bool RequiresIntermediatePoints(this ISimConnectorViewModel connector)
        {
            return connector.RoutingType == RoutingType.DamBuster;
        }

        /// <summary>
        /// The connector's points as the diagram shows them: its start, the end of each segment
        /// that has one, and its end.
        /// </summary>
        internal static IReadOnlyCollection<Point> GetIntermediatePoints(this ISimConnectorViewModel connector)
        {
            var points = new List<Point> { connector.SourcePoint };
            if (connector.Segments is IEnumerable<IConnectorSegment> segments)
            {
                points.AddRange(segments.Where(s => s.Point.HasValue).Select(s => s.Point.Value));
            }

            points.Add(connector.TargetPoint);
            return points;
        }

        /// <summary>
        /// On a change to a route that keeps bend points, stores the connector's current ones, so
        /// the route starts from what the user sees.
        /// </summary>
        internal static Task ForceSavingIntermediatePointsIfRequired(ISimConnectorViewModel connector, string newRoutingType, IServerWriter assignedWriter)
        {
            if (newRoutingType != RoutingType.DamBuster.ToString())
            {
                return Task.CompletedTask;
            }

            var points = connector.GetIntermediatePoints();
            return connector.SaveIntermediatePoints(points.Skip(1).Take(points.Count - 2), assignedWriter);
        }

        /// <summary>
        /// Stores the given bend points on the connector's graphical object and sends them to the server.
        /// </summary>
        internal static Task SaveIntermediatePoints(this ISimConnectorViewModel connector, IEnumerable<Point> innerPoints, IServerWriter assignedWriter)
        {
            var graphicalObject = connector.ConnectorGraphicalObject;
            var doubles = new Dictionary<string, double>();
            var index = 0;
            foreach (var point in innerPoints)
            {
                doubles[PointX + index.ToString(CultureInfo.InvariantCulture)] = point.X;
                doubles[PointY + index.ToString(CultureInfo.InvariantCulture)] = point.Y;
                index++;
            }

            // Points beyond the new count are dropped, so the stored count is the new one.
            foreach (var key in graphicalObject.Doubles.Keys.Where(k => (k.StartsWith(PointX) || k.StartsWith(PointY)) && !doubles.ContainsKey(k)).ToList())
            {
                graphicalObject.Doubles.Remove(key);
            }

            return doubles.Count == 0 ? Task.CompletedTask : graphicalObject.UpdateGraphicalObject(null, null, doubles);
        }
    }
}
