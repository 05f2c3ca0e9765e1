/*
 * Internal diagram node whose automation peer is a plain UIElementAutomationPeer instead of Node's
 * own.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Automation.Peers;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.View.Automation
{
	internal class UiaNode : Node
	{
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new System.Windows.Automation.Peers.UIElementAutomationPeer(this);
		}
	}
}
