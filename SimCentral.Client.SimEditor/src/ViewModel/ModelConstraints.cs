using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// The node constraints the editor gives a model's node from the model's own settings.
    /// </summary>
    public static class ModelConstraints
    {
        /// <summary>
        /// Connectors are routed round the node (the graphical object's "Obstacle", which the avoid-obstacles menu sets).
        /// </summary>
        public const NodeConstraints Obstacle = NodeConstraints.RoutingObstacle;
    }
}
