/*
 * Annotation editor that uses SimCanvasElementAutomationPeer, which maps its model bounds to
 * screen when the base bounding box is empty.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Automation.Peers;
using Syncfusion.UI.Xaml.Diagram.Controls;

namespace SimCentral.Client.SimEditor.View.Automation
{
	internal class UiaAnnotationEditor : AnnotationEditor
	{
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new SimCanvasElementAutomationPeer(this);
		}
	}
}
