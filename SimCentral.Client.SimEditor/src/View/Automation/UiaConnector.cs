/*
 * Connector that uses SimCanvasElementAutomationPeer and narrows when a drag may disconnect it.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Automation.Peers;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.View.Automation
{
	internal class UiaConnector : Connector
	{
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new SimCanvasElementAutomationPeer(this);
		}

        protected override bool CanDisconnectOnDrag()
        {
            // True only when some end lacks a node and some end lacks a port, so a connector with
            // both nodes set stays attached.
            return (this.SourceNode == null || 
                    this.TargetNode == null) &&
                   (this.SourcePort == null || 
                    this.TargetPort == null);
        }
    }
}
