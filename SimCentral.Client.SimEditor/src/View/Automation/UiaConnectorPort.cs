/*
 * Connector port exposed to UI Automation through a plain UIElementAutomationPeer, with a bindable
 * IsToolTipOpen property that lets automation open or close the port's tooltip. Setting the
 * property runs OnOpenChanged, which copies the port's DataContext onto the tooltip before
 * toggling its IsOpen, so the tooltip binds to the same data as the port.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.View.Automation
{
    /// <summary>
    /// a synthetic bool to open/close tooltips for UIA
    /// </summary>
    public class UiaConnectorPort : ConnectorPort
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new UIElementAutomationPeer(this);
        }

        public bool IsToolTipOpen
        {
            get { return (bool)GetValue(IsToolTipOpenProperty); }
            set { SetValue(IsToolTipOpenProperty, value); }
        }

        // used by automation to asynchronously open the Tooltip
        public static readonly DependencyProperty IsToolTipOpenProperty =
            DependencyProperty.Register("IsToolTipOpen",
                                           typeof(bool),
                                           typeof(UiaConnectorPort),
                                           new PropertyMetadata(false, OnOpenChanged));


        private static void OnOpenChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var port = (UiaConnectorPort)dependencyObject;
            var toolTip = (ToolTip)port.ToolTip;
            toolTip.DataContext = port.DataContext;
            toolTip.IsOpen = (bool)e.NewValue;
        }
    }
}
