using System.Diagnostics.CodeAnalysis;
using System.Windows.Automation.Peers;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.Table.View
{
    /// <summary>
    /// A custom node to use custom control.
    /// </summary>
    /// <remarks>This node is only created in code.</remarks>
    [ExcludeFromCodeCoverage]
    public class TableNode : Node
    {
        /// <summary>
        /// Create an automation peer for accessibility
        /// </summary>
        /// <returns>Automation peer instance</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Gives the node a generic UIElement peer so automation and accessibility tools can
            // see it.
            return new System.Windows.Automation.Peers.UIElementAutomationPeer(this);

        }
    }
}
